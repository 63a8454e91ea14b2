/*
 * Shows a popup introducing a hero: Initialize looks up the hero's class and star icons and
 * localized name, then replaces any previously shown model with a fresh one built by
 * GetHeroPrefab. GetHeroPrefab loads the unit prefab from Resources, makes it kinematic and moves
 * its sprites onto the GUI layer.
 */
using UnityEngine;
using System.Text;

public class Popup_HeroEncounter : MonoBehaviour
{
	public UILabel lblName;

	public UISprite spriteClassIcon;
	public UISprite spriteStar;

	public Transform heroPosTransform;
	private GameObject heroObj;

	public void Initialize(eHEROPREFAB heroType){
		gameObject.SetActive (true);
		eSQUADTYPE class1 = PrefabInfo.GetSquadType (heroType);
		eHEROSTAR star = PrefabInfo.GetStar (heroType);
			
		spriteClassIcon.spriteName = HerozoneController.STR_CLASSICON_BIG [((int)class1)];
		spriteStar.spriteName = HerozoneController.STR_STARICON [((int)star)];
		lblName.text = Localization.Get (heroType.ToString());
		
		// DestroyImmediate removes the old model at once so two models don't show together under
		// heroPosTransform.
		if (heroObj != null) {
			DestroyImmediate (heroObj);
		}
		heroObj = GetHeroPrefab (heroType, heroPosTransform);
	}
	
	public static GameObject GetHeroPrefab(eHEROPREFAB heroPrefabIndex, Transform parent){
		StringBuilder sb = new StringBuilder ();
		sb.Length = 0;
		sb.AppendFormat (PrefabInfo.GetHeroPrefabname (heroPrefabIndex));
		StringBuilder prefabPath = new StringBuilder ();
		prefabPath.Length = 0;
		prefabPath.Append(GS.STR_PREFAB_UNIT_BASE);
		prefabPath.Append (sb);
		GameObject obj = (GameObject)Resources.Load(prefabPath.ToString(), typeof(GameObject));
		GameObject heroPrefab = (GameObject)GameObject.Instantiate(obj, Vector3.zero, Quaternion.identity);
		// Kinematic so physics does not move the display copy.
		heroPrefab.rigidbody2D.isKinematic = true;
		SpriteRenderer[] sprs = heroPrefab.GetComponentsInChildren<SpriteRenderer> (true);
		
		for(int i = 0; i < sprs.Length; i++){
			sprs[i].gameObject.layer = LayerMask.NameToLayer("2DGUI");
			if(sprs[i].GetComponent<SpriteRenderer>() != null){
				SpriteRenderer spr = sprs[i];
				spr.sortingLayerName = "UI_Unit";
				// Sorting order comes from depth: z of -0.25 gives 2.5, truncated to 2, plus 1 is
				// 3, so parts with lower z draw on top.
				spr.sortingOrder = ((int)(sprs[i].transform.position.z * (-10))) + 1;
			}
		}
		
		if (parent != null) {
			heroPrefab.transform.parent = parent;
			// Only when parented is the model scaled by 80 and centred on the parent; otherwise it
			// stays at the world origin.
			heroPrefab.transform.localScale = new Vector3 (80, 80, 0);
			heroPrefab.transform.localPosition = Vector3.zero;
		}
		return heroPrefab;
	}
}
