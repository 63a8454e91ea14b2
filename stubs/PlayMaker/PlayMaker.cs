// Stands in for PlayMaker (namespace HutongGames.PlayMaker), which src imports and never uses.
namespace HutongGames.PlayMaker
{
}
