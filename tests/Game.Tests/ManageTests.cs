/*
 * Plays squad, inventory, prison and tower management through the menu's tap, type, wait and show
 * commands, on a save that OpenWithSave builds and Menu.Restart reloads. Each test reads gold,
 * item counts and prices from the game's own data and parsers before it acts, so the assertions
 * follow the configured prices rather than fixed numbers. OpenSquad and TapCard choose a squad's
 * card by its place in the save, because all the cards share one name. Program.Command is used
 * only where a tap should be refused, and the text it returns names the reason.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Squad and inventory management, prison and tower, played from the HUD and the world map on a save past
/// the tutorial: the tutorial's Squire (level 10), a Pawn, an Archer, and what OpenWithSave adds.</summary>
[Collection("Engine")]
public class ManageTests
{
	/// <summary>
	/// A full path is needed because a bare "tap Button_Sell" reaches the squad's own sell button,
	/// as the second half of MaterialsAndASquadAreSoldForTheirSellPrices shows.
	/// </summary>
	const string SellPopup = "LayerController/Layer_INVENTORY_LIST/Popup_Inventory_Sell/";

	/// <summary>The menu on a save that holds squads, materials, a licence, a manual, an addon and prisoners.</summary>
	static void OpenWithSave()
	{
		Menu.Open();
		// Clearing stages 0 through 19 opens the prison, which RefusalsAndPrices shows is disabled
		// on a fresh save.
		for (int stage = 0; stage < 20; stage++) ZCV.m.gameData.GoNextStage(stage);
		SquadParser guards = ZCV.m.xmlManager.GetSquadParser(eSQUADTYPE.GUARD);
		// The Squire's experience comes from guards.GetExp(11). RefusalsAndPrices reads its level
		// as 10, and after a class change it reads 11.
		ZCV.m.squadData.GetSquadInfo(0).exp = guards.GetExp(11);
		// The guard built from parser entry 12 becomes the fourth squad (index 3), after the
		// Squire, Pawn and Archer. SetSlotCountAt then gives it two open slots, which is why its
		// third slot (index 2) is locked in the addon test.
		ZCV.m.squadData.Add(guards.GetSquadInfo(12));
		ZCV.m.squadData.SetSlotCountAt(3, 2);
		// The Side_Material tab later shows 2 for the metal and the shell: it counts kinds of
		// item, not the 11 units.
		ZCV.m.myInventoryData.AddItem(eITEM.MANUAL, (int)eMANUAL.MANUAL_ALL, 1);
		ZCV.m.myInventoryData.AddItem(eITEM.MATERIAL, (int)eMATERIAL.METAL, 10);
		ZCV.m.myInventoryData.AddItem(eITEM.MATERIAL, (int)eMATERIAL.ADAMANTINE_SHELL, 1);
		ZCV.m.myInventoryData.AddItem(eITEM.ADDON, (int)eADDON.W_DULL_1, 1);
		foreach (eENEMY enemy in new[] { eENEMY.WolfWarrior, eENEMY.RatGuard })
		{
			var prisoner = new PrisonerInfo(eWORLD.NORMAL, enemy, 3);
			SquadParser parser = ZCV.m.xmlManager.GetEnemyParser(eWORLD.NORMAL, EnemyInfo.GetSquadType(enemy));
			prisoner.squad = parser.GetSquadInfo(3);
			// The parser fills in the prisoner's tech and speed through the ref argument, changing
			// prisoner.squad in place.
			parser.GetRandTechSpeedRange(ref prisoner.squad);
			ZCV.m.myPrisonerDataController.Add(prisoner);
		}
		// Every store saves on its own, and all of them must save before the restart or the
		// reloaded menu would not see these changes.
		ZCV.m.gameData.SaveData();
		ZCV.m.squadData.SaveData();
		ZCV.m.myInventoryData.SaveData();
		ZCV.m.myPrisonerDataController.SaveData();
		Menu.Restart();
	}

	/// <summary>The squad screen from the HUD, with the card of that squad tapped (its info popup open).</summary>
	static void OpenSquad(int squadIndex)
	{
		Menu.Do("tap Button_squad");
		Menu.Do("wait 2");
		TapCard(squadIndex);
	}

	/// <summary>A tap on the card of that squad (the cards share one name and stand in the save's order).</summary>
	static void TapCard(int squadIndex)
	{
		// Cards are counted from 1 in the tap command, so squad index 0 is
		// "MyManageSquadItem(Clone) 1".
		Menu.Do("tap MyManageSquadItem(Clone) " + (squadIndex + 1));
		Menu.Do("wait 1");
	}

	static int Gold => ZCV.m.gameData.GetGold();
	static int Own(eITEM type, int subType) => ZCV.m.myInventoryData.GetItemOwnCount(type, subType);

	[Fact]
	public void TheInventoryTabsFilterTheItems()
	{
		OpenWithSave();
		Menu.Do("tap Button_squad");
		Menu.Do("wait 2");
		// The 4 squads are the three tutorial squads plus the guard that OpenWithSave adds.
		Assert.Contains("lbl_UnitCount: 4 / 50", Menu.Do("show"));
		// Each row gives a tab, the count its label should show, and an item name expected there;
		// null means no name is checked for that tab.
		foreach (var (tab, count, name) in new[] { ("Side_ClassUpgrade", "1", "Novice License"), ("Side_SkillUpgrade", "1", "Manual"),
			("Side_Material", "2", "Adamantine Shell"), ("Side_Armor", "1", null), ("Top_Weapon", "1", null), ("Top_Armor", "0", null) })
		{
			Menu.Do("tap Button_List_" + tab);
			string shown = Menu.Do("show");
			Assert.Contains("lbl_ItemCount: " + count, shown);
			if (name != null) Assert.Contains("lbl_Name: " + name, shown);
			// The licence must appear on its own tab and on no other, which shows that the tabs
			// filter the list rather than show everything.
			Assert.Equal(name == "Novice License", shown.Contains("lbl_Name: Novice License"));
		}
	}

	[Fact]
	public void AClassUpgradeWithALicenceRaisesTheSquadsClassAndTakesGoldAndMaterials()
	{
		OpenWithSave();
		int gold = Gold, metal = Own(eITEM.MATERIAL, (int)eMATERIAL.METAL);
		OpenSquad(0);
		Menu.Do("tap Button_NextClass");
		// Tapping the licence item fills the upgrade popup, and its status then confirms the
		// upgrade can go ahead.
		Menu.Do("tap 0000_InventoryItem");
		Assert.Contains("lbl_UpgradeStatus: " + Localization.Get("CAN_SQUAD_UPGRADE"), Menu.Do("show"));
		Menu.Do("tap Button_Upgrade");
		Menu.Do("wait 6");
		Assert.Equal(eSQUAD.G2_GUARD, ZCV.m.squadData.GetSquadInfo(0).squad);
		Assert.Equal(11, ZCV.m.squadData.GetLevel(0));
		Assert.True(ZCV.m.squadData.GetSquadInfo(0).GetSlotCount() > 0);
		Assert.Equal(0, Own(eITEM.LICENSE, (int)eLICENSE.NOVICE));
		Assert.Equal(metal - 2, Own(eITEM.MATERIAL, (int)eMATERIAL.METAL));
		// The class change uses up the licence and two metal, and takes the licence's guard price
		// from the licence parser out of the gold.
		Assert.Equal(gold - ZCV.m.xmlManager.GetLicenseParser().GetPurchasePrice(eLICENSE.NOVICE, eSQUADTYPE.GUARD), Gold);
		Assert.Contains("lbl_FinishedTitle: " + Localization.Get("POPUP_SQUAD_UPGRADE"), Menu.Do("show"));
	}

	[Fact]
	public void ASkillUpgradeWithAManualRaisesTheActiveSkillLevel()
	{
		OpenWithSave();
		int level = ZCV.m.squadData.GetActiveLevelAt(3), gold = Gold;
		OpenSquad(3);
		Menu.Do("tap Button_Levelup");
		Menu.Do("tap InventoryItem");
		Menu.Do("tap Button_Upgrade");
		Menu.Do("wait 4");
		Assert.Equal(level + 1, ZCV.m.squadData.GetActiveLevelAt(3));
		Assert.Equal(0, Own(eITEM.MANUAL, (int)eMANUAL.MANUAL_ALL));
		// The manual is priced by the manual parser for the new skill level, so the gold falls by
		// that price and not by the price of the old level.
		Assert.Equal(gold - ZCV.m.xmlManager.GetManualParser(eSQUADTYPE.GUARD).GetPurchasePrice(1, level + 1), Gold);
		Assert.Contains("lbl_SkillResult_Level: [FFE400]Lv." + (level + 1), Menu.Do("show"));
	}

	[Fact]
	public void AnAddonIsEquippedIntoAnOpenSlotAndUnequipped()
	{
		OpenWithSave();
		OpenSquad(3);
		Menu.Do("tap Button_List_Side_Armor");
		Menu.Do("tap InventoryItem(Clone)");
		Menu.Do("tap Button_Equip");
		// The Guard's third slot is closed and its second holds no weapon: their covers take the tap.
		Assert.Contains("Button_Slot_2 is covered by SlotLocked_2", Program.Command("tap Button_Slot_2"));
		Assert.False(ZCV.m.squadData.GetSquadInfo(3).IsSlotOpen(2));
		Assert.Contains("Button_Slot_1 is covered by SlotUnable_1", Program.Command("tap Button_Slot_1"));
		Assert.True(ZCV.m.squadData.GetSquadInfo(3).IsSlotEmpty(1));
		// Slot 0 is the one open weapon slot, so the addon goes there and leaves the inventory.
		Menu.Do("tap Button_Slot_0");
		Assert.Equal(eADDON.W_DULL_1, ZCV.m.squadData.GetSquadInfo(3).GetSlotAddon(0));
		Assert.Equal(0, Own(eITEM.ADDON, (int)eADDON.W_DULL_1));
		Assert.Contains("toastLabel: " + Localization.Get("Equipped"), Menu.Do("show"));

		Menu.Do("tap ItemInfo_Weapon_00");
		Menu.Do("tap Button_Clear");
		// An emptied slot reads as eADDON.MAX, and the addon comes back into the inventory.
		Assert.Equal(eADDON.MAX, ZCV.m.squadData.GetSquadInfo(3).GetSlotAddon(0));
		Assert.Equal(1, Own(eITEM.ADDON, (int)eADDON.W_DULL_1));
	}

	[Fact]
	public void MaterialsAndASquadAreSoldForTheirSellPrices()
	{
		OpenWithSave();
		int gold = Gold, metal = Own(eITEM.MATERIAL, (int)eMATERIAL.METAL), squads = ZCV.m.squadData.Count;
		int metalPrice = ZUtil.GetValue(ZCV.m.xmlManager.GetShopParser().GetSellPriceAt(eITEM.MATERIAL, (int)eMATERIAL.METAL));
		OpenSquad(1);
		Menu.Do("tap Button_List_Side_Material");
		Menu.Do("tap InventoryItem(Clone)");
		Menu.Do("tap Button_SellProcess");
		// Button_Add raises the amount to sell from one to two, so the total is two units: at a
		// price of 10 the label would read 20.
		Menu.Do("tap Button_Add");
		Assert.Contains("lbl_SellTotal: " + 2 * metalPrice, Menu.Do("show"));
		Menu.Do("tap " + SellPopup + "Process_Finish/Button_Sell");
		Assert.Equal(metal - 2, Own(eITEM.MATERIAL, (int)eMATERIAL.METAL));
		Assert.Equal(gold + 2 * metalPrice, Gold);

		// The squad sold is index 1, the Pawn, and its sale adds the warrior parser's sell price
		// on top of the earlier metal sale.
		Menu.Do("tap Button_Sell");
		Menu.Do("tap Button_OK");
		Menu.Do("wait 2");
		Assert.Equal(squads - 1, ZCV.m.squadData.Count);
		Assert.Equal(gold + 2 * metalPrice + ZCV.m.xmlManager.GetSquadParser(eSQUADTYPE.WARRIOR).GetSellPrice(), Gold);
	}

	[Fact]
	public void APrisonerIsSelectedForTheTowerAndAnotherSold()
	{
		OpenWithSave();
		int gold = Gold;
		Menu.Do("tap Button_prison");
		Menu.Do("wait 2");
		Assert.Contains("lbl_Count: 2 / ", Menu.Do("show"));
		Menu.Do("tap Button_Select");
		Assert.True(ZCV.m.myPrisonerDataController.GetSelect(0));

		Menu.Do("tap Button_Sell");
		// Here the sale is confirmed with btn0, whereas deleting and the tower reset in these
		// tests are confirmed with btn1.
		Menu.Do("tap btn0");
		Menu.Do("wait 2");
		Assert.Equal(1, ZCV.m.myPrisonerDataController.Count);
		Assert.Equal(eENEMY.RatGuard, ZCV.m.myPrisonerDataController.GetData(0).enemyType);
		// Only the Ratman Guard is left, and the gold rises by the normal world's warrior enemy
		// price.
		Assert.Equal(gold + ZCV.m.xmlManager.GetEnemyParser(eWORLD.NORMAL, eSQUADTYPE.WARRIOR).GetPrice().price, Gold);
	}

	[Fact]
	public void AWonTowerBattleRaisesTheFloorTheTowerShowsOnReturn()
	{
		OpenWithSave();
		Menu.Do("tap Button_start");
		Menu.Do("tap Button_Tower");
		Menu.Do("wait 2");
		Assert.Contains("lbl_Floor: 1", Menu.Do("show"));
		Menu.Do("tap Button_Invade");
		Menu.Do("wait 2");
		Assert.Equal(eSTAGETYPE.tower, ZCV.m.stageType);
		Assert.Equal(0, ZCV.m.stageIndex);
		Assert.True(ZCV.m.isTowerStage);
		string ready = Menu.Do("show");
		Assert.Contains("layer: BATTLE_READY", ready);
		Assert.Contains("lbl_TITLE: Wolf Warrior", ready);
		Assert.Contains("lbl_TITLE: Ratman Guard", ready);

		// The stored Wolf Warrior invades floor 1 and wins; the result's Button_map returns to the world map, which sends
		// a tower player on to the tower.
		Menu.Do("tap MyTowerPrisonItem(Clone)");
		Menu.Do("tap Button_battle");
		Menu.Do("wait 3");
		Menu.Do("tap Button_go");
		// Steps the engine one frame at a time until the game state is GAMEOVER, with a cap of 120
		// * 60 = 7200 steps so that a battle that never ends cannot hang the test.
		for (int i = 0; i < 120 * 60 && GS.m.gameManager.state != eGAMESTATE.GAMEOVER; i++) Engine.Step();
		Menu.Do("wait 8");
		// The tower record for the normal world rises from 0 to 1, which is why the tower later
		// shows floor 2.
		Assert.Equal(1, ZCV.m.gameData.GetTowerStage(eWORLD.NORMAL));
		// It won alone, so it survived and stays a prisoner.
		Assert.Equal(2, ZCV.m.myPrisonerDataController.Count);
		Menu.Do("tap Button_map");
		Menu.Do("wait 5");
		string shown = Menu.Do("show");
		Assert.Contains("layer: TOWER", shown);
		Assert.Contains("lbl_Floor: 2", shown);
		Assert.Contains("lbl_Exp: 25", shown);
	}

	[Fact]
	public void RefusalsAndPrices()
	{
		// The prison opens from normal stage 20 on.
		Menu.Open();
		// This runs on a fresh save, before OpenWithSave clears the first 20 stages.
		Assert.Contains("Button_prison is disabled", Program.Command("tap Button_prison"));

		OpenWithSave();
		OpenSquad(1);
		// A level 1 Pawn can neither change class nor raise its skill.
		Menu.Do("tap Button_NextClass");
		Assert.Contains("toastLabel: " + Localization.Get("Need to Level Up"), Menu.Do("show"));
		Menu.Do("tap Button_Levelup");
		Assert.Contains("toastLabel: " + Localization.Get("NEED_TIER_LV_UP"), Menu.Do("show"));

		// With too little gold the Squire's licence is refused and nothing is taken.
		ZCV.m.gameData.AddGold(50 - Gold);
		TapCard(0);
		Menu.Do("tap Button_NextClass");
		Menu.Do("tap 0000_InventoryItem");
		Menu.Do("tap Button_Upgrade");
		Assert.Contains(string.Format(Localization.Get("PURCHASE_DESC"), Localization.Get("GOLD")), Menu.Do("show"));
		Assert.Equal(50, Gold);
		Assert.Equal(10, ZCV.m.squadData.GetLevel(0));
		Assert.Equal(1, Own(eITEM.LICENSE, (int)eLICENSE.NOVICE));
		// Both popups are closed by their full paths so that the next tap on the Squire's card
		// starts from the squad list.
		Menu.Do("tap LayerController/Layer_INVENTORY_LIST/Popup_Inventory_Upgrade/Button_Cancel");
		Menu.Do("tap LayerController/Layer_INVENTORY_LIST/Popup_UpgradeSelection/Button_Close");

		// The whole stack of metal sold at once; then the licence lacks its materials.
		int gold = Gold, metal = Own(eITEM.MATERIAL, (int)eMATERIAL.METAL);
		Menu.Do("tap Button_List_Side_Material");
		Menu.Do("tap InventoryItem(Clone)");
		Menu.Do("tap Button_SellProcess");
		Menu.Do("tap Button_SellAll");
		// Sell all pays for every unit at once, which is the whole count read before the sale
		// times the shop's sell price.
		Assert.Equal(gold + metal * ZUtil.GetValue(ZCV.m.xmlManager.GetShopParser().GetSellPriceAt(eITEM.MATERIAL, (int)eMATERIAL.METAL)), Gold);
		Menu.Do("tap Button_List_Side_All");
		Menu.Do("tap LayerController/Layer_MANAGE_SQUAD_LIST/Popup_Manage_Unit_Info/Button_Close");
		TapCard(0);
		Menu.Do("tap Button_NextClass");
		Menu.Do("tap 0000_InventoryItem");
		string shown = Menu.Do("show");
		Assert.Contains("lbl_UpgradeStatus: " + Localization.Get("NEED_MORE_MATERIAL"), shown);
		// With the button disabled the licence stays in the inventory and the class is left as it
		// was.
		Assert.Contains("Button_Upgrade is disabled", Program.Command("tap Button_Upgrade"));
		Assert.Equal(1, Own(eITEM.LICENSE, (int)eLICENSE.NOVICE));

		// The tower's reset costs the rubies playinfo names and takes the tower back to its first floor.
		Menu.Do("tap Button_back");
		// Floor 5 gives the reset something to undo, since a reset must bring the tower back to
		// its first floor.
		ZCV.m.gameData.SetTowerStage(eWORLD.NORMAL, 5);
		int rubies = ZCV.m.gameData.GetRuby(), price = ZCV.m.xmlManager.GetPlayInfoParser().GetTowerResetPrice();
		Menu.Do("tap Button_start");
		Menu.Do("tap Button_Tower");
		Menu.Do("wait 2");
		Assert.Contains("lbl_Price: " + price, Menu.Do("show"));
		Menu.Do("tap Button_Reset");
		Menu.Do("tap btn1");
		Menu.Do("wait 2");
		Assert.Equal(rubies - price, ZCV.m.gameData.GetRuby());
		// After the reset the normal world's tower record is back at 0, and the tower screen shows
		// floor 1.
		Assert.Equal(0, ZCV.m.gameData.GetTowerStage(eWORLD.NORMAL, false));
		Assert.Contains("lbl_Floor: 1", Menu.Do("show"));
	}
}
