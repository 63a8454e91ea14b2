/*
 * Buys items from each shop tab through menu taps and checks prices, refusals, the saved result
 * and paid ruby packs. The last test walks every shop item and every chart gear, first in English
 * and then in Korean, looking for a description that still shows its key.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ShopTests
{
	/// <summary>
	/// Every purchase taps the item's buy button and then confirms it with OK.
	/// </summary>
	static void Buy()
	{
		Menu.Do("tap Button_buy");
		Menu.Do("tap Button_OK");
	}

	[Fact]
	public void AGoldPricedItemIsBoughtAndTheSaveKeepsIt()
	{
		Menu.Open();
		Menu.Do("tap Button_shop");
		Menu.Do("tap Tab_CommanderSkill");
		Buy();
		// From the starting 3,000 gold, one commander skill costs 500 and leaves 2,500. The
		// restart reads this back along with one SMITE owned.
		Assert.Equal(2500, ZCV.m.gameData.GetGold());
		Menu.Restart();
		Assert.Equal(2500, ZCV.m.gameData.GetGold());
		Assert.Equal(1, ZCV.m.myInventoryData.GetItemOwnCount(eITEM.COMMANDER_SKILL, (int)eCOMMANDER_SKILL.SMITE));
	}

	[Fact]
	public void WhatCostsMoreThanTheSaveHoldsIsRefused()
	{
		Menu.Open();
		Menu.Do("tap Button_shop");
		Menu.Do("tap Tab_License");
		int licenses = ZCV.m.myInventoryData.GetItemOwnCount(eITEM.LICENSE, (int)eLICENSE.NOVICE);
		// Three licences take all 3,000 gold at 1,000 each, so the fourth is refused with no
		// change to gold or licences.
		for (int i = 0; i < 3; i++) Buy();
		Assert.Equal(0, ZCV.m.gameData.GetGold());
		Buy();
		Assert.Contains("Not enough gold", Menu.Do("show"));
		Assert.Equal(0, ZCV.m.gameData.GetGold());
		Assert.Equal(licenses + 3, ZCV.m.myInventoryData.GetItemOwnCount(eITEM.LICENSE, (int)eLICENSE.NOVICE));

		Menu.Do("tap Tab_General");
		Buy();
		Buy();
		// Two general items take 40 of the starting 50 rubies. The third, at 20, costs more than
		// the 10 left.
		Assert.Equal(10, ZCV.m.gameData.GetRuby());
		Buy();
		Assert.Contains("Not enough rubies", Menu.Do("show"));
		Assert.Equal(10, ZCV.m.gameData.GetRuby());
	}

	[Fact]
	public void ARubyPackIsRefusedUnpaidAndNothingIsGranted()
	{
		Menu.Open();
		Menu.Do("tap Button_shop");
		Menu.Do("tap Tab_Ruby");
		Buy();
		Assert.Contains("The purchase failed.", Menu.Do("show"));
		// Without a paid purchase the pack fails, and the rubies stay at the starting 50.
		Assert.Equal(50, ZCV.m.gameData.GetRuby());
	}

	[Fact]
	public void APaidPurchaseGrantsItsRubiesOnce()
	{
		Menu.Open();
		IAPManager_Google.AddPaidPurchaseForTest("ruby_02");
		Purchase consumed = null;
		// The finalize calls below rely on Consume running its success callback before it returns.
		// The error callback fails the test.
		ZCV.m.iapManager.Consume("ruby_02", purchase => consumed = purchase, error => Assert.Fail(error));
		IAPManager.BuyRubyFinalize(consumed);
		Assert.Equal(50 + 55, ZCV.m.gameData.GetRuby());
		// Finalizing the same purchase a second time grants nothing beyond the first 55 rubies.
		IAPManager.BuyRubyFinalize(consumed);
		Assert.Equal(50 + 55, ZCV.m.gameData.GetRuby());
	}

	[Fact]
	public void EveryItemOfTheShopAndEveryGearOfTheChartIsDescribedInEnglishAndKorean()
	{
		Menu.Open();
		NoDescriptionShowsItsKey();
		// The same taps as the language test switch to Korean and return to the menu, so the
		// second check also starts from the main screen.
		foreach (string command in new[] { "tap Button_Setting", "tap Button_Lang_Right", "tap Button_Close", "tap btn1", "wait 5", "tap btn_Title", "wait 4" })
			Menu.Do(command);
		Assert.Equal(SystemLanguage.Korean, Localization.GetSelectedLanguage());
		NoDescriptionShowsItsKey();
	}

	/// <summary>A tap on each item of each shop tab and on each gear of the chart, from the main screen.</summary>
	static void NoDescriptionShowsItsKey()
	{
		Menu.Do("tap Button_shop");
		foreach (string tab in new[] { "General", "CommanderSkill", "License", "Material", "Gold", "Run", "Ruby" })
		{
			Menu.Do("tap Tab_" + tab);
			int items = MSing.m.shopLayer.GetComponentsInChildren<ShopItem>().Length;
			Assert.NotEqual(0, items);
			for (int n = 1; n <= items; n++)
			{
				// All items share the clone name, so each one is tapped by a 1-based index after
				// the name.
				Menu.Do("tap ShopItem(Clone) " + n);
				// A description that still holds "_DESC" is a key that was not translated.
				Assert.DoesNotContain("_DESC", MSing.m.shopLayer.label_ItemDesc.text);
			}
		}
		Menu.Do("tap Button_back");
		Menu.Do("tap Button_chart");
		Menu.Do("tap Button_Gear");
		Menu.Do("wait 3");
		ChartListController chart = Object.FindObjectOfType<ChartListController>();
		var shown = new HashSet<string>();
		var rows = new Dictionary<string, int>();
		foreach (ChartItem gear in chart.GetComponentsInChildren<ChartItem>())
		{
			// Counting per name gives each same-named gear its 1-based index, so the third gear
			// named X is tapped as "X 3".
			rows[gear.name] = rows.GetValueOrDefault(gear.name) + 1;
			Menu.Do("tap " + gear.name + " " + rows[gear.name]);
			shown.Add(chart.popup_AddonInfo.lblTitle.text);
			Assert.DoesNotContain("_DESC", chart.popup_AddonInfo.lblDesc.text);
		}
		// Every addon must show a distinct title, so the number of titles must equal eADDON.MAX.
		Assert.Equal((int)eADDON.MAX, shown.Count);
		Menu.Do("tap Button_back");
	}
}
