using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

[Collection("Engine")]
public class ManageTests
{
	readonly ITestOutputHelper log;
	public ManageTests(ITestOutputHelper log) { this.log = log; }

	[Fact]
	public void Explore()
	{
		Menu.Open();
		log.WriteLine("exp " + ZCV.m.squadData.GetSquadInfo(0).GetExpRatio() + " gold " + ZCV.m.gameData.GetGold());
		foreach (string c in new[] { "tap Button_squad", "wait 3", "tap MyManageSquadItem(Clone)", "tap Button_NextClass", "show", "tap 0000_InventoryItem", "show", "tap Button_Upgrade", "wait 2", "show", "wait 5", "show", "tap Button_OK", "tap Button_List_Side_Material", "tap InventoryItem(Clone)", "show", "tap Button_SellProcess", "tap Button_Add", "show", "tap Button_Sell", "show" })
		{
			log.WriteLine("> " + c);
			log.WriteLine(Program.Command(c));
		}
		log.WriteLine("squad " + ZCV.m.squadData.GetSquadInfo(0).squad + " " + ZCV.m.squadData.GetLevel(0) + " gold " + ZCV.m.gameData.GetGold());
	}
}
