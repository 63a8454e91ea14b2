// Stands in for Prime31's P31RestKit namespace, which src imports and never uses.
namespace P31RestKit
{
}
