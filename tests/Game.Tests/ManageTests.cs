using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

[Collection("Engine")]
public class ManageTests
{
	readonly ITestOutputHelper log;
	public ManageTests(ITestOutputHelper log) { this.log = log; }

	/// <summary>The menu with a save past the tutorial that holds what the management screens work on.</summary>
	static void OpenWithSave()
	{
		Menu.Open();
		for (int stage = 0; stage < 20; stage++) ZCV.m.gameData.GoNextStage(stage);
		SquadParser guards = ZCV.m.xmlManager.GetSquadParser(eSQUADTYPE.GUARD);
		ZCV.m.squadData.GetSquadInfo(0).exp = guards.GetExp(11);
		ZCV.m.squadData.Add(guards.GetSquadInfo(12));
		ZCV.m.squadData.SetSlotCountAt(3, 2);
		ZCV.m.myInventoryData.AddItem(eITEM.MANUAL, (int)eMANUAL.MANUAL_ALL, 1);
		ZCV.m.myInventoryData.AddItem(eITEM.MATERIAL, (int)eMATERIAL.METAL, 10);
		ZCV.m.myInventoryData.AddItem(eITEM.ADDON, (int)eADDON.W_DULL_1, 1);
		foreach (eENEMY enemy in new[] { eENEMY.WolfWarrior, eENEMY.RatGuard })
		{
			var prisoner = new PrisonerInfo(eWORLD.NORMAL, enemy, 3);
			prisoner.squad = ZCV.m.xmlManager.GetEnemyParser(eWORLD.NORMAL, EnemyInfo.GetSquadType(enemy)).GetSquadInfo(3);
			ZCV.m.myPrisonerDataController.Add(prisoner);
		}
		ZCV.m.gameData.SaveData();
		ZCV.m.squadData.SaveData();
		ZCV.m.myInventoryData.SaveData();
		ZCV.m.myPrisonerDataController.SaveData();
		Menu.Restart();
	}

	[Fact]
	public void Explore()
	{
		OpenWithSave();
		foreach (string c in new[] { "wait 10", "show", "tap Button_prison", "wait 3", "show", "tap Button_Select", "show", "tap Button_Sell", "show", "tap btn0", "wait 2", "show", "tap Button_back", "tap Button_start", "wait 2", "tap Button_Tower", "wait 3", "show", "tap Button_Invade", "wait 3", "show" })
		{
			log.WriteLine("> " + c);
			log.WriteLine(Program.Command(c));
		}
	}
}
