// Stands in for the FacebookAPI namespace, which src imports and never uses.
namespace FacebookAPI
{
}
