// Stands in for the ArabicSupport namespace, which src imports and never uses.
namespace ArabicSupport
{
}
