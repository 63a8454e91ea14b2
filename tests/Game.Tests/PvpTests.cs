/*
 * Exercises the PvP layer reached from the world map. It covers a saved defence report and the
 * prize it pays, the match and leaderboard tabs with no server, and choosing the defence set
 * through the battle-ready screen. The tests seed data, restart so the menu reads it from the
 * save, and then drive taps.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The PvP layer as a player opens it from the world map: its report tab, the server-side tabs with no server,
/// and the defence set chosen through the battle-ready screen.</summary>
[Collection("Engine")]
public class PvpTests
{
	/// <summary>
	/// Adds one lost and one won defence record, under the names the report later lists, and saves
	/// the defence records. Callers restart afterwards so the layer loads them.
	/// </summary>
	internal static void Defences(ZCV zcv)
	{
		List<FightRecord> records = zcv.pvpDataManager.GetDefenseRecord();
		records.Add(new FightRecord { fid = "b", username = "Brute", isWin = false, fightDate = System.DateTime.UtcNow });
		records.Add(new FightRecord { fid = "a", username = "Raider", isWin = true, fightDate = System.DateTime.UtcNow });
		zcv.pvpDataManager.SaveData_DefenseRecord();
	}

	[Fact]
	public void TheReportPaysAPrizeOnceAndTheServerTabsAnswerAsStandalone()
	{
		Menu.Open();
		Defences(ZCV.m);
		Menu.Restart();
		Menu.Do("tap Button_start");
		Menu.Do("tap Button_GoPVP");
		string shown = Menu.Do("show");
		Assert.Contains("layer: PVP", shown);
		Assert.Contains("lbl_ReportUserID: Raider", shown);
		Assert.Contains("lbl_ReportUserID: Brute", shown);

		int valor = ZCV.m.gameData.GetValor();
		// Collecting the report's prize adds 10 valor. The button is then disabled, and a second
		// tap changes nothing.
		Menu.Do("tap Button_Collect");
		Assert.Equal(valor + 10, ZCV.m.gameData.GetValor());
		Assert.Contains("is disabled", Program.Command("tap Button_Collect"));
		Assert.Equal(valor + 10, ZCV.m.gameData.GetValor());

		// With no server, the match search answers with a toast and the leaderboard lists no
		// players.
		Menu.Do("tap Button_FindMatch");
		Assert.Contains("toastLabel: " + Localization.Get("PVP_COUNT_NOT_FIND_A_MATCH"), Menu.Do("show"));
		Menu.Do("tap Button_Leaderboard");
		Assert.DoesNotContain("lbl_UserID:", Menu.Do("show"));
	}

	[Fact]
	public void TheDefenceSetIsChosenOnTheBattleReadyScreenAndSaved()
	{
		Menu.Open();
		Menu.Do("tap Button_start");
		Menu.Do("tap Button_GoPVP");
		Menu.Do("tap Button_SetDefense");
		Menu.Do("wait 2");
		string shown = Menu.Do("show");
		Assert.Contains("layer: BATTLE_READY", shown);
		// Set B is stored as defence set 1, and the later restart checks that this choice was
		// saved.
		Menu.Do("tap Button_set_B");
		Menu.Do("tap Button_SetDefense");
		Assert.Equal(1, ZCV.m.squadData.GetPvPDefenseSet());
		Menu.Do("tap Button_back");
		Menu.Do("wait 2");
		Assert.Contains("layer: PVP", Menu.Do("show"));

		Menu.Restart();
		Assert.Equal(1, ZCV.m.squadData.GetPvPDefenseSet());
	}
}
