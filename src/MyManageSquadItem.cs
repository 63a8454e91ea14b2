/*
 * A single squad card that builds its unit preview objects from a prefab loaded by name, and fills
 * in the labels, class icons and exp bar. MakeUnit covers an owned squad, MakeUnit_SquadStore a
 * purchasable type with a stage-based lock, and MakeUnit_Hero a hero that LateUpdate keeps pinned
 * to the card anchor. Built objects collect in mySquadItemUnit, whose first entry is returned and
 * used by the list controller. Hero cards can also run a once-per-second countdown through
 * InvokeCooltime and StartCooltime.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class MyManageSquadItem : ZItem
{
	/// <summary>
	/// Indexes into infoLabel. MAX is the count of label slots.
	/// </summary>
	public enum eINFOLABEL
	{
		SQUADNAME = 0,
		AP,
		LEVEL,
		MAX
	}
	
	public UIButton uiButton;
	public UISprite classIcon;
	public UISprite spriteBG;
	public UIProgressBar expBar;
	public UISprite classIcon_Small;

	public GameObject isSelectedObject;
	public GameObject ableNextClass;
	public Transform unitCardPosition;

	/// <summary>
	/// Preview objects from the last builder call. Entry 0 is what the list controller passes to
	/// the info popup and the store layer.
	/// </summary>
	public List<GameObject> mySquadItemUnit;
	public UILabel[] infoLabel;
	public MySquadInfo mySquadInfo;

	public eSQUADTYPE storeSquadType;
	public GameObject storeOwnSquad;
	public GameObject[] sprite_Star;

	public MyManageSquadItemWrapper myManageSquadItemWrapper;

	public GameObject sprite_Lock;
	public UILabel lbl_Lock;

	public GameObject heroCooltime;
	public UILabel lbl_Cooltime;

	private bool isSelected;
	private readonly float unitGap = 0.5f;
	/// <summary>
	/// The negative x flips the unit horizontally. The hero scale below flips it the same way at
	/// half the size.
	/// </summary>
	private Vector3 menuScale = new Vector3(-100, 100, 0);
	private GameObject parent_go;
	private bool isHeroItem;
	private Transform heroUnitTransform;  
	private static readonly string STR_NORMAL_SPRITE_BG = "UnitList_DefaultBase";
	private static readonly string STR_SELECT_SPRITE_BG = "UnitList_SelectedBase";
	private Vector3 heroScale = new Vector3(-50, 50, 0);
	private static string STR_COOLTIME_FORMAT = "{0:00}:{1:00}:{2:00}";

	/// <summary>
	/// When true, the countdown reads dummyCooltime instead of the hero cooltime data.
	/// </summary>
	public bool isDummy = false;
	private int dummyCooltime = 0;
	public bool isUnlocked = true;

	private System.Text.StringBuilder strCooltime = new System.Text.StringBuilder();

	/// <summary>
	/// Destroys every preview object and clears the list and mySquadInfo, so a builder starts from
	/// an empty card.
	/// </summary>
	public override void Reset ()
	{
		base.Reset ();
		
		mySquadInfo = null;
		for(int i=0; i<mySquadItemUnit.Count; i++)
		{
			DestroyImmediate (mySquadItemUnit[i].gameObject);
		}
		mySquadItemUnit.Clear();
	}
	
	/// <summary>
	/// A null squad returns null without touching the card. The prefab path is
	/// GS.STR_PREFAB_UNIT_BASE + "Unit_" + squad name. count copies are made, but only the first
	/// one sets the labels, icons and exp bar.
	/// </summary>
	public GameObject MakeUnit(MySquadInfo mySquadInfo_, int count)
	{
		if(mySquadInfo_ == null)
		{
			return null;
		}
		
		Reset();
		
		mySquadInfo = mySquadInfo_;
		
		StringBuilder unitStr = new StringBuilder();
		StringBuilder combine = new StringBuilder();
		unitStr.Length = 0;
		unitStr.Append("Unit_");
		unitStr.Append(mySquadInfo.squad.squad);
		combine.Length = 0;
		combine.Append(GS.STR_PREFAB_UNIT_BASE);
		combine.Append(unitStr);
		GameObject instantiated;
		GameObject unit_go = (GameObject) Resources.Load(combine.ToString(), typeof(GameObject));
		for(int i=0; i<count; i++)
		{
			instantiated = (GameObject) Instantiate(unit_go, Vector3.zero, Quaternion.identity);
			// Each copy is made kinematic and all its sprite renderers move to the 2DGUI layer at
			// sorting order 1, so the unit draws as a static UI image.
			instantiated.rigidbody2D.isKinematic = true;
			instantiated.transform.parent = transform;
			instantiated.transform.localScale = menuScale;
			instantiated.transform.position = unitCardPosition.position;
			SpriteRenderer[] spriteRenderers = instantiated.GetComponentsInChildren<SpriteRenderer>();
			if(spriteRenderers != null)
			{
				for(int j=0; j<spriteRenderers.Length; j++)
				{
					spriteRenderers[j].sortingLayerName = "Default";
					spriteRenderers[j].gameObject.layer = LayerMask.NameToLayer("2DGUI");
					spriteRenderers[j].sortingOrder = 1;
				}
			}
			
			if(i == 0)
			{
				infoLabel[(int)eINFOLABEL.SQUADNAME].text = Localization.Get(mySquadInfo.squad.squad.ToString());
				infoLabel[(int)eINFOLABEL.AP].text = mySquadInfo.squad.ap.ToString();
				infoLabel[(int)eINFOLABEL.LEVEL].text = mySquadInfo.squad.level.ToString();
				
				expBar.value = mySquadInfo.squad.GetExpRatio();
				ableNextClass.SetActive(ZCV.m.squadData.CanGoNextClassAt(mySquadInfo.index));
				classIcon.spriteName = HerozoneController.STR_CLASSICON_BIG[(int)mySquadInfo.squad.squadType];
				classIcon_Small.spriteName = InbattleClassIcon.GetClassIconSmall(mySquadInfo.squad.squadType);
			}
			
			mySquadItemUnit.Add(instantiated);
		}

		return mySquadItemUnit[0];
	}
	
	/// <summary>
	/// isUnlocked is reset to true on each call. A MAGE needs normal-world stage 50 and a ROGUE
	/// needs 70: at stage 60 the mage is open and the rogue is locked. A locked card is still
	/// built, but taps on it are refused by the controller.
	/// </summary>
	public GameObject MakeUnit_SquadStore(eSQUADTYPE squadType)
	{
		for(int i=0; i<mySquadItemUnit.Count; i++)
		{
			DestroyImmediate (mySquadItemUnit[i].gameObject);
		}


		isUnlocked = true;
		if(squadType == eSQUADTYPE.MAGE)
		{
			if(ZCV.m.gameData.GetStage(eWORLD.NORMAL) < 50)
			{
				sprite_Lock.SetActive(true);
				lbl_Lock.text = Localization.Get("SHOP_MAGE_SQUAD_LOCK_ITEM");
				isUnlocked = false;
			}
		}
		else if(squadType == eSQUADTYPE.ROGUE)
		{
			if(ZCV.m.gameData.GetStage(eWORLD.NORMAL) < 70)
			{
				sprite_Lock.SetActive(true);
				lbl_Lock.text = Localization.Get("SHOP_ROGUE_SQUAD_LOCK_ITEM");
				isUnlocked = false;
			}
		}

		mySquadItemUnit.Clear();
		ableNextClass.SetActive(false);
		isSelectedObject.SetActive(false);
		
		storeSquadType = squadType;
		StringBuilder unitStr = new StringBuilder();
		StringBuilder combine = new StringBuilder();
		unitStr.Length = 0;
		unitStr.Append("Unit_");
		// The prefab name comes from the eSQUAD_STORE member with the same numeric value as
		// squadType.
		unitStr.Append((eSQUAD_STORE)squadType);
		combine.Length = 0;
		combine.Append(GS.STR_PREFAB_UNIT_BASE);
		combine.Append(unitStr);
		GameObject unit_go = (GameObject)Resources.Load(combine.ToString(), typeof(GameObject));
		GameObject instantiated;
		instantiated = (GameObject) Instantiate(unit_go, Vector3.zero, Quaternion.identity);
		instantiated.rigidbody2D.isKinematic = true;
		instantiated.transform.parent = transform;
		instantiated.transform.localScale = menuScale;
		instantiated.transform.position = unitCardPosition.position;
		
		SpriteRenderer[] spriteRenderers = instantiated.GetComponentsInChildren<SpriteRenderer>();
		if(spriteRenderers != null)
		{
			for(int j=0; j<spriteRenderers.Length; j++)
			{
				spriteRenderers[j].sortingLayerName = "Default";
				spriteRenderers[j].gameObject.layer = LayerMask.NameToLayer("2DGUI");
				spriteRenderers[j].sortingOrder = 1;
			}
		}
		
		infoLabel[(int)eINFOLABEL.SQUADNAME].text = Localization.Get(squadType.ToString());
		// A store card shows the level-1 AP from the squad parser, level "1" and an empty exp bar.
		infoLabel[(int)eINFOLABEL.AP].text = ZCV.m.xmlManager.GetSquadParser(squadType).GetAP(1).ToString();
		infoLabel[(int)eINFOLABEL.LEVEL].text = "1";
		
		expBar.value = 0;
		classIcon.spriteName = HerozoneController.STR_CLASSICON_BIG[(int)squadType];
		classIcon_Small.spriteName = InbattleClassIcon.GetClassIconSmall(squadType);
		mySquadItemUnit.Add(instantiated);

		return mySquadItemUnit[0];
	}
	
	/// <summary>
	/// Runs after Update each frame and puts the hero back on the card anchor, whatever moved it.
	/// </summary>
	void LateUpdate()
	{
		if(isHeroItem && heroUnitTransform != null)
		{
			heroUnitTransform.localPosition = Vector3.zero;
		}
	}
	
	/// <summary>
	/// The hero is parented under unitCardPosition at heroScale. The GetComponentsInChildren call
	/// includes inactive renderers.
	/// </summary>
	public GameObject MakeUnit_Hero(MySquadInfo squadInfo, bool isNPC = false)
	{
		heroCooltime.SetActive(false);

		isHeroItem = true;
		mySquadInfo = squadInfo;
		
		StringBuilder bStr = new StringBuilder(PrefabInfo.GetHeroPrefabname((eHEROPREFAB)squadInfo.squad.prefabIndex));
		StringBuilder combine = new StringBuilder();
		combine.Length = 0;
		combine.Append(GS.STR_PREFAB_UNIT_BASE);
		combine.Append(bStr);
		GameObject unit_go = (GameObject) Resources.Load(combine.ToString(), typeof(GameObject));
		GameObject instantiated;
		instantiated = (GameObject) Instantiate(unit_go, Vector3.zero, Quaternion.identity);
		instantiated.rigidbody2D.isKinematic = true;
		
		SpriteRenderer[] spriteRenderers = instantiated.GetComponentsInChildren<SpriteRenderer>(true);
		for(int i=0; i<spriteRenderers.Length; i++)
		{
			spriteRenderers[i].gameObject.layer = LayerMask.NameToLayer("2DGUI");
			spriteRenderers[i].sortingLayerName = "Default";
			// Order is 150 - z*100 - 300, so a renderer at z 0.2 gets -170, and a deeper z gives a
			// lower order.
			spriteRenderers[i].sortingOrder = 150 - (int)(spriteRenderers[i].transform.position.z * 100) - 300;
		}

		heroUnitTransform = instantiated.transform;
		heroUnitTransform.parent = unitCardPosition;
		heroUnitTransform.localScale = heroScale;
		heroUnitTransform.localPosition = Vector3.zero;
		
		ableNextClass.SetActive(false);
		
		eHEROPREFAB eheroPrefab = (eHEROPREFAB)mySquadInfo.squad.prefabIndex;
		infoLabel[(int)eINFOLABEL.SQUADNAME].text = Localization.Get(eheroPrefab.ToString());
		if(isNPC)
		{
			infoLabel[(int)eINFOLABEL.SQUADNAME].text = "NPC " + Localization.Get(eheroPrefab.ToString());
		}
		infoLabel[1].text = mySquadInfo.squad.level.ToString();
		classIcon.spriteName = HerozoneController.STR_CLASSICON_BIG[(int)mySquadInfo.squad.squadType];
		classIcon_Small.spriteName = InbattleClassIcon.GetClassIconSmall(mySquadInfo.squad.squadType);

		expBar.value = mySquadInfo.squad.GetExpRatio();

		// Lights star + 1 sprites: star 2 shows 3. Stars are only turned on here.
		TurnOnStar((int)mySquadInfo.squad.star + 1);
		
		mySquadItemUnit.Add(instantiated);

		return mySquadItemUnit[0];
	}

	/// <summary>
	/// Cancels any running countdown first so only one repeating call exists. It then updates once
	/// at once and repeats every second.
	/// </summary>
	public void InvokeCooltime(int second = 0)
	{
		if(IsInvoking("StartCooltime") == true)
		{
			heroCooltime.SetActive(false);
			CancelInvoke("StartCooltime");                      
		} 

		dummyCooltime = second;

		heroCooltime.SetActive(true);
		StartCooltime();
		InvokeRepeating("StartCooltime", 1f, 1f);
	}

	/// <summary>
	/// Remaining seconds are added to an empty DateTime and shown as hours, minutes and seconds:
	/// 3725 reads 01:02:05. Once the remaining value drops below 1, the panel is hidden and the
	/// repeat is cancelled.
	/// </summary>
	private void StartCooltime()
	{
		int endCooltime = 0;

		if(isDummy)
		{
			endCooltime = ZCV.m.timeController.GetEndTimeValue(dummyCooltime);
		}
		else
		{
			endCooltime = ZCV.m.timeController.GetEndTimeValue(ZCV.m.heroData.GetHeroCooltime(index));
		}
		DateTime temp;
		temp = new DateTime();
		temp = temp.AddSeconds(endCooltime);
		int hour = temp.Hour;
		int minute = temp.Minute;
		int second = temp.Second;
		strCooltime.Length = 0;
		strCooltime.AppendFormat(STR_COOLTIME_FORMAT, hour, minute, second);
		lbl_Cooltime.text = strCooltime.ToString();
		
		if(endCooltime < 1)
		{
			heroCooltime.SetActive(false);
			CancelInvoke("StartCooltime");    
		} 
	}
	
	/// <summary>
	/// count must not exceed sprite_Star.Length.
	/// </summary>
	void TurnOnStar(int count)
	{
		for(int i = 0 ; i<count; i++)
		{
			sprite_Star[i].SetActive(true);
		}
		
	}

	/// <summary>
	/// Calling this with the current value hides the marker: SetSelect(true) twice shows it and
	/// then hides it.
	/// </summary>
	public void SetSelect(bool selected)
	{
		if(isSelected != selected)
		{
			isSelected = selected;
			if(isSelected)
			{
				isSelectedObject.SetActive(true);
			}
			else
			{
				isSelectedObject.SetActive(false);
			}
		}
		else
		{
			isSelectedObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Sets both the button's normal sprite and the sprite itself, so the change shows at once and
	/// stays after the button changes state.
	/// </summary>
	public void SetBGSelect(bool isSelected)
	{
		if(isSelected)
		{
			uiButton.normalSprite = STR_SELECT_SPRITE_BG;
			uiButton.GetComponent<UISprite>().spriteName = STR_SELECT_SPRITE_BG;
		}
		else
		{
			uiButton.normalSprite = STR_NORMAL_SPRITE_BG;
			uiButton.GetComponent<UISprite>().spriteName = STR_NORMAL_SPRITE_BG;
		}
	}
	
	/// <summary>
	/// Destroys the preview objects but leaves their entries in mySquadItemUnit.
	/// </summary>
	public void DestroyUnitObject()
	{
		for(int i=0; i<mySquadItemUnit.Count; i++)
		{
			DestroyImmediate(mySquadItemUnit[i]);
		}
	}
}
