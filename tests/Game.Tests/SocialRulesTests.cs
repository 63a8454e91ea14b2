using System;
using Xunit;

/// <summary>The once-only rules the mission, PvP and olympic screens rest on, kept across a restart.</summary>
[Collection("Engine")]
public class SocialRulesTests
{
	[Fact]
	public void ACollectedQuestStaysCollectedAfterARestart()
	{
		using var player = new Player();
		player.ToMenuPastTutorial(zcv => { zcv.questManager.AddAchieve(eQUEST.STAGE, 1, 0, 0); zcv.questManager.SaveData(); });
		Assert.False(ZCV.m.questManager.dailyController.IsCollectable(0));
		player.Do("tap Button_mission");
		player.Do("tap Button_Achievement");
		player.Do("tap Button_Collect");
		int gold = ZCV.m.gameData.GetGold();
		player.Restart();
		player.ToMenu();
		Assert.Equal(gold, ZCV.m.gameData.GetGold());
		player.Do("tap Button_mission");
		player.Do("tap Button_Achievement");
		Assert.Contains("no active object", player.Do("tap Button_Collect"));
	}

	[Fact]
	public void ADefencePrizeIsPaidOnceEvenAfterARestart()
	{
		using var player = new Player();
		player.ToMenuPastTutorial(PvpTests.Defences);
		player.Do("tap Button_start");
		player.Do("tap Button_GoPVP");
		player.Do("tap Button_CollectAll");
		int valor = ZCV.m.gameData.GetValor();
		player.Restart();
		player.ToMenu();
		Assert.Equal(valor, ZCV.m.gameData.GetValor());
		player.Do("tap Button_start");
		player.Do("tap Button_GoPVP");
		player.Do("tap Button_CollectAll");
		Assert.Equal(valor, ZCV.m.gameData.GetValor());
		Assert.Contains("is disabled", player.Do("tap Button_Collect"));
	}

	[Fact]
	public void TheWeeklyRewardFollowsTheGradeInPvpinfo()
	{
		using var player = new Player();
		int ruby = 0;
		player.ToMenuPastTutorial(zcv =>
		{
			PvpData pvp = zcv.pvpDataManager.GetMyPvPData();
			pvp.grade = 2;
			pvp.playCount = 20;
			pvp.nextRewardDate = zcv.timeController.GetServerTime().StartOfWeek(DayOfWeek.Monday).AddDays(-7);
			zcv.pvpDataManager.SaveData();
			ruby = zcv.gameData.GetRuby();
		});
		Assert.Equal(ruby + 10, ZCV.m.gameData.GetRuby());
		player.Restart();
		player.ToMenu();
		Assert.Equal(ruby + 10, ZCV.m.gameData.GetRuby());
	}

	[Fact]
	public void AHeroOnCooldownIsRefusedUntilTheCooldownEnds()
	{
		using var player = new Player();
		player.ToMenuPastTutorial(zcv => { zcv.heroData.SetHeroCooltime(0, zcv.timeController.GetAddTimeValue_Minute(60)); zcv.heroData.SaveData(); });
		int run = ZCV.m.gameData.GetRun();
		player.Do("tap Button_olympic");
		player.Do("wait 1");
		Assert.Contains("is disabled", player.Do("tap Button_battle"));
		Assert.Equal(run, ZCV.m.gameData.GetRun());
		Assert.InRange(ZCV.m.timeController.GetEndTimeValue(ZCV.m.heroData.GetHeroCooltime(0)), 3590, 3600);

		ZCV.m.heroData.SetHeroCooltime(0, ZCV.m.timeController.GetAddTimeValue_Minute(0));
		player.Do("tap Button_back");
		player.Do("tap Button_olympic");
		player.Do("wait 1");
		player.Do("tap Button_battle");
		Assert.Equal(run - 5, ZCV.m.gameData.GetRun());
	}
}
