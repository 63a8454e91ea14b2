/*
 * Runs the rebirth popup. SetUnit fills one hero slot and the squad slots from the current squads.
 * The slot items report selection changes through SetTotalPrice, and the start button spends the
 * summed ruby cost and restarts the game. totalPrice is the shared running sum.
 */
using UnityEngine;
using System.Collections.Generic;

public class Popup_Rebirth : ZItem
{
	public UILabel lbl_TotalPrice;
	public UILabel lbl_Price;
	public TweenScale tweenScale_Totalprice;
	public MyRebirthItem itemHero;
	public MyRebirthItem[] itemSquad;
	public UIButton btn_Start;
	public Popup_Toast popup_Toast;
	/// <summary>
	/// Running ruby cost of the selected units. SetTotalPrice writes it through ZUtil.SetValue, and
	/// every read goes through ZUtil.GetValue.
	/// </summary>
	private int totalPrice;

	public UILabel lbl_Desc;

	public ShopLayer shopLayer;

	public void Init()
	{
		shopLayer.gameObject.SetActive(false);
		totalPrice = 0;
		btn_Start.isEnabled = false;
		lbl_Desc.text = Localization.Get("REBIRTH_DESC");
		lbl_TotalPrice.text = "[F3EB8D]x" + totalPrice;
		lbl_Price.text = "[F3EB8D]" + totalPrice;
		tweenScale_Totalprice.ResetToBeginning();
		lbl_TotalPrice.transform.localScale = Vector3.one;
	}

	public void SetUnit(List<Squad> squad)
	{
		totalPrice = 0;

		gameObject.SetActive(true);
		GS.m.gameLayer.heroActiveSkillController.gameObject.SetActive(false);
		int setSquadCount = 0;
		// Only the first hero in the list fills itemHero, because the break stops any later hero
		// from being used. The index i passed along is the squad's position in the given list.
		for (int i = 0; i < squad.Count; ++i)
		{
			if (squad[i].mySquadInfo.squad.unitType == eUNIT.HERO)
			{
				itemHero.Initialize(true, squad[i], i);
				break;
			}
		}
		// Non-hero squads fill itemSquad in list order, so itemSquad needs at least as many
		// entries as there are non-hero squads. For [hero, A, B], itemSquad[0] gets A with index 1
		// and itemSquad[1] gets B with index 2.
		for (int i = 0; i < squad.Count; ++i)
		{
			if (squad[i].mySquadInfo.squad.unitType != eUNIT.HERO)
			{
				itemSquad[setSquadCount].Initialize(false, squad[i], i);
				setSquadCount++;
			}
		}
	}

	public void SetTotalPrice(bool isSelect, int price)
	{
		tweenScale_Totalprice.ResetToBeginning();
		tweenScale_Totalprice.Play();

		// Selecting adds the unit's price and deselecting subtracts it. The sum stays right only
		// if each deselect matches an earlier select of the same price.
		if (isSelect)
		{
			totalPrice = ZUtil.SetValue(ZUtil.GetValue(totalPrice) + price);
		}
		else
		{
			totalPrice = ZUtil.SetValue(ZUtil.GetValue(totalPrice) - price);
		}

		if (ZUtil.GetValue(totalPrice) > 0)
		{
			btn_Start.isEnabled = true;
		}
		else
		{
			btn_Start.isEnabled = false;
		}

		lbl_TotalPrice.text = "[F3EB8D]x" + ZUtil.GetValue(totalPrice);
		lbl_Price.text = "[F3EB8D]" + ZUtil.GetValue(totalPrice);
	}

	public override void OnButtonClick(GameObject senderObject)
	{
		base.OnButtonClick(senderObject);

		if(senderObject.name == "Button_StartRebirth")
		{
			if (ZUtil.GetValue(totalPrice) > ZCV.m.gameData.GetRuby())
			{
				popup_Toast.SetToast(Localization.Get("REBIRTH_NEED_GEM"));
				shopLayer.gameObject.SetActive(true);
				shopLayer.RebirthInitialize();
			}
			else if(-ZUtil.GetValue(totalPrice) < 0)
			{
				ZCV.m.gameData.AddRuby(-ZUtil.GetValue(totalPrice));
				ZCV.m.gameData.SaveData();
				
				gameObject.SetActive(false);
				GS.m.gameManager.RebirthGameStart();
			}
		}
	}
}
