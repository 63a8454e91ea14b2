using UnityEngine;
using Xunit;

/// <summary>The hero olympics as a player plays them from the main layer, and the hero's cooldown.</summary>
[Collection("Engine")]
public class OlympicTests
{
	[Fact]
	public void ARunPaysItsCostCountsKillsSavesTheRewardsAndTheHeroCoolsDown()
	{
		using var player = new Player();
		player.ToMenuPastTutorial();
		player.Do("tap Button_olympic");
		player.Do("wait 1");
		string shown = player.Do("show");
		Assert.Contains("layer: OLYMPIC", shown);
		Assert.Contains("lbl_runCount: -5", shown);
		int run = ZCV.m.gameData.GetRun(), gold = ZCV.m.gameData.GetGold();

		player.Do("tap MyManageHeroItem(Clone)");
		player.Do("tap Button_battle");
		player.Do("wait 3");
		Assert.Equal(run - 5, ZCV.m.gameData.GetRun());
		Assert.Equal("heroOlympics", Application.loadedLevelName);
		player.Do("wait 4");
		for (int i = 0; i < 30; i++) player.Do("tap touchBox");
		shown = player.Do("show");
		Assert.Contains("lbl_deadCount: 2", shown);
		player.Do("wait 30");
		shown = player.Do("show");
		Assert.Contains("lbl_GOLD: 200", shown);
		Assert.Equal(gold + 200, ZCV.m.gameData.GetGold());

		player.Do("tap Button_backToMain");
		player.Do("wait 4");
		Assert.Contains("layer: OLYMPIC", player.Do("show"));
		Assert.Contains("is disabled", player.Do("tap Button_battle"));
		Assert.Equal(run - 5, ZCV.m.gameData.GetRun());
	}
}
