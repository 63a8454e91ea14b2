/*
 * Builds and saves the hero-zone offer of three hire slots. RefreshHero destroys any spawned
 * heroes and calls MakeUnit. MakeUnit either rolls new class, star and prefab picks or restores
 * the saved ones from PlayerPrefs, spawns each hero under its slot transform and writes the picks
 * back. Popup_InfoSet records which slot the player opened, and IsHireable, BuyFinished and
 * StartBuyFinished all act on that recorded slot, so it must run first. A slot whose saved class
 * and star are -1 has been hired and stays empty until the next new roll.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;
using System.Collections.Generic;

public class HerozoneController : MonoBehaviour {
	
	/// <summary>
	/// Sizes every per-slot array; the heroPosition, classIcon and starIcon inspector arrays need
	/// at least this many entries.
	/// </summary>
	private readonly int MAKE_COUNT = 3;
	/// <summary>
	/// Only slots with an index below this value get their star from the weighted table; with 1,
	/// that is just slot 0.
	/// </summary>
	private readonly int MAX_RANDOM_HERO_VALUE = 1;
	
	public Popup_Hero_Skill_Info heroSkillInfo;

	public GameObject heroHireFinished;
	
	public Transform[] heroPosition;
	public SquadInfo[] squadInformation;
	public GameObject[] heroObject;
	public UISprite[] classIcon;
	public UISprite[] starIcon;
	
	private SquadInfo clickedSquadInfo;
	/// <summary>
	/// Slot last opened through Popup_InfoSet; the hire check and the buy flow read it.
	/// </summary>
	private int heroPositonIndex;
	
	/// <summary>
	/// Indexed by (int)eSQUADTYPE, so the six names line up with the 0–5 classes MakeUnit rolls;
	/// STR_STARICON is indexed the same way by (int)eHEROSTAR.
	/// </summary>
	public static string[] STR_CLASSICON_BIG = new string[]{"BigIcon_Warrior", "BigIcon_Guard", "BigIcon_Rogue", "BigIcon_Hunter", "BigIcon_Mage", "BigIcon_Cleric"};
	public static string[] STR_STARICON = new string[]{"Star1", "Star2","Star3","Star4","Star5"};

	private readonly string STR_SAVE_SQUADTYPE = "save_squadType";
	private readonly string STR_SAVE_STAR = "save_Star";
	private readonly string STR_SAVE_HERO_INDEX = "save_HeroIndex";
	
	/// <summary>
	/// Parallel per-slot arrays saved under the keys above; -1 in both type and star marks an empty
	/// slot.
	/// </summary>
	private int[] save_SquadType;
	private int[] save_Star;
	private int[] save_Index;
	
	public bool isReady = false;

	public void Popup_InfoSet(HeroZoneLayer.eHEROZONE_POSITION heroPosition) {
		// An empty slot (hired, or skipped on restore) has no object, so no popup opens and the
		// recorded slot stays unchanged.
		if (heroObject[(int)heroPosition] == null)
			return;

		heroSkillInfo.Popup_SkillSet_HeroZone(	squadInformation[(int)heroPosition],
												heroObject[(int)heroPosition]);
		
		clickedSquadInfo = squadInformation[(int)heroPosition];
		heroPositonIndex = (int)heroPosition;
	}
	
	public void MakeUnit(bool overStar = false, bool newRefresh = true) {
		StringBuilder myNameBuild = new StringBuilder();
		
		squadInformation = new SquadInfo[MAKE_COUNT];
		heroObject = new GameObject[MAKE_COUNT];
		
		save_SquadType = new int[MAKE_COUNT];
		save_Star = new int[MAKE_COUNT];
		save_Index = new int[MAKE_COUNT];

		// On restore, a missing key falls back to MAKE_COUNT default values: -1 for type and star,
		// and ZCV.MAIN_INDEX for the prefab index.
		if (!newRefresh) {
			save_SquadType = PlayerPrefsX.GetIntArray(STR_SAVE_SQUADTYPE, -1, MAKE_COUNT);
			save_Star = PlayerPrefsX.GetIntArray(STR_SAVE_STAR, -1, MAKE_COUNT);
			save_Index = PlayerPrefsX.GetIntArray(STR_SAVE_HERO_INDEX, ZCV.MAIN_INDEX, MAKE_COUNT);
		}
		
		for(int i=0; i< MAKE_COUNT; ++i) {
			// Int Random.Range excludes its upper bound, so classes are 0–5 and stars 0 or 1.
			// These default picks may then be replaced by the weighted roll or by the saved
			// values.
			eSQUADTYPE tempType = (eSQUADTYPE)UnityEngine.Random.Range(0,6);
			eHEROSTAR tempStar = (eHEROSTAR)UnityEngine.Random.Range(0,2);
			int randomIndex = UnityEngine.Random.Range(0, PrefabInfo.GetHeroPrefabCount(tempType, tempStar));

			if (newRefresh) {
				if (i < MAX_RANDOM_HERO_VALUE) {
					int[] numItems = new int[5];
					for (int j = 0; j < 5; ++j) {
						numItems[j] = j;
					}

					// Weights line up with numItems 0–4, and overStar switches to the paid table.
					// The prefab index is re-rolled after the pick because the prefab count
					// depends on the star.
					int[] prob = ZCV.m.xmlManager.GetPlayInfo().herozone_Normal.ToArray();

					if (overStar) {
						prob = ZCV.m.xmlManager.GetPlayInfo().herozone_Paid.ToArray();
					}

					int retValue = ExtRandom<int>.WeightedChoice(numItems, prob);

					tempStar = (eHEROSTAR)retValue;
					randomIndex = UnityEngine.Random.Range(0, PrefabInfo.GetHeroPrefabCount(tempType, tempStar));

					Debug.Log("retValue Star : "+tempStar);
				}
			} else {
				// Slot hired earlier: hide its icons and skip spawning. heroObject[i] stays null,
				// and the loaded -1 values are saved back unchanged.
				if (save_SquadType[i] == -1 && save_Star[i] == -1) {
					classIcon[i].gameObject.SetActive(false);
					starIcon[i].gameObject.SetActive(false);
					continue;
				} else {
					//restore
					tempType = (eSQUADTYPE)save_SquadType[i];
					tempStar = (eHEROSTAR)save_Star[i];
					randomIndex = save_Index[i];
				}
			}
			
			// Recorded so the same picks come back when MakeUnit runs with newRefresh false.
			save_SquadType[i] = (int)tempType;
			save_Star[i] = (int)tempStar;
			save_Index[i] = randomIndex;
			
			classIcon[i].gameObject.SetActive(true);
			classIcon[i].spriteName = STR_CLASSICON_BIG[(int)tempType];
			starIcon[i].gameObject.SetActive(true);
			starIcon[i].spriteName = STR_STARICON[(int)tempStar];
			
			eHEROPREFAB prefabName = PrefabInfo.GetHeroprefabEnum(tempType, tempStar, randomIndex);
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Length = 0;
			stringBuilder.AppendFormat(PrefabInfo.GetHeroPrefabname(prefabName));
			
			myNameBuild.Length = 0;
			// The resource path is the unit base prefix followed by the prefab's name.
			myNameBuild.Append(GS.STR_PREFAB_UNIT_BASE);
			myNameBuild.Append(stringBuilder);
			
			SquadInfo tempInfo = new SquadInfo();
			tempInfo = ZCV.m.xmlManager.GetHeroParser(tempType, tempStar).GetBuySquadInfo();
			tempInfo.prefabIndex = (int)prefabName;
			
			squadInformation[i] = tempInfo;
			
			GameObject mobObject;
			
			//load squad unit
			GameObject oneSquadUnit = (GameObject)Resources.Load(myNameBuild.ToString(), typeof(GameObject));
			mobObject = (GameObject) Instantiate(oneSquadUnit, Vector3.zero, Quaternion.identity);
			
			// A kinematic body keeps physics from moving the display model.
			mobObject.rigidbody2D.isKinematic = true;
			
			SpriteRenderer[] arr = mobObject.GetComponentsInChildren<SpriteRenderer>(true);
			for ( int j = 0 ; j < arr.Length ; j ++ ) {
				arr[j].gameObject.layer = LayerMask.NameToLayer("2DGUI"); 
				
				if ( arr[j].GetComponent<SpriteRenderer>() != null ) {
					SpriteRenderer spriteRenderer = arr[j];
					spriteRenderer.sortingLayerName = "Default";
					// Deeper z draws earlier: z = -0.5 gives order 6, and z = 0 gives 1.
					spriteRenderer.sortingOrder = (int) (arr[j].transform.position.z * -10f) + 1;
				}
			}
			
			mobObject.transform.parent = heroPosition[i].transform;

			// Scale is this controller's own local scale times 80; the model is then placed at the
			// slot's world position.
			mobObject.transform.localScale = transform.localScale*80f;
			mobObject.transform.position = heroPosition[i].position;

			heroObject[i] = mobObject;
		}

		// Saves all three slots, including empty ones left untouched by the loop.
		PlayerPrefsX.SetIntArray(STR_SAVE_SQUADTYPE, save_SquadType);
		PlayerPrefsX.SetIntArray(STR_SAVE_STAR, save_Star);
		PlayerPrefsX.SetIntArray(STR_SAVE_HERO_INDEX, save_Index);
		PlayerPrefs.Save();

		// Set only after every slot is processed; RefreshHero clears it first.
		isReady = true;
	}
	
	public bool IsHireable() {
		// Needs MakeUnit to have filled save_SquadType; returns false for a slot already hired.
		return save_SquadType[heroPositonIndex] != -1;
	}

	/// <summary>
	/// Credits the hero recorded by Popup_InfoSet and blanks that slot in the saved arrays, so a
	/// restore leaves it empty. It then reloads the hero list, counts the hire quest and starts the
	/// finish sequence.
	/// </summary>
	public void BuyFinished() {
		//add to heroData
		ZCV.m.heroData.AddHero(clickedSquadInfo, true);
		ZCV.m.heroData.SaveData();
		
		//set blank icon
		save_SquadType[heroPositonIndex] = -1;
		save_Star[heroPositonIndex] = -1;
		save_Index[heroPositonIndex] = ZCV.MAIN_INDEX;
		
		//save
		PlayerPrefsX.SetIntArray(STR_SAVE_SQUADTYPE, save_SquadType);
		PlayerPrefsX.SetIntArray(STR_SAVE_STAR, save_Star);
		PlayerPrefsX.SetIntArray(STR_SAVE_HERO_INDEX, save_Index);
		PlayerPrefs.Save();
		
		MSing.m.layerController.SetHeroListReload();
		ZCV.m.questManager.AddAchieve(eQUEST.HERO_HIRE, 1);
		ZCV.m.questManager.SaveData();

		StartCoroutine (StartBuyFinished (2.5f));
	}

	/// <summary>
	/// The banner shows for endTime seconds before the model and icons are removed and the skill
	/// popup closes, so the hero stays visible during the message.
	/// </summary>
	private IEnumerator StartBuyFinished(float endTime) {
		heroHireFinished.gameObject.SetActive (true);
		yield return new WaitForSeconds (endTime);

		DestroyImmediate(heroObject[heroPositonIndex]);
		classIcon[heroPositonIndex].gameObject.SetActive(false);
		starIcon[heroPositonIndex].gameObject.SetActive(false);
		heroSkillInfo.ClosePopup();

		heroHireFinished.gameObject.SetActive(false);
	}
	
	public void RefreshHero(bool overStar = false, bool newRefresh = true) {
		isReady = false;
		// Null before the first MakeUnit; entries for empty slots are null.
		if (heroObject != null) {
			//clean heroes
			for (int i = 0; i < heroObject.Length; ++i) {
				DestroyImmediate(heroObject[i]);
			}
		}

		MakeUnit (overStar, newRefresh);
	}
}
