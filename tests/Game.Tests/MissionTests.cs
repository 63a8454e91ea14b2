/*
 * Drives the mission layer through menu commands after seeding quest progress, and checks that
 * daily and achievement rewards are each paid once. The progress is added and saved before a
 * restart, so the layer reads it from the save.
 */
using UnityEngine;
using Xunit;

/// <summary>The mission layer as a player opens it from the HUD, and its once-only rewards.</summary>
[Collection("Engine")]
public class MissionTests
{
	[Fact]
	public void DoneQuestsShowTheirProgressAndPayTheirRewardOnce()
	{
		Menu.Open();
		ZCV zcv = ZCV.m;
		zcv.questManager.AddAchieve(eQUEST.STAGE, 1, 0, 0);
		zcv.questManager.AddAchieve(eQUEST.HERO_HIRE, 1, 0, 0);
		zcv.questManager.SaveData();
		// The restart makes the menu load the saved quest counts rather than the ones still in
		// memory.
		Menu.Restart();
		Menu.Do("tap Button_mission");
		string daily = Menu.Do("show");
		Assert.Contains("layer: MISSION", daily);
		Assert.Contains("lbl_progress: 1/1\n", daily);
		int gold = ZCV.m.gameData.GetGold();
		Menu.Do("tap Button_Collect");
		// Collecting the finished daily quest pays 200 gold.
		Assert.Equal(gold + 200, ZCV.m.gameData.GetGold());
		Assert.DoesNotContain("[tap Button_Collect]", Menu.Do("show"));
		Assert.Contains("no active object", Program.Command("tap Button_Collect"));

		Menu.Do("tap Button_Achievement");
		Assert.Contains("lbl_progress: 1/1\n", Menu.Do("show"));
		int valor = ZCV.m.gameData.GetValor();
		Menu.Do("tap Button_Collect");
		Menu.Do("tap Button_Collect");
		// The two achievement taps together add 300 gold on top of the daily 200, plus 10 valor. A
		// third tap finds no collect button left.
		Assert.Equal(gold + 200 + 300, ZCV.m.gameData.GetGold());
		Assert.Equal(valor + 10, ZCV.m.gameData.GetValor());
		Assert.Contains("no active object", Program.Command("tap Button_Collect"));
	}
}
