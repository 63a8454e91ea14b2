using UnityEngine;
using Xunit;

/// <summary>The mission layer as a player opens it from the HUD, and its once-only rewards.</summary>
[Collection("Engine")]
public class MissionTests
{
	[Fact]
	public void DoneQuestsShowTheirProgressAndPayTheirRewardOnce()
	{
		using var player = new Player();
		player.ToMenuPastTutorial(zcv =>
		{
			zcv.questManager.AddAchieve(eQUEST.STAGE, 1, 0, 0);
			zcv.questManager.AddAchieve(eQUEST.HERO_HIRE, 1, 0, 0);
			zcv.questManager.SaveData();
		});
		player.Do("tap Button_mission");
		string daily = player.Do("show");
		Assert.Contains("layer: MISSION", daily);
		Assert.Contains("lbl_progress: 1/1\n", daily);
		int gold = ZCV.m.gameData.GetGold();
		player.Do("tap Button_Collect");
		Assert.Equal(gold + 200, ZCV.m.gameData.GetGold());
		Assert.DoesNotContain("[tap Button_Collect]", player.Do("show"));
		Assert.Contains("no active object", player.Do("tap Button_Collect"));

		player.Do("tap Button_Achievement");
		Assert.Contains("lbl_progress: 1/1\n", player.Do("show"));
		int valor = ZCV.m.gameData.GetValor();
		player.Do("tap Button_Collect");
		player.Do("tap Button_Collect");
		Assert.Equal(gold + 200 + 300, ZCV.m.gameData.GetGold());
		Assert.Equal(valor + 10, ZCV.m.gameData.GetValor());
		Assert.Contains("no active object", player.Do("tap Button_Collect"));
	}
}
