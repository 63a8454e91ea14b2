/*
 * Shows the squad just bought. SetProcess clones the store's unit visuals into its slots and fills
 * the stat, skill and class displays from the SquadInfo. Its buttons sell the squad back for gold,
 * open a skill description panel, or close with a purchase toast. Selling removes the last entry
 * of squadData, which matches the bought squad only while it is still last, as
 * Popup_SquadStore_Confirm leaves it.
 */
using UnityEngine;
using System.Text;

public class Popup_SquadStore_Finished : ZItem
{
	private enum eSETLABEL {HP, STR, TEC, SPD, RNG, AP, PRICE, MAX}
	
	private const int POPUP_SORTING_ORDER = 115;
	public UILabel[] unitStatusLabel;
	public GameObject unitSquads;
	public UILabel lbl_Title;
	private SquadInfo mySquadInfo;
	/// <summary>
	/// Sell price in ZUtil.SetValue form, read back with ZUtil.GetValue both for display and for
	/// the gold paid.
	/// </summary>
	private int sellprice;
	public Popup_Skill_DESC popup_Skill_Desc;
	public UISprite activeSkillSprite;
	public UISprite unitClassIcon;
	public UISprite passiveSkillSprite;

	public override void Start()
	{
		base.Start();
		GetComponent<UIPanel>().sortingOrder = POPUP_SORTING_ORDER;
	}

	public void SetProcess(SquadInfo squadInfo)
	{
		// DestroyImmediate in DestroyUnitSquads removes the old clones at once, before the new
		// ones are added below.
		DestroyUnitSquads();
		popup_Skill_Desc.gameObject.SetActive(false);
		gameObject.SetActive(true);
		mySquadInfo = squadInfo;
		
		for (int i = 0; i < unitSquads.transform.childCount; ++i)
		{
			// Slot i of unitSquads gets a clone of child i of the store's unitObjects, so
			// unitObjects needs at least as many children as unitSquads has slots.
			NGUITools.AddChild(unitSquads.transform.GetChild(i).gameObject, MSing.m.squadStoreLayer.unitObjects.transform.GetChild(i).gameObject);
		}

		SpriteRenderer[] spriteObjectList = unitSquads.GetComponentsInChildren<SpriteRenderer>(true);

		for (int i = 0; i < spriteObjectList.Length; ++i)
		{
			if (spriteObjectList[i].GetComponent<SpriteRenderer>() != null)
			{
				SpriteRenderer sRenderer = spriteObjectList[i];
				// Earlier renderers get higher orders, all above the panel's 115. With 3
				// renderers, i = 0, 1 and 2 get 119, 118 and 117.
				sRenderer.sortingOrder = 116 + (spriteObjectList.Length - i);
			}
		}
		
		unitStatusLabel[(int)eSETLABEL.HP].text = ((int)mySquadInfo.hp).ToString();
		unitStatusLabel[(int)eSETLABEL.STR].text = ((int)mySquadInfo.damage).ToString();
		unitStatusLabel[(int)eSETLABEL.TEC].text = ((int)mySquadInfo.tech).ToString();
		unitStatusLabel[(int)eSETLABEL.SPD].text = ((int)mySquadInfo.speed).ToString();
		// Range is shown times ten and truncated, so 1.5 displays as 15.
		unitStatusLabel[(int)eSETLABEL.RNG].text = ((int)(mySquadInfo.range * 10f)).ToString();
		unitStatusLabel[(int)eSETLABEL.AP].text = mySquadInfo.ap.ToString();
		sellprice = ZUtil.SetValue(ZCV.m.xmlManager.GetSquadParser(mySquadInfo.squadType).GetSellPrice());
		unitStatusLabel[(int)eSETLABEL.PRICE].text = ZUtil.GetValue(sellprice).ToString();
		// Only the first active skill is shown. The icon tables are indexed by skill index,
		// passive value and squad type.
		activeSkillSprite.spriteName = ActiveSkill_Button_Controller.STR_ACTIVE_ICON[mySquadInfo.activeList[0].skillIndex];
		passiveSkillSprite.spriteName = ActiveSkill_Button_Controller.STR_PASSIVE_ICON[(int)mySquadInfo.passive];
		unitClassIcon.spriteName = ActiveSkill_Button_Controller.STR_CLASSICON[(int)mySquadInfo.squadType];
		lbl_Title.text = Localization.Get(mySquadInfo.squad.ToString());
	}

	private void DestroyUnitSquads()
	{
		// Only the first slot is checked for a clone. If it has one, the first child of every slot
		// is destroyed.
		if (unitSquads.transform.GetChild(0).childCount != 0)
		{
			for (int i = 0; i < unitSquads.transform.childCount; i++)
			{
				DestroyImmediate(unitSquads.transform.GetChild(i).GetChild(0).gameObject);
			}
		}
	}

	public override void OnButtonClick(GameObject senderObject)
	{
		UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BUTTON_CLICK);
		// Every press first hides the description panel, so the activeSelf checks below find it
		// inactive and the skill buttons reopen it with fresh text.
		popup_Skill_Desc.gameObject.SetActive(false);
		if (senderObject.name == "Button_Sell")
		{
			Debug.LogWarning("Sell Price: " + ZUtil.GetValue(sellprice));
			MSing.m.popup_Toast.SetToast("Sold for " + ZUtil.GetValue(sellprice));
			ZCV.m.gameData.AddGold(ZUtil.GetValue(sellprice));
			ZCV.m.gameData.SaveData();
			MSing.m.layerController.goldRubyRunLayer.UpdateValue();
			
			// Removes the last roster entry, which is the bought squad when this popup was opened
			// by Popup_SquadStore_Confirm.
			ZCV.m.squadData.RemoveAt(ZCV.m.squadData.Count - 1);
			ZCV.m.squadData.SaveData();
			gameObject.SetActive(false);
		}
		else if (senderObject.name == "Button_skillInfo_passive")
		{
			if (popup_Skill_Desc.gameObject.activeSelf)
			{
				popup_Skill_Desc.gameObject.SetActive(false);
			}
			else
			{
				StringBuilder sb = new StringBuilder();
				sb.Length = 0;
				// [FF0000] colours the skill name red, and [-] ends the colour before the
				// description line.
				sb.Append("[FF0000]");
				sb.Append(Localization.Get(DataInfo.GetPassiveSkillStr(mySquadInfo.passive)));
				sb.Append("[-]\n");
				sb.Append(DataInfo.GetPassiveSkillDescStr(mySquadInfo.passive, mySquadInfo.passiveLevel));
				popup_Skill_Desc.SetDescLabel(sb.ToString());
			}
		}
		else if (senderObject.name == "Button_skillInfo_active")
		{

			if (popup_Skill_Desc.gameObject.activeSelf)
			{
				popup_Skill_Desc.gameObject.SetActive(false);
			}
			else
			{
				string str = DataInfo.GetActiveSkillStr((eACTIVESKILL)mySquadInfo.activeList[0].skillIndex);
				StringBuilder sb = new StringBuilder();
				sb.Length = 0;
				sb.Append("[FF0000]");
				sb.Append(Localization.Get(str));
				sb.Append("[-]\n");
				sb.Append(Localization.Get(ZUtil.GetDescKey(str)));
				popup_Skill_Desc.SetDescLabel(sb.ToString());
			}
		}
		else
		{
			// Any other button closes the popup and keeps the squad.
			MSing.m.popup_Toast.SetToast("SQUAD PURCHASED.");
			gameObject.SetActive(false);
		}
	}
}
