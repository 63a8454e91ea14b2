// The heroOlympics scene (ZCV.eSCENE.HERO_OLYMPIC): its camera and the mini-game's root object, as the scene held them.
using UnityEngine;

public static class OlympicScene
{
	public static void SetUp()
	{
		var camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>().orthographic = true;
		Engine.Spawn("scene_heroOlympics/HeroOlympicsManager");
	}
}
