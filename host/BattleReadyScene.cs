// The start, the BattleReady scene: its root objects, as the scene file held them (see the view).
using UnityEngine;

public static class BattleReadyScene
{
	public static void SetUp() => Engine.Spawn("scene_BattleReady/BattleReady");
}
