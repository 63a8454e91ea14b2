/*
 * Plays one olympic run from the main layer through tap and wait commands. It checks the run-point
 * cost, the kill count, the gold reward and the hero's cooldown afterwards.
 */
using UnityEngine;
using Xunit;

/// <summary>The hero olympics as a player plays them from the main layer, and the hero's cooldown.</summary>
[Collection("Engine")]
public class OlympicTests
{
	[Fact]
	public void ARunPaysItsCostCountsKillsSavesTheRewardsAndTheHeroCoolsDown()
	{
		Menu.Open();
		Menu.Do("tap Button_olympic");
		Menu.Do("wait 1");
		string shown = Menu.Do("show");
		Assert.Contains("layer: OLYMPIC", shown);
		// Before the run the layer shows the cost as -5, and the battle tap then takes those 5
		// points.
		Assert.Contains("lbl_runCount: -5", shown);
		int run = ZCV.m.gameData.GetRun(), gold = ZCV.m.gameData.GetGold();

		Menu.Do("tap MyManageHeroItem(Clone)");
		Menu.Do("tap Button_battle");
		Menu.Do("wait 3");
		Assert.Equal(run - 5, ZCV.m.gameData.GetRun());
		Assert.Equal("heroOlympics", Application.loadedLevelName);
		Menu.Do("wait 4");
		// Thirty taps on the touch box give two kills. The 30-second wait then ends the run and
		// pays 200 gold into the save.
		for (int i = 0; i < 30; i++) Menu.Do("tap touchBox");
		shown = Menu.Do("show");
		Assert.Contains("lbl_deadCount: 2", shown);
		Menu.Do("wait 30");
		shown = Menu.Do("show");
		Assert.Contains("lbl_GOLD: 200", shown);
		Assert.Equal(gold + 200, ZCV.m.gameData.GetGold());

		Menu.Do("tap Button_backToMain");
		Menu.Do("wait 4");
		Assert.Contains("layer: OLYMPIC", Menu.Do("show"));
		// Back on the olympic layer, the battle button stays disabled while the hero cools down,
		// and no more points are spent.
		Assert.Contains("is disabled", Program.Command("tap Button_battle"));
		Assert.Equal(run - 5, ZCV.m.gameData.GetRun());
	}
}
