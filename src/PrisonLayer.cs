/*
 * Shows a detail panel for captured prisoners next to a list co-layer. Picking a list item calls
 * UpdateStats, which stores the prisoner, its sell price and its squad info, and puts a scaled
 * copy of its model under a fixed transform. The select toggle and the sell button then act on
 * that stored prisoner through the shared prisoner data controller. They save after each change
 * and tell the list layer to update. A static helper loads a prisoner's model prefab from
 * Resources and sets it up to draw on the GUI layer.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class PrisonLayer : ZLayer {
	private enum eSELECTIMAGE {
		SELECT,
		DESELECT,
		MAX,
	}
	/// <summary>
	/// Index 0 is the sprite for a selected prisoner and index 1 the default one, in the same order
	/// as eSELECTIMAGE.
	/// </summary>
	private string[] STR_SELECT_IMAGE = new string[] { "Prisoner_SelectBtn", "Prisoner_DefaultBtn" };

	/// <summary>
	/// A negative X scale mirrors the model horizontally, and bosses are drawn at a smaller size.
	/// </summary>
	private Vector3 detailScale = new Vector3(-100.0f, 100.0f, 0.0f);
	private Vector3 detailScaleBoss = new Vector3(-80f, 80f, 0.0f);

	public UILabel lblCount;

	public UILabel lblTitle;

	public UILabel lblHP;
	public UILabel lblPower;
	public UILabel lblTech;
	public UILabel lblSpeed;
	public UILabel lblRange;

	public UILabel lblLevel;
	public UISprite classIcon;
	public UISprite passiveIcon;

	public UIButton selectButton;

	public UILabel lbl_Price;
	/// <summary>
	/// Holds the value returned by ZUtil.SetValue, so every read goes through ZUtil.GetValue. It
	/// stays 0 when the price is not in gold.
	/// </summary>
	private int prisonerPrice;

	public Popup_Skill_DESC popup_Skill_Desc;

	public Transform prisonerPositionTransform;
	private GameObject detailPrisoner;


	PrisonerListLayer prisonerListLayer;

	private SquadInfo enemySquadInfo;
	/// <summary>
	/// Data index of the prisoner shown in the panel, which the select toggle acts on.
	/// </summary>
	private int currentIndex;

	private PrisonerInfo selectPrisoner;

	private int beforeIndex;
	
	/// <summary>
	/// Hides the skill popup, then builds the list co-layer and the count label at once.
	/// </summary>
	public override void Initialize() {
		base.Initialize();

		popup_Skill_Desc.gameObject.SetActive(false);

		InitEnemyParserDone();
	}


	/// <summary>
	/// Gathers each distinct squad type of ordinary prisoners and, for each boss squad type, each
	/// distinct star. It hands these, with the selected world, to the enemy parser, which calls
	/// InitEnemyParserDone when it finishes.
	/// </summary>
	private void InitEnemyXmlManager() {
		List<eSQUADTYPE> enemyList = new List<eSQUADTYPE>();
		Dictionary<eSQUADTYPE, List<eHEROSTAR>> bossList = new Dictionary<eSQUADTYPE, List<eHEROSTAR>>();

		for (int i = 0; i < ZCV.m.myPrisonerDataController.GetCount(); i++) {
			PrisonerInfo pInfo = ZCV.m.myPrisonerDataController.GetData(i);
			eSQUAD squad = EnemyInfo.GetSquad(pInfo.enemyType);
			eSQUADTYPE squadType = DataInfo.GetSquadType(squad);

			if (EnemyInfo.IsBoss(pInfo.enemyType)) {
				eHEROSTAR star = EnemyInfo.BOSS_DATA_INFO[(int)pInfo.enemyType].star;

				if (!bossList.ContainsKey(squadType)) {
					List<eHEROSTAR> listStar = new List<eHEROSTAR>();
					bossList.Add(squadType, listStar);
				}
				List<eHEROSTAR> eList = bossList[squadType];
				if (!eList.Contains(star)) {
					eList.Add(star);
				}
			}
			else {
				if (!enemyList.Contains(squadType)) {
					enemyList.Add(squadType);
				}
			}
		}

		MSing.m.enemyXmlManager.InitEnemyParser(
			ZCV.m.gameData.GetSelectWorld(),
			enemyList,
			bossList,
			InitEnemyParserDone
			);
	}
	/// <summary>
	/// Swaps the HUD co-layer for the prisoner list co-layer and shows the prisoner count against
	/// the maximum, for example "3 / 10".
	/// </summary>
	private void InitEnemyParserDone() {
		_layerController.RemoveCoLayer(eLAYER.HUD);

		prisonerListLayer = _layerController.AddCoLayer(eLAYER.PRISONER_LIST) as PrisonerListLayer;

		lblCount.text = ZCV.m.myPrisonerDataController.GetCount().ToString() + " / " + ZCV.m.xmlManager.GetPlayInfoParser().GetMaxPrisonerCount();
	}


	/// <summary>
	/// Called with a data index and the model to copy. It fills in the price, stats, icons and
	/// select sprite, and replaces any earlier model copy.
	/// </summary>
	public void UpdateStats(int selectIndex, GameObject cloneObject) {
		currentIndex = selectIndex;
		PrisonerInfo pInfo = ZCV.m.myPrisonerDataController.GetData(selectIndex);
		selectPrisoner = pInfo;

		eSQUADTYPE squadType = EnemyInfo.GetSquadType(pInfo.enemyType);
		bool isBoss = EnemyInfo.IsBoss(pInfo.enemyType);
		prisonerPrice = 0;

		// The price label is only updated for gold prices. Otherwise prisonerPrice stays 0 and the
		// label keeps its earlier text.
		if (isBoss) {
			if (ZCV.m.xmlManager.GetBossParser_World(squadType, pInfo.squad.star, pInfo.worldType).GetPrice().isGold) {
				prisonerPrice = ZUtil.SetValue(ZCV.m.xmlManager.GetBossParser_World(squadType, pInfo.squad.star, pInfo.worldType).GetPrice().price);
				lbl_Price.text = ZUtil.GetValue(prisonerPrice).ToString();
			}
		}
		else {
			if (ZCV.m.xmlManager.GetEnemyParser(pInfo.worldType, squadType).GetPrice().isGold) {
				prisonerPrice = ZUtil.SetValue(ZCV.m.xmlManager.GetEnemyParser(pInfo.worldType, squadType).GetPrice().price);
				lbl_Price.text = ZUtil.GetValue(prisonerPrice).ToString();
			}
		}

		if (isBoss) {
			enemySquadInfo = ZCV.m.myPrisonerDataController.GetData(selectIndex).squad;
		}
		else {
			enemySquadInfo = ZCV.m.myPrisonerDataController.GetData(selectIndex).squad;
		}

		// The old copy is destroyed at once, so only the new copy sits under
		// prisonerPositionTransform.
		if(detailPrisoner != null)  {
			DestroyImmediate(detailPrisoner);
		}

		if(cloneObject != null)  {
			detailPrisoner = Instantiate(cloneObject , Vector3.zero , Quaternion.identity ) as GameObject;

			Transform myTransform = detailPrisoner.transform;
			
			// The copy is made kinematic so physics does not move it.
			detailPrisoner.rigidbody2D.isKinematic = true;

			SpriteRenderer[] childrenSprite = detailPrisoner.GetComponentsInChildren<SpriteRenderer>(true);
			if(childrenSprite != null) {
				for ( int i = 0 ; i < childrenSprite.Length ; i++ ) {
					childrenSprite[i].gameObject.layer = LayerMask.NameToLayer ( "2DGUI" );
					childrenSprite[i].sortingLayerName = "Default";

					// Boss parts keep their relative draw order, raised by 800, while every part
					// of an ordinary unit draws at order 1.
					if (isBoss) {
						childrenSprite[i].sortingOrder += 800;
					}
					else {
						childrenSprite[i].sortingOrder = 1;
					}
				}
			}

			myTransform.parent = prisonerPositionTransform;
			myTransform.position = prisonerPositionTransform.position;

			if(isBoss) {
				myTransform.localScale = detailScaleBoss;
			}
			else {
				myTransform.localScale = detailScale;
			}
		}
		
		lblTitle.text = Localization.Get(pInfo.enemyType.ToString());
		
		lblHP.text = ((int)enemySquadInfo.hp).ToString();
		lblPower.text = ((int)enemySquadInfo.damage).ToString();
		lblTech.text = ((int)enemySquadInfo.tech).ToString();
		lblSpeed.text = ((int)enemySquadInfo.speed).ToString();
		// Range is shown multiplied by ten and truncated, so 1.55 becomes 15.
		lblRange.text = ((int)(enemySquadInfo.range * 10)).ToString();
		
		string passiveSkill = DataInfo.GetPassiveSkillStr(pInfo.squad.passive);
		passiveIcon.spriteName = ActiveSkill_Button_Controller.STR_PASSIVE_ICON[(int)pInfo.squad.passive];
		classIcon.spriteName = ActiveSkill_Button_Controller.STR_CLASSICON[(int)squadType];
		lblLevel.text = pInfo.squad.level.ToString();

		// The button sprite shows whether this prisoner is stored as selected.
		if ( ZCV.m.myPrisonerDataController.GetSelect(selectIndex) ) {
			selectButton.normalSprite = STR_SELECT_IMAGE [0];
		}
		else {
			selectButton.normalSprite = STR_SELECT_IMAGE [1];
		}
	}

	/// <summary>
	/// Flips the stored selection of the shown prisoner. Turning it on first clears every prisoner,
	/// so selecting one deselects the rest; turning it off touches only this prisoner. It then
	/// saves and updates the list marks and the button sprite.
	/// </summary>
	public void OnToggleChanged() {
		if ( currentIndex < ZCV.m.myPrisonerDataController.Count ) {
			bool select = ZCV.m.myPrisonerDataController.GetSelect(currentIndex);
			if(!select) {
				for(int i=0; i<ZCV.m.myPrisonerDataController.GetCount(); i++) {
					ZCV.m.myPrisonerDataController.SetSelect(i, false);
				}
			}
			
			ZCV.m.myPrisonerDataController.SetSelect(currentIndex, !select);
			ZCV.m.myPrisonerDataController.SaveData();

			prisonerListLayer.SetMindControlChange(currentIndex, !select);

			if(!select) {
				selectButton.normalSprite = STR_SELECT_IMAGE [0];
			}
			else {
				selectButton.normalSprite = STR_SELECT_IMAGE [1];
			}
		}
	}


	/// <summary>
	/// Confirm callback of the sell popup, which runs only when close is positive. It adds the
	/// price as gold, saves, removes the stored prisoner, saves again and reloads the list, whose
	/// reload removes the loading screen added here.
	/// </summary>
	private void SellProcess(GameObject go, int close) {
		if(close > 0) {
			MSing.m.popupManager.AddLoading();
			ZCV.m.gameData.AddGold(ZUtil.GetValue(prisonerPrice));
			ZCV.m.gameData.SaveData();
			_layerController.goldRubyRunLayer.UpdateValue();

			ZCV.m.myPrisonerDataController.RemovePrisoner(selectPrisoner);
			ZCV.m.myPrisonerDataController.SaveData();
			
			prisonerListLayer.Reload();
			lblCount.text = ZCV.m.myPrisonerDataController.Count.ToString();
		}
	}

	/// <summary>
	/// Every click first hides the skill popup and shows the model again; the skill buttons hide
	/// the model while their text is up.
	/// </summary>
	public override void OnButtonClick(GameObject senderObject) {
		UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BUTTON_CLICK);

		popup_Skill_Desc.gameObject.SetActive(false);
		if(detailPrisoner != null)  {
			detailPrisoner.gameObject.SetActive(true);
		}

		if(senderObject.name == "Button_back") {
			// The list co-layer is removed before the base back handling runs.
			_layerController.RemoveCoLayer(eLAYER.PRISONER_LIST);

			OnButtonClick_back();
		}
		else if (senderObject.name == "Button_PassiveSkillInfo" ) {
		}
		else if (senderObject.name == "Button_Select") {
			OnToggleChanged();
		}
		else if (senderObject.name == "Button_Sell") {
			// The sell message gets the price, the gold item and the prisoner name as format
			// arguments 0 to 2.
			if ( ZCV.m.myPrisonerDataController.GetCount() > 0 ) {
				string msg = string.Format(Localization.Get("SELL_PRISONER"), ZUtil.GetValue(prisonerPrice), eITEM.GOLD, lblTitle.text );
				MSing.m.popupManager.AddPopupOK(msg, SellProcess);
			}
		}
		else if( senderObject.name == "Button_skillInfo_passive" ) {
			if(enemySquadInfo == null) {
				return;
			}

			if(popup_Skill_Desc.gameObject.activeSelf) {
				popup_Skill_Desc.gameObject.SetActive(false);
			}
			else {
				detailPrisoner.gameObject.SetActive(false);

				StringBuilder sBuilder = new StringBuilder();
				// NGUI colour tags make the skill name red, and "[-]" ends the colour before the
				// description.
				sBuilder.Length = 0; sBuilder.Append("[FF0000]");
				sBuilder.Append(Localization.Get(DataInfo.GetPassiveSkillStr(enemySquadInfo.passive)));
				sBuilder.Append("[-]\n");
				
				sBuilder.Append(DataInfo.GetPassiveSkillDescStr(enemySquadInfo.passive, enemySquadInfo.passiveLevel));

				popup_Skill_Desc.SetDescLabel(sBuilder.ToString());
			}
		}
		else if( senderObject.name == "Button_skillInfo_active" ) {
			if(enemySquadInfo == null) {
				return;
			}

			if(popup_Skill_Desc.gameObject.activeSelf) {
				popup_Skill_Desc.gameObject.SetActive(false);
			}
			else {
				detailPrisoner.gameObject.SetActive(false);

				// Only the first active skill in the list is described.
				string active = DataInfo.GetActiveSkillStr((eACTIVESKILL)enemySquadInfo.activeList[0].skillIndex);
				StringBuilder sBuilder = new StringBuilder();
				sBuilder.Length = 0; sBuilder.Append("[FF0000]");
				sBuilder.Append(Localization.Get(active));
				sBuilder.Append("[-]\n");
				sBuilder.Append(Localization.Get(ZUtil.GetDescKey(active)));

				popup_Skill_Desc.SetDescLabel(sBuilder.ToString());
			}
		}
	}


	/// <summary>
	/// Builds a display model from the path GS.STR_PREFAB_UNIT_BASE plus "Boss" or "Enemy" plus the
	/// enemy type name. It returns null for null input.
	/// </summary>
	public static GameObject MakeInstanceObject(PrisonerInfo infoData) {
		if(infoData == null) {
			return null;
		}

		bool isBoss = EnemyInfo.IsBoss(infoData.enemyType);

		StringBuilder fileNameBuilder = new StringBuilder();
		StringBuilder strBuilder = new StringBuilder();

		fileNameBuilder.Length = 0;
		if(isBoss) {
			fileNameBuilder.Append("Boss");
		}
		else {
			fileNameBuilder.Append("Enemy");
		}
		fileNameBuilder.Append(infoData.enemyType.ToString());

		strBuilder.Length = 0;
		strBuilder.Append(GS.STR_PREFAB_UNIT_BASE);
		strBuilder.Append(fileNameBuilder);

		GameObject resourceObject = ( GameObject )Resources.Load(strBuilder.ToString() , typeof(GameObject));
		eSQUADTYPE squadType = EnemyInfo.GetSquadType(infoData.enemyType);
		
		GameObject createPrefab_Squad = Instantiate(resourceObject , Vector3.zero , Quaternion.identity) as GameObject;
		createPrefab_Squad.rigidbody2D.isKinematic = true;

		// Without includeInactive, only active child sprites are changed here.
		SpriteRenderer[] childrenSprite = createPrefab_Squad.GetComponentsInChildren<SpriteRenderer>();
		if(childrenSprite != null) {
			for ( int i = 0 ; i < childrenSprite.Length ; i++ ) {
				childrenSprite[i].sortingLayerName = "Default";	
				childrenSprite[i].gameObject.layer = LayerMask.NameToLayer ( "2DGUI" );
				
				if ( !isBoss ) {
					childrenSprite[i].sortingOrder = 1;
				}
				else {
					// Boss parts are ordered by depth: z 0.3 gives 150 − 30 = 120, so parts with a
					// smaller z draw in front.
					childrenSprite[i].sortingOrder = 150 - (int)(childrenSprite[i].transform.position.z * 100);
				}
			}

			// For Arachanai, every sprite under head_0 except head_0 itself is set one order below
			// it, so those sprites draw just behind the head.
			if(isBoss 
				&& infoData.enemyType == eENEMY.Arachanai ) {
				for ( int i = 0 ; i < childrenSprite.Length ; i++ ) {
					if ( childrenSprite[i].name == "head_0" ) {
						SpriteRenderer[] legs = childrenSprite[i].gameObject.GetComponentsInChildren<SpriteRenderer> ();
						for(int j=0; j<legs.Length; j++) {
							if(childrenSprite[i] != legs[j]) {
								legs[j].sortingOrder = childrenSprite[i].sortingOrder -1;
							}
						}
					}
				}
			}
		}

		return createPrefab_Squad;
	}
}
