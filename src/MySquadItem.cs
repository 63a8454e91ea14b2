/*
 * Shows one player squad as a menu card. SetData records the slot index and, when it is given
 * squad data, MakeUnit loads the squad's unit prefab from Resources, places it on the card, and
 * fills the stat labels, class icon, experience bar and next-class marker. MakeUnit keeps that
 * squad data, and Refresh_ItemSlot reads it to pick an icon for each item slot. SetSelect swaps
 * the button sprite between checked and unchecked, and Reposition raises a selected card before
 * the squad controller rearranges the selection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class MySquadItem : ZItem
{
	/// <summary>
	/// Names the positions in infoLabel. MakeUnit writes the labels by these same numbers, so the
	/// enum and those writes must stay in step.
	/// </summary>
	public enum eINFOLABEL
	{
		HP = 0,
		ATTACK = 1,
		TECH = 2,
		SPEED = 3,
		RANGE = 4,
		SQUADNAME = 5,
		AP = 6,
		LEVEL = 7,
		MAX
	}

	enum eITEMINFO
	{
		WEAPON = 0,
		ARMOR01 = 1,
		ARMOR02 = 2,
		ARMOR03 = 3,
		MAX
	}
	
	public UIButton uiButton;
	public UISprite spriteBG;
	public UIProgressBar expBar;
	public Transform	unitCardPosition;
	public UISprite[]	itemInfo;
	public GameObject	myUnitSprite;
	public List		<GameObject> mySquadItemUnit;
	public UISprite		classIcon;
	public UILabel[] 	infoLabel;
	public MySquadInfo	mySquadInfo;
	public GameObject	ableNextClass;
	bool				isSelected;
	/// <summary>
	/// The negative x mirrors the unit model horizontally when MakeUnit applies this as its local
	/// scale.
	/// </summary>
	private Vector3		unitScale = new Vector3(-100f, 100f, 0);
	
	private readonly float unitGap = 0.3f;

	public UIButton				debug_lvlUp;

	private GameObject			parent_go;
	private Animator[]			tempAnimator;

	public void SetData(int newIndex, MySquadInfo squadInfo)
	{
		debug_lvlUp.gameObject.SetActive(false);

		index = newIndex;

		// With null data only the index changes, and the previous model and labels stay as they
		// were.
		if(squadInfo != null)
			MakeUnit(squadInfo);
	}

	void MakeUnit(MySquadInfo mySquadInfo_)
	{
		// Removes the model from an earlier call so that repeated MakeUnit calls do not stack
		// models on the card.
		if(myUnitSprite != null)
		{
			UnityEngine.Object.DestroyImmediate(myUnitSprite);
		}
		
		string tempString;

		StringBuilder temp = new StringBuilder();
		StringBuilder prefabPath = new StringBuilder();
		temp.Length = 0;
		// Builds the path as GS.STR_PREFAB_UNIT_BASE followed by "Unit_" and the squad value's
		// text.
		temp.Append("Unit_");
		temp.Append(mySquadInfo_.squad.squad);
		prefabPath.Length = 0;
		prefabPath.Append(GS.STR_PREFAB_UNIT_BASE);
		prefabPath.Append(temp);
		tempString = prefabPath.ToString();

		GameObject unitPrefab = (GameObject)Resources.Load(tempString, typeof(GameObject));
		GameObject unitModel = (GameObject)Instantiate (unitPrefab, new Vector3(0, 0, 0), Quaternion.identity);
		// Keeps 2D physics from moving the model while it sits on the card.
		unitModel.rigidbody2D.isKinematic = true;
		
		unitModel.transform.parent = thisTransform;
		unitModel.transform.localScale = unitScale;
		// The card anchor's world position is assigned after parenting, so it is not offset by the
		// parent's transform.
		unitModel.transform.position = unitCardPosition.position;
		myUnitSprite = unitModel;
		
		SpriteRenderer[] unitRenderers;
		unitRenderers = unitModel.GetComponentsInChildren<SpriteRenderer>();
		
		if(unitRenderers != null)
		{
			for(int i = 0 ; i < unitRenderers.Length; i++)
			{
				// Every sprite of the model goes to the 2DGUI layer at order 1 so that the model
				// renders with the GUI.
				unitRenderers[i].sortingLayerName = "Default";
				unitRenderers[i].gameObject.layer = LayerMask.NameToLayer("2DGUI");
				unitRenderers[i].sortingOrder = 1;
			}
		}
		
		infoLabel[0].text = mySquadInfo_.squad.GetTotalHP().ToString();
		infoLabel[1].text = mySquadInfo_.squad.GetTotalDamage().ToString();
		// Range is shown times ten, so a range of 1.5 is formatted from 15.
		infoLabel[4].text = string.Format(ZCV.STR_NUMBER_FORMAT, (mySquadInfo_.squad.range * 10));
		infoLabel[3].text = string.Format(ZCV.STR_NUMBER_FORMAT, mySquadInfo_.squad.speed);
		infoLabel[2].text = string.Format(ZCV.STR_NUMBER_FORMAT, mySquadInfo_.squad.tech);
		infoLabel[5].text = Localization.Get(mySquadInfo_.squad.squad.ToString());
		infoLabel[6].text = mySquadInfo_.squad.ap.ToString();
		infoLabel[7].text = mySquadInfo_.squad.level.ToString();

		classIcon.spriteName = InbattleClassIcon.GetClassIconSmall(mySquadInfo_.squad.squadType);

		// The next-class marker is only updated in scenes whose name contains "menu". It is hidden
		// in view mode.
		if(Application.loadedLevelName.Contains("menu"))
		{
			if(MSing.m.isViewMode == false)
			{
				ableNextClass.SetActive(ZCV.m.squadData.CanGoNextClassAt(mySquadInfo_.index));
			}
			else
			{
				ableNextClass.SetActive(false);
			}
		}

		expBar.value = mySquadInfo_.squad.GetExpRatio();
	
		// Kept after the labels are filled, because Refresh_ItemSlot reads the squad from this
		// field.
		mySquadInfo = mySquadInfo_;
		
		// Tracked so that DestroyUnitObject can remove the model later.
		mySquadItemUnit.Add(myUnitSprite);
	}
	
	public bool GetIsSelected()
	{
		return isSelected;
	}

	public override void Initialize ()
	{
		base.Initialize();
		Refresh_ItemSlot();
	}
	
	public void SetSelect(bool selected)
	{
		isSelected = selected;
		
		if(isSelected)
		{
			uiButton.normalSprite = "Formation_UnitBase_Check";
			uiButton.GetComponent<UISprite>().spriteName = "Formation_UnitBase_Check";
		}
		else
		{
			uiButton.normalSprite = "Formation_UnitBase_Uncheck";
			uiButton.GetComponent<UISprite>().spriteName = "Formation_UnitBase_Uncheck";
		}
	}
	
	/// <summary>
	/// Works through the animators one at a time: it pauses each, waits a random 0 to unitGap
	/// seconds, then resumes it, so their animations fall out of step.
	/// </summary>
	IEnumerator UnitAnimGap()
	{
		int i = 0;
		
		while(i < tempAnimator.Length)
		{
			if(tempAnimator[i] != null)		tempAnimator[i].speed = 0;
			yield return new WaitForSeconds(Random.Range(0, unitGap));
			if(tempAnimator[i] != null)		tempAnimator[i].speed = 1;
			++i;
		}
	}

	/// <summary>
	/// For example, with 2 slots and 4 icons, icons 2 and 3 show "ClassIcon_Dummy". An empty slot
	/// (eADDON.MAX) shows the same sprite, and an addon with no sprite in the atlas shows
	/// "DummyIcon128x128".
	/// </summary>
	public void Refresh_ItemSlot()
	{
		for(int i = 0; i < itemInfo.Length; ++i)
		{
			if(i < mySquadInfo.squad.GetSlotCount())
			{
				if(mySquadInfo.squad.GetSlotAddon(i) == eADDON.MAX)
				{
					itemInfo[i].spriteName = "ClassIcon_Dummy";
				}
				else
				{
					string addonSpriteName = mySquadInfo.squad.GetSlotAddon(i).ToString();
					if(itemInfo[i].atlas.GetSprite(addonSpriteName) != null)
					{
						itemInfo[i].spriteName = mySquadInfo.squad.GetSlotAddon(i).ToString();
					}
					else
					{
						itemInfo[i].spriteName = "DummyIcon128x128";
					}
				}
			}
			else
			{
				itemInfo[i].spriteName = "ClassIcon_Dummy";
			}
		}
	}
	
	public void Reposition()
	{
		// A selected card sits 15 units higher. The two-argument Vector3 also sets z to 0.
		if(isSelected)	transform.localPosition = new Vector3(transform.localPosition.x,15);
		else			transform.localPosition = new Vector3(transform.localPosition.x,0);
		
		MSing.m.mySquadContoller.RearrangeSelectedSquad();
	}
	
	public void DestroyUnitObject()
	{
		for(int i = 0 ; i < mySquadItemUnit.Count; i++)
		{
			UnityEngine.Object.DestroyImmediate(mySquadItemUnit[i]);
		}
	}
}
