/*
 * Checks that the once-only rewards of missions, PvP and olympics survive a restart, along with
 * the weekly PvP reward, the run-point refill and the hero cooldown. Each test changes or saves
 * state, restarts the menu so it reloads from the save, and compares the values before and after.
 */
using System;
using Xunit;

/// <summary>The once-only rules the mission, PvP and olympic screens rest on, kept across a restart.</summary>
[Collection("Engine")]
public class SocialRulesTests
{
	[Fact]
	public void ACollectedQuestStaysCollectedAfterARestart()
	{
		Menu.Open();
		ZCV zcv = ZCV.m;
		zcv.questManager.AddAchieve(eQUEST.STAGE, 1, 0, 0);
		zcv.questManager.SaveData();
		Menu.Restart();
		// With only the stage count added, daily quest 0 is not yet collectable.
		Assert.False(ZCV.m.questManager.dailyController.IsCollectable(0));
		Menu.Do("tap Button_mission");
		Menu.Do("tap Button_Achievement");
		Menu.Do("tap Button_Collect");
		// Gold is read after the collect, so the restart must keep that payment without paying it
		// again.
		int gold = ZCV.m.gameData.GetGold();
		Menu.Restart();
		Assert.Equal(gold, ZCV.m.gameData.GetGold());
		Menu.Do("tap Button_mission");
		Menu.Do("tap Button_Achievement");
		Assert.Contains("no active object", Program.Command("tap Button_Collect"));
	}

	[Fact]
	public void ADefencePrizeIsPaidOnceEvenAfterARestart()
	{
		Menu.Open();
		PvpTests.Defences(ZCV.m);
		Menu.Restart();
		Menu.Do("tap Button_start");
		Menu.Do("tap Button_GoPVP");
		Menu.Do("tap Button_CollectAll");
		// Valor is read after collecting, so a second CollectAll after the restart must not add to
		// it.
		int valor = ZCV.m.gameData.GetValor();
		Menu.Restart();
		Assert.Equal(valor, ZCV.m.gameData.GetValor());
		Menu.Do("tap Button_start");
		Menu.Do("tap Button_GoPVP");
		Menu.Do("tap Button_CollectAll");
		Assert.Equal(valor, ZCV.m.gameData.GetValor());
		Assert.Contains("is disabled", Program.Command("tap Button_Collect"));
	}

	[Fact]
	public void TheWeeklyRewardFollowsTheGradeInPvpinfo()
	{
		Menu.Open();
		ZCV zcv = ZCV.m;
		PvpData pvp = zcv.pvpDataManager.GetMyPvPData();
		pvp.grade = 2;
		pvp.playCount = 20;
		// A reward date a week before this week's Monday is already due, so the next start pays
		// the weekly reward for grade 2. The second restart must not pay it again.
		pvp.nextRewardDate = zcv.timeController.GetServerTime().StartOfWeek(DayOfWeek.Monday).AddDays(-7);
		zcv.pvpDataManager.SaveData();
		int ruby = zcv.gameData.GetRuby();
		Menu.Restart();
		Assert.Equal(ruby + 10, ZCV.m.gameData.GetRuby());
		Menu.Restart();
		Assert.Equal(ruby + 10, ZCV.m.gameData.GetRuby());

		// A week with fewer fights than the 20 (but at least 5) lowers the grade before the reward; the lower grade is
		// the one a later start reads.
		pvp = ZCV.m.pvpDataManager.GetMyPvPData();
		pvp.playCount = 5;
		// This week's Monday has already been reached, so the next start settles the week again
		// with only 5 fights.
		pvp.nextRewardDate = ZCV.m.timeController.GetServerTime().StartOfWeek(DayOfWeek.Monday);
		ZCV.m.pvpDataManager.SaveData();
		Menu.Restart();
		Assert.Equal(1, ZCV.m.pvpDataManager.GetMyPvPData().grade);
		Menu.Restart();
		Assert.Equal(1, ZCV.m.pvpDataManager.GetMyPvPData().grade);
	}

	[Fact]
	public void RunPointsRefilledByTheTimeWaitedAreKeptAfterARestart()
	{
		Menu.Open();
		int run = ZCV.m.gameData.GetRun();
		ZCV.m.gameData.AddRun(-10);	// spent: the refill timer starts, one point each 10 minutes
		Menu.Do("wait 1500");
		// 1500 seconds is 25 minutes, so two whole points come back, giving run - 8. The third
		// point is 5 minutes in, which is why the timer shows 04: after the restart.
		Assert.Equal(run - 8, ZCV.m.gameData.GetRun());
		Menu.Restart();
		Assert.Equal(run - 8, ZCV.m.gameData.GetRun());
		Assert.Contains("lbl_runTimer: 04:", Menu.Do("show"));
	}

	[Fact]
	public void AHeroOnCooldownIsRefusedUntilTheCooldownEnds()
	{
		Menu.Open();
		ZCV zcv = ZCV.m;
		zcv.heroData.SetHeroCooltime(0, zcv.timeController.GetAddTimeValue_Minute(60));
		zcv.heroData.SaveData();
		Menu.Restart();
		int run = ZCV.m.gameData.GetRun();
		Menu.Do("tap Button_olympic");
		Menu.Do("wait 1");
		Assert.Contains("is disabled", Program.Command("tap Button_battle"));
		Assert.Equal(run, ZCV.m.gameData.GetRun());
		// About 3,600 seconds, the 60 minutes that were set, are left. The range allows for the
		// time that passes during the restart.
		Assert.InRange(ZCV.m.timeController.GetEndTimeValue(ZCV.m.heroData.GetHeroCooltime(0)), 3500, 3700);

		ZCV.m.heroData.SetHeroCooltime(0, ZCV.m.timeController.GetAddTimeValue_Minute(0));
		// Leaving and reopening the layer makes it read the cleared cooldown, so the battle tap
		// now spends 5 points.
		Menu.Do("tap Button_back");
		Menu.Do("tap Button_olympic");
		Menu.Do("wait 1");
		Menu.Do("tap Button_battle");
		Assert.Equal(run - 5, ZCV.m.gameData.GetRun());
	}
}
