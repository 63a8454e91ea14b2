/*
 * Shows one prisoner as a menu card. SetData writes the prisoner's localized enemy name and squad
 * stats into the labels, then MakeUnit builds its model. MakeUnit destroys the models it made
 * before, loads the Boss or Enemy prefab for the enemy type, and creates count copies on the card.
 * It returns the first copy and keeps it as cloneObject. SetSelect only swaps the button's normal
 * sprite and the selection flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



using System.Text;

//////////////////////////////////////////////////////////////////
// class MyTowerPrisonItem : ZItem
//////////////////////////////////////////////////////////////////
public class MyTowerPrisonItem : ZItem
{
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
	
	
	public	UIButton uiButton;
	public UISprite spriteBG;
	public Transform	unitCardPosition;
	public List <GameObject>	unitList;
	public	GameObject		cloneObject;
	public UISprite	classIcon;
	public UILabel lbl_TITLE;
	public UILabel lbl_HP;
	public UILabel lbl_ATTACK;
	public UILabel lbl_TECH;
	public UILabel lbl_SPEED;
	public UILabel lbl_RANGE;
	public UILabel lbl_LEVEL;
	public UILabel lbl_AP;

	bool	isSelected = false;
	
	private GameObject			parent_go;
	private Animator[]			tempAnimator;
	
	private Vector3		menuScale = new Vector3(-100f, 100f, 0f);
	/// <summary>
	/// Boss models use half the scale of ordinary enemies.
	/// </summary>
	private Vector3		menuScaleBoss = new Vector3(-50f, 50f, 0f);
	
	private readonly float unitGap = 0.3f;
	
	public void SetData(int newIndex, PrisonerInfo infoData)
	{
		index = newIndex;
		
		lbl_TITLE.text = Localization.Get(infoData.enemyType.ToString()) ;
		lbl_HP.text = infoData.squad.hp.ToString();
		lbl_ATTACK.text = infoData.squad.damage.ToString();
		lbl_TECH.text = infoData.squad.tech.ToString();
		lbl_SPEED.text = infoData.squad.speed.ToString();
		lbl_RANGE.text = infoData.squad.range.ToString();
		lbl_LEVEL.text = infoData.squad.level.ToString();
		lbl_AP.text = infoData.squad.ap.ToString();
		
		MakeUnit(infoData, 1);
	}
	
	public GameObject MakeUnit(PrisonerInfo infoData, int count)
	{
		// Null data returns null and leaves the existing models untouched.
		if(infoData == null)
		{
			return null;
		}
		
		// Models from an earlier call are destroyed and the list emptied before new ones are made.
		for(int i = 0 ; i < unitList.Count; i++)
		{
			UnityEngine.Object.DestroyImmediate(unitList[i].gameObject);
		}
		unitList.Clear();

		bool isBoss = EnemyInfo.IsBoss(infoData.enemyType);
		
		StringBuilder temp = new StringBuilder();
		StringBuilder prefabPath = new StringBuilder();
		temp.Length = 0;
		if(isBoss)
		{
			temp.Append("Boss");
		}
		else
		{
			temp.Append("Enemy");
		}
		temp.Append(infoData.enemyType.ToString());
		prefabPath.Length = 0;
		prefabPath.Append(GS.STR_PREFAB_UNIT_BASE);
		prefabPath.Append(temp);

		GameObject enemyPrefab;
		enemyPrefab = (GameObject)Resources.Load(prefabPath.ToString(), typeof(GameObject));

		eSQUADTYPE temptypeenum;
		// The squad type is found from the enemy type and only used for the class icon.
		temptypeenum = EnemyInfo.GetSquadType(infoData.enemyType);

		// count must be at least 1, because the first model is returned.
		for(int i = 0; i < count; i++)
		{
			GameObject enemyObject = (GameObject)Instantiate(enemyPrefab, new Vector3(0, 0, 0), Quaternion.identity);
			enemyObject.rigidbody2D.isKinematic = true;
			enemyObject.transform.parent = this.transform;
				
			if(isBoss)
			{
				enemyObject.transform.localScale = menuScaleBoss;
			}
			else
			{
				enemyObject.transform.localScale = menuScale;
			}
			enemyObject.transform.position = unitCardPosition.position;

			SpriteRenderer[] unitRenderers;
			unitRenderers = enemyObject.GetComponentsInChildren<SpriteRenderer>();


			if(unitRenderers != null)
			{
				for(int j = 0; j < unitRenderers.Length; j++)
				{
					unitRenderers[j].gameObject.layer = LayerMask.NameToLayer("2DGUI");
					unitRenderers[j].sortingLayerName = "Default";

					if(isBoss)
					{
						// Boss sprites are ordered by local depth: local z -0.05 gives 5 + 1 = 6.
						// Other enemies draw every sprite at order 1.
						unitRenderers[j].sortingOrder = (int)(unitRenderers[j].transform.localPosition.z * -100) + 1;
					}
					else
					{
						unitRenderers[j].sortingOrder = 1;
					}
				}
			}

			unitList.Add(enemyObject);
		}
		
		classIcon.spriteName = InbattleClassIcon.GetClassIconSmall(temptypeenum);
		cloneObject = unitList[0];
		return unitList[0];
	}

	public bool GetIsSelected()
	{
		return isSelected;
	}
	
	public override void Initialize ()
	{
		base.Initialize();
	}
	
	/// <summary>
	/// Unlike the squad card, only normalSprite changes here, not the sprite shown at once.
	/// </summary>
	public void SetSelect(bool selected)
	{
		isSelected = selected;
		
		if(isSelected)
		{
			uiButton.normalSprite = "Formation_UnitBase_Check";
		}
		else
		{
			uiButton.normalSprite = "Formation_UnitBase_Uncheck";
		}
	}
	
	/// <summary>
	/// Pauses each animator in turn for a random 0 to unitGap seconds before resuming it, which
	/// staggers the animations.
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
	/// Destroys each model listed in unitList.
	/// </summary>
	public void DestroyUnitObject()
	{
		for(int i = 0 ; i < unitList.Count; i++)
		{
			UnityEngine.Object.DestroyImmediate(unitList[i]);
		}
	}
}
