using UnityEngine;

/// <summary>
/// Card for one squad in the revive popup: a click selects or drops the squad, shows or hides it
/// on the field and adds its ruby price to, or takes it from, the popup's total.
/// </summary>
public class MyRebirthItem : ZItem
{
	public UISprite		classIcon;
	public UILabel		lbl_Level;
	public UILabel		lbl_Price;
	public GameObject	selectCheck;

	private int			price;
	bool				isSelected;

	/// <summary>
	/// newIndex is the squad's place in the list GameManager.RebirthSetup built. The hero costs the
	/// hero price, every other squad the squad price.
	/// </summary>
	public void Initialize(bool isHero, Squad squad, int newIndex)
	{
		index = newIndex;

		if(isHero)
		{
			price = ZCV.m.xmlManager.GetPlayInfoParser().GetRebirthPrice_Hero();
		}
		else
		{
			price = ZCV.m.xmlManager.GetPlayInfoParser().GetRebirthPrice_Squad();
		}

		classIcon.spriteName = InbattleClassIcon.GetClassIconSmall(squad.mySquadInfo.squad.squadType);
		lbl_Level.text = squad.mySquadInfo.squad.level.ToString();
		lbl_Price.text = "[F3EB8D]" + price;

		SetSelect(false);
		gameObject.SetActive(true);
	}

	public void SetSelect(bool selected)
	{
		isSelected = selected;
		selectCheck.SetActive(isSelected);
	}

	public override void OnButtonClick(GameObject senderObject)
	{
		base.OnButtonClick(senderObject);

		SetSelect(!isSelected);
		GS.m.gameManager.RebirthManagerSet(isSelected, index);
		GS.m.popup_Rebirth.SetTotalPrice(isSelected, price);
	}
}
