using UnityEngine;
using Xunit;

/// <summary>The hero tavern, my hero, the squad store and passive level-up, played from the HUD.</summary>
[Collection("Engine")]
public class HeroAndSquadTests
{
	static int Gold { get { return ZCV.m.gameData.GetGold(); } }

	/// <summary>Hires the tavern's first hero (the save holds gold enough for any star): his details, Hire, yes.</summary>
	// twice: Buy is tapped again while the hire banner shows.
	static int HireFirstHero(bool twice = false)
	{
		ZCV.m.gameData.SetGold(20000);
		Menu.Do("tap Button_hero");
		Menu.Do("tap Button_Position_00");
		Menu.Do("tap Button_Buy");
		int price = ZUtil.GetValue(MSing.m.herozoneLayer.totalPrice);
		Menu.Do("tap btn1");
		if (twice)
		{
			Menu.Do("tap Button_Buy");
			Menu.Do("tap btn1");
		}
		Menu.Do("wait 3");
		return price;
	}

	[Fact]
	public void TheTavernHiresAHeroForGold()
	{
		Menu.Open();
		// A second Buy on the same offer neither charges nor hires again.
		int price = HireFirstHero(true);
		Assert.Equal(2, ZCV.m.heroData.Count);
		SquadInfo hired = ZCV.m.heroData.GetMySquadInfo(1).squad;
		Assert.Equal(ZCV.m.xmlManager.GetHeroParser(hired.squadType, hired.star).GetPrice().price, price);
		Assert.Equal(20000 - price, Gold);
	}

	[Fact]
	public void MyHeroSetsTheMainHeroAndSellsOne()
	{
		Menu.Open();
		HireFirstHero();
		Menu.Do("tap Button_back");
		Menu.Do("tap Button_myHero");
		Menu.Do("wait 1");
		Menu.Do("tap MyManageHeroItem(Clone) 2");
		Menu.Do("tap btn_MainHero");
		Assert.Equal(0, ZCV.m.heroData.GetMySquadInfo(0).squad.heroMainSelected);
		Assert.Equal(1, ZCV.m.heroData.GetMySquadInfo(1).squad.heroMainSelected);

		int gold = Gold;
		SquadInfo hired = ZCV.m.heroData.GetMySquadInfo(1).squad;
		Menu.Do("tap btn_Sell");
		Menu.Do("tap btn1");
		Menu.Do("wait 1");
		Assert.Equal(1, ZCV.m.heroData.Count);
		Assert.Equal(gold + ZCV.m.xmlManager.GetHeroParser(hired.squadType, hired.star).GetSellPrice(), Gold);
		Assert.Equal(1, ZCV.m.heroData.GetMySquadInfo(0).squad.heroMainSelected);
	}

	[Fact]
	public void HeroScreensNameTheHeroSkillsAndFillThePassiveValue()
	{
		Menu.Open();
		Menu.Do("tap Button_myHero");
		Menu.Do("wait 1");
		Menu.Do("tap Sprite_ActiveSkill_1");
		Assert.Contains("skillLabel: [FF0000]Shockwave[-]", Menu.Do("show"));
		Menu.Do("tap Button_back");
		Menu.Do("tap Button_chart");
		Menu.Do("tap Button_Hero");
		Menu.Do("tap Item_0");
		Assert.Contains("lbl_PassiveDesc: A few seconds after the hero attacks, its next hit on the same squad deals [00B700]115%[-] damage.", Menu.Do("show"));
		Menu.Do("tap Button_back");
		Menu.Do("tap Button_hero");
		Menu.Do("tap Button_Position_00");
		Assert.DoesNotContain("{0}", Menu.Do("show"));
	}

	[Fact]
	public void TheSquadStoreSellsASquadAndBuysItBack()
	{
		Menu.Open();
		int squads = ZCV.m.squadData.Count;
		Menu.Do("tap Button_squadStore");
		Menu.Do("wait 2");
		Menu.Do("tap Button_buy");
		Menu.Do("tap Button_OK");
		Assert.Equal(squads + 1, ZCV.m.squadData.Count);
		Assert.Equal(eSQUADTYPE.WARRIOR, ZCV.m.squadData.GetSquadType(squads));
		Assert.Equal(2000, Gold);
		Menu.Do("tap Button_Sell");
		Assert.Equal(squads, ZCV.m.squadData.Count);
		Assert.Equal(2250, Gold);
	}

	[Fact]
	public void PassiveLevelUpRaisesASquadsPassiveForItsPrice()
	{
		Menu.Open();
		Menu.Do("tap Button_passiveSkillUp");
		Menu.Do("wait 1");
		Menu.Do("tap Button_Squad");
		Menu.Do("wait 2");
		Menu.Do("tap Button_Levelup");
		Assert.Equal(2, ZCV.m.squadData.GetPassiveLevel(0));
		Assert.Equal(2500, Gold);
	}

	[Fact]
	public void PricesAndRefusals()
	{
		Menu.Open();
		// The starting hero does not meet his passive's conditions: the level-up button refuses.
		Menu.Do("tap Button_passiveSkillUp");
		Menu.Do("wait 1");
		Assert.Contains("is disabled", Program.Command("tap Button_Levelup"));
		Assert.Equal(1, ZCV.m.heroData.GetMySquadInfo(0).squad.passiveLevel);
		Menu.Do("tap Button_back");

		// A paid reroll in the tavern costs what playinfo says.
		Menu.Do("tap Button_hero");
		Menu.Do("tap Button_Upgrade_02_GOLD");
		Menu.Do("tap btn1");
		Menu.Do("wait 2");
		Assert.Equal(3000 - ZUtil.GetValue(ZCV.m.xmlManager.GetPlayInfoParser().GetHerozoneRefresh_Gold()), Gold);
		Menu.Do("tap Button_back");

		// The squad store refuses a squad dearer than the gold left.
		ZCV.m.gameData.SetGold(500);
		int squads = ZCV.m.squadData.Count;
		Menu.Do("tap Button_squadStore");
		Menu.Do("wait 2");
		Menu.Do("tap Button_buy");
		Menu.Do("tap Button_OK");
		Assert.Contains("Not enough gold", Menu.Do("show"));
		Assert.Equal(squads, ZCV.m.squadData.Count);
		Assert.Equal(500, Gold);
	}
}
