/*
 * Builds and runs the list of prisoner bosses in the tower hero menu. Initialize registers the
 * controller on MSing.m, finds the grid, starts the ReloadFinal coroutine and hides the scroll
 * views. ReloadFinal clears old cards and hero models, then adds one MyTowerHeroItem per
 * prisonerBoss entry, one per frame. Each card gets its stats, a model from MakeUnit_EX and its
 * selection state, and isReady becomes true only after the last card. Clicking a card selects that
 * boss alone in the prisoner data. The item's SetSelect then places or removes an enlarged copy of
 * its model at heroPosition, and itemList index i always matches prisonerBoss index i.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


using System.Text;

//////////////////////////////////////////////////////////////////
// class MyTowerHeroController : MonoBehaviour
//////////////////////////////////////////////////////////////////
public class MyTowerHeroController : MonoBehaviour
{
	/// <summary>
	/// Resources path of the card prefab that is added to the grid for each boss.
	/// </summary>
	private static   readonly string			STR_PREFAB_SQUAD = "prefab_menu/MyTowerHeroItem";

	/// <summary>
	/// False from Initialize until ReloadFinal has built every card and repositioned the grid.
	/// </summary>
	public bool				isReady = false;
	public UILabel 	lblSelectText;
	
	public Material unitMaterial;
	public Transform heroPosition;

	public GameObject[] scrollView;
	
	private UIGrid myGrid;
	
	public UIScrollView         myScrollView;
	public List<MyTowerHeroItem> itemList = new List<MyTowerHeroItem>();
	
 	/// <summary>
 	/// A mirrored scale that is applied to each card's model in MakeUnit_EX.
 	/// </summary>
 	private Vector3		tempScale = new Vector3(-70f, 70f, 0);
 	
	//////////////////////////////////////////////////////////////////
	// Initialize()
	//////////////////////////////////////////////////////////////////
	public void Initialize()
	{
		isReady = false;
		gameObject.SetActive(true);
		
		MSing.m.myTowerHeroController = this;
		
		if(myGrid == null)
		{
			myGrid = GetComponentInChildren<UIGrid>();
		}
		
		// Reload only starts the coroutine, so the scroll views are hidden before any card exists.
		Reload();

		OnScrollView(false);
	}

	public void OnScrollView(bool onScroll)
	{
		if (onScroll)
		{
			for (int i = 0; i <scrollView.Length; ++i)
			{
				scrollView[i].SetActive(true);
			}
		}
		else
		{
			for (int i = 0; i <scrollView.Length; ++i)
			{
				scrollView[i].SetActive(false);
			}
		}
	}
	
	void RemoveAllUnitList()
	{
	}
	
	/// <summary>
	/// Copies each boss's selection flag onto its card. itemList must hold a card for every
	/// prisonerBoss index.
	/// </summary>
	public void ReloadBattleSet()
	{
		RemoveAllUnitList();

		for (int i = 0; i < ZCV.m.myPrisonerDataController.prisonerBoss.Count; i++)
		{
			if(ZCV.m.myPrisonerDataController.GetSelectBoss(i) == true)
			{
				itemList[i].SetSelect(true);
			}
			else
			{
				itemList[i].SetSelect(false);
			}
		}
	}
	
	private void RemoveAll()
	{
		// Counts down because each destroy removes a child. DestroyImmediate keeps old children
		// from still being listed when new ones are added.
		for(int i = myGrid.GetChildList().Count - 1; i >= 0; i--)
		{
			UnityEngine.Object.DestroyImmediate(myGrid.GetChild(i).gameObject);
		}
		
		itemList.Clear();

		// Clears the enlarged hero copies that selected items parented under heroPosition.
		for(int i = heroPosition.childCount - 1; i >= 0; i--)
		{
			UnityEngine.Object.DestroyImmediate(heroPosition.GetChild(i).gameObject);
		}
	}
	
	IEnumerator ReloadFinal()
	{
		RemoveAll();
		
		GameObject prefab = (GameObject)Resources.Load(STR_PREFAB_SQUAD, typeof(GameObject));
		
		for(int i = 0; i < ZCV.m.myPrisonerDataController.prisonerBoss.Count; ++i)
		{
			MyTowerHeroItem oneHeroListItem = NGUITools.AddChild(myGrid.gameObject, prefab).GetComponent<MyTowerHeroItem>();
			oneHeroListItem.gameObject.SetActive(true);
			
			// Set
			oneHeroListItem.SetData(i, ZCV.m.myPrisonerDataController.prisonerBoss[i].squad);
			// Must come before SetSelect, which clones myHeroItemUnit and parents the clone to
			// heroSquadPosition, both set by MakeUnit_EX.
			MakeUnit_EX(ZCV.m.myPrisonerDataController.prisonerBoss[i].enemyType, oneHeroListItem);

			oneHeroListItem.SetSelect(ZCV.m.myPrisonerDataController.GetSelectBoss(i));

			itemList.Add(oneHeroListItem);

			// Includes inactive buttons. OnButtonClick_Item only acts when the clicked object
			// itself carries MyTowerHeroItem.
			UIButton []btnList = oneHeroListItem.GetComponentsInChildren<UIButton>(true);
			if(btnList != null)
			{
				for(int j = 0; j < btnList.Length; j++)
				{
					UIEventListener.Get(btnList[j].gameObject).onClick = OnButtonClick_Item;	
				}
			}
			
			// Yields after each card, so N bosses take N frames to list.
			yield return new WaitForEndOfFrame();
		}
		// The grid is laid out once, after all cards exist, and then the scroll view is reset to
		// its start.
		myGrid.Reposition();
		
		myScrollView.ResetPosition();
		isReady = true;
	}
	
	void Reload()
	{
		StartCoroutine(ReloadFinal());
	}

	void OnButtonClick_Item(GameObject senderObject)
	{
		UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BUTTON_CLICK);
		
		MyTowerHeroItem listItemTmp = senderObject.GetComponent<MyTowerHeroItem>();
		if(listItemTmp == null)
			return;
		Debug.Log(gameObject.name + " OnButtonClick_Item: " + senderObject.name + ": "+ listItemTmp.index );

		// Only an unselected boss changes the selection, making it the single selected one.
		// Clicking the selected boss changes nothing before the resync.
		if(ZCV.m.myPrisonerDataController.GetSelectBoss(listItemTmp.index) == false)
		{
			for (int i = 0; i < ZCV.m.myPrisonerDataController.prisonerBoss.Count; ++i)
			{
				if(i == listItemTmp.index)
				{
					itemList[i].SetSelect(true);
					ZCV.m.myPrisonerDataController.SetBossSelect(i, true);
				}
				else
				{
					itemList[i].SetSelect(false);
					ZCV.m.myPrisonerDataController.SetBossSelect(i, false);
				}
			}
		}
		
		ReloadBattleSet();
	}

	/// <summary>
	/// Loads the prefab named "Boss" or "Enemy" plus the enemy type's name, and places it on the
	/// card as that item's model.
	/// </summary>
	private void MakeUnit_EX(eENEMY whatEnemy, MyTowerHeroItem towerHeroItem)
	{
		StringBuilder temp = new StringBuilder();
		StringBuilder prefabPath = new StringBuilder();
		temp.Length = 0;
		if (EnemyInfo.IsBoss(whatEnemy))
		{
			temp.Append("Boss");
		}
		else
		{
			temp.Append("Enemy");
		}
		temp.Append(whatEnemy);
		prefabPath.Length = 0;
		prefabPath.Append(GS.STR_PREFAB_UNIT_BASE);
		prefabPath.Append(temp);

		SpriteRenderer[] unitRenderers;
		GameObject enemyPrefab = (GameObject)Resources.Load(prefabPath.ToString(), typeof(GameObject));
		GameObject enemyObject = (GameObject)Instantiate (enemyPrefab, new Vector3(0, 0, 0), Quaternion.identity);
		enemyObject.rigidbody2D.isKinematic = true;
		unitRenderers = enemyObject.GetComponentsInChildren<SpriteRenderer>(true);
		for(int i = 0 ; i < unitRenderers.Length; i++)
		{
			unitRenderers[i].gameObject.layer = LayerMask.NameToLayer("2DGUI");
			unitRenderers[i].sortingLayerName = "Default";
			// Deeper sprites draw lower: world z 0.2 gives 150 - 20 = 130. The cast drops any
			// fraction.
			unitRenderers[i].sortingOrder = 150 - (int)(unitRenderers[i].transform.position.z *100) ;
		}

		// For Arachanai, every sprite under "head_0" is drawn one order below the head sprite.
		if(whatEnemy == eENEMY.Arachanai)
		{
			for(int i = 0 ; i < unitRenderers.Length; i++)
			{
				if(unitRenderers[i].name == "head_0")
				{
					SpriteRenderer[] headChildRenderers = unitRenderers[i].gameObject.GetComponentsInChildren<SpriteRenderer>();
					for(int j = 0; j < headChildRenderers.Length; j++)
					{
						if(unitRenderers[i] != headChildRenderers[j])
						{
							headChildRenderers[j].sortingOrder = unitRenderers[i].sortingOrder - 1;
						}
					}
				}
			}
		}

		
		enemyObject.transform.parent = towerHeroItem.transform;
		enemyObject.transform.localScale = tempScale;
		enemyObject.transform.position = towerHeroItem.unitCardPosition.position;
				
		// SetSelect later uses these two to make and place the enlarged copy.
		towerHeroItem.heroSquadPosition = heroPosition;
		towerHeroItem.myHeroItemUnit = enemyObject;
	}
}
//////////////////////////////////////////////////////////////////
// class MyTowerHeroItem : ZItem
//////////////////////////////////////////////////////////////////

public class MyTowerHeroItem : ZItem
{
	/// <summary>
	/// Names the positions in infoLabel that SetInfo writes.
	/// </summary>
	public enum eINFOLABEL
	{
		HP = 0,
		ATTACK = 1,
		TECH = 2,
		SPEED = 3,
		RANGE = 4,
		SQUADNAME = 5,
		LEVEL = 6,
		MAX
	}
	
	
	public	UIButton uiButton;
	public UIProgressBar expBar;
	public Transform	unitCardPosition;
	public GameObject myHeroItemUnit;
	public GameObject myHeroClone;
	public UISprite	classIcon;
	public Transform	heroSquadPosition;
	public UILabel[] 	infoLabel;

	public GameObject[]	spriteStar;

	bool	isSelected = false;
	
	/// <summary>
	/// Only turns stars on, from the first up to count. Stars that were already on stay on.
	/// </summary>
	public void TurnOnStar(int count)
	{
		for(int i = 0; i < count; ++i)
		{
			spriteStar[i].SetActive(true);
		}
	}
	
	public void SetData(int newIndex, SquadInfo squadInfo)
	{
		index = newIndex;
		
		SetInfo(squadInfo);
	}
	
	void SetInfo(SquadInfo squadInfo)
	{
		infoLabel[0].text = squadInfo.hp.ToString();
		infoLabel[1].text = squadInfo.damage.ToString();
		// This format adds thousands separators and at most one decimal: a range of 1.25 becomes
		// 12.5, shown "12.5".
		infoLabel[4].text = string.Format("{0:#,##0.#}", (squadInfo.range * 10));
		infoLabel[3].text = string.Format("{0:#,##0.#}", squadInfo.speed) ;
		infoLabel[2].text = string.Format("{0:#,##0.#}", squadInfo.tech);
		infoLabel[5].text = squadInfo.squadType.ToString();
		infoLabel[6].text = squadInfo.level.ToString();
		
		classIcon.spriteName = InbattleClassIcon.GetClassIconSmall(squadInfo.squadType);
		
		// Shows one more star than the star value: a star value of 0 lights one star.
		TurnOnStar((int)squadInfo.star + 1);
	}
	
	public void SetSelect(bool selected)
	{
		if(selected)
		{
			isSelected = true;
			uiButton.normalSprite = "Formation_HeroBase_Check";
			uiButton.GetComponent<UISprite>().spriteName = "Formation_HeroBase_Check";
			// Made only once while selected. It is a copy of the card model, 1.3 times its scale,
			// at the hero position.
			if(myHeroClone == null)
			{
				myHeroClone = Instantiate(myHeroItemUnit) as GameObject;
				myHeroClone.transform.parent = heroSquadPosition;
				myHeroClone.transform.position = heroSquadPosition.position;
				myHeroClone.transform.localScale = myHeroItemUnit.transform.localScale * 1.3f;
			}
		}
		else
		{
			isSelected = false;
			// Puts the card back at y 0 and removes the enlarged copy.
			transform.localPosition = new Vector3(transform.localPosition.x, 0);
			uiButton.normalSprite = "Formation_HeroBase_Uncheck";
			uiButton.GetComponent<UISprite>().spriteName = "Formation_HeroBase_Uncheck";
			if(myHeroClone != null)
			{
				GameObject.DestroyImmediate(myHeroClone);
			}
		}
	}
}
