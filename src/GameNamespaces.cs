/// <summary>
/// The game's own namespaces that some files import: nothing is declared in them.
/// </summary>
namespace TMNetwork
{
}

namespace Zombie3D
{
}

namespace Define
{
}
