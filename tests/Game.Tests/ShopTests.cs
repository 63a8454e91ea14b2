using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ShopTests
{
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
		for (int i = 0; i < 3; i++) Buy();
		Assert.Equal(0, ZCV.m.gameData.GetGold());
		Buy();
		Assert.Contains("Not enough gold", Menu.Do("show"));
		Assert.Equal(0, ZCV.m.gameData.GetGold());
		Assert.Equal(licenses + 3, ZCV.m.myInventoryData.GetItemOwnCount(eITEM.LICENSE, (int)eLICENSE.NOVICE));

		Menu.Do("tap Tab_General");
		Buy();
		Buy();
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
		Assert.Equal(50, ZCV.m.gameData.GetRuby());
	}

	[Fact]
	public void APaidPurchaseGrantsItsRubiesOnce()
	{
		Menu.Open();
		IAPManager_Google.AddPaidPurchaseForTest("ruby_02");
		Purchase consumed = null;
		ZCV.m.iapManager.Consume("ruby_02", purchase => consumed = purchase, error => Assert.Fail(error));
		IAPManager.BuyRubyFinalize(consumed);
		Assert.Equal(50 + 55, ZCV.m.gameData.GetRuby());
		IAPManager.BuyRubyFinalize(consumed);
		Assert.Equal(50 + 55, ZCV.m.gameData.GetRuby());
	}
}
