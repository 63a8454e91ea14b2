/*
 * Shows one prisoner entry: a localized title, the level, a background chosen by world type and
 * selection, class icons, and a preview of the enemy unit. SetData stores the PrisonerInfo first,
 * because SetSelect reads its worldType, and then builds the preview through MakeUnit. MakeUnit
 * destroys the previous previews, loads a prefab whose name comes from boss status, world and
 * enemy type, and instantiates copies. Each copy gets GUI rendering settings and is placed at
 * unitCardPosition.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class MyPrisonerItem : ZItem {
    public UIButton btnMainItem;
    public UISprite spriteBG;
    public UISprite classIcon_Small;
    public UILabel lblTitle;
    public UILabel lblLevel;
    public UISprite classIcon;
    public UISprite spriteSelected;
    public Transform unitCardPosition;
    public List<GameObject> unitList;
    public GameObject cloneObject;

    /// <summary>
    /// The negative x scale mirrors the preview horizontally. Boss previews use half the normal
    /// scale.
    /// </summary>
    private Vector3 menuScale = new Vector3(-100, 100, 0);
    private Vector3 menuScaleBoss = new Vector3(-50, 50, 0);
    /// <summary>
    /// The world type name is appended to these prefixes to form the sprite names.
    /// </summary>
    private static string STR_BG_NORMAL = "PrisonerList_DefaultBase_";
    private static string STR_BG_SELECT = "PrisonerList_SelectedBase_";

    public PrisonerInfo myPrisonInfo;

    public void SetData(int newIndex, PrisonerInfo infoData) {
        index = newIndex;
        myPrisonInfo = infoData;

        lblTitle.text = Localization.Get(infoData.enemyType.ToString());
        lblLevel.text = infoData.squad.level.ToString();

        // The same isSelect flag drives both the background and the selection overlay.
        SetSelect(myPrisonInfo.isSelect);
        SetMindControlSelect(myPrisonInfo.isSelect);

        MakeUnit(infoData, 1);
    }
    public void SetMindControlSelect(bool selected) {
        spriteSelected.gameObject.SetActive(selected);
    }

    /// <summary>
    /// Needs myPrisonInfo to be set. The button sprite and the background sprite always get the
    /// same name, for example the select prefix followed by the world type name.
    /// </summary>
    public void SetSelect(bool selected) {

        string worldtype = myPrisonInfo.worldType.ToString();

        if (selected) {
            btnMainItem.normalSprite = STR_BG_SELECT + worldtype;
            spriteBG.spriteName = STR_BG_SELECT + worldtype;
        }
        else {
            btnMainItem.normalSprite = STR_BG_NORMAL + worldtype;
            spriteBG.spriteName = STR_BG_NORMAL + worldtype;
        }
    }
    /// <summary>
    /// Returns null for null info and leaves the existing previews untouched. count must be at
    /// least 1, because the first preview in unitList is stored and returned.
    /// </summary>
    public GameObject MakeUnit(PrisonerInfo infoData, int count) {

        if (infoData == null) {
            return null;
        }

        // Old previews are destroyed right away so that unitList holds only the copies made by
        // this call.
        for (int i = 0; i < unitList.Count; i++) {
            GameObject.DestroyImmediate(unitList[i].gameObject);
        }
        unitList.Clear();

        bool isBoss = EnemyInfo.IsBoss(infoData.enemyType);

        StringBuilder sbPrefabName = new StringBuilder();
        StringBuilder sbPath = new StringBuilder();

        //prefab 로딩
        sbPrefabName.Length = 0;
        // The prefab name is "Boss" + type for bosses, "Hell_Enemy" + type in the HELLKEEPER
        // world, and otherwise "Enemy" + type. It is then appended to the shared unit prefab base
        // path.
        if (isBoss) {
            sbPrefabName.Append("Boss");
        }
        else {
            if (infoData.worldType == eWORLD.HELLKEEPER) {
                sbPrefabName.Append("Hell_");
            }
            sbPrefabName.Append("Enemy");
        }
        sbPrefabName.Append(infoData.enemyType.ToString());

        sbPath.Length = 0;
        sbPath.Append(GS.STR_PREFAB_UNIT_BASE);
        sbPath.Append(sbPrefabName);

        GameObject unitChar = (GameObject)Resources.Load(sbPath.ToString(), typeof(GameObject));
        GameObject cloneChar = null;

        eSQUADTYPE type = EnemyInfo.GetSquadType(infoData.enemyType);
        for (int i = 0; i < count; i++) {
            cloneChar = (GameObject)GameObject.Instantiate(unitChar, Vector3.zero, Quaternion.identity);
            // Made kinematic so the physics simulation does not move the preview.
            cloneChar.rigidbody2D.isKinematic = true;

            SpriteRenderer[] sprites = cloneChar.GetComponentsInChildren<SpriteRenderer>(true);
            if (sprites != null) {
                for (int j = 0; j < sprites.Length; j++) {
                    // Each renderer, including inactive ones, is moved to the 2DGUI layer so the
                    // GUI camera draws it.
                    sprites[j].gameObject.layer = LayerMask.NameToLayer("2DGUI");
                    sprites[j].sortingLayerName = "Default";
                    if (isBoss) {
                        // Bosses keep their depth-based order, shifted down by 500. For example, a
                        // renderer at world z = 0.5 gets 150 - 50 - 500 = -400. Renderers further
                        // back get lower values and are drawn earlier.
                        sprites[j].sortingOrder = 150 - (int)(sprites[j].transform.position.z * 100) - 500;
                    }
                    else {
                        sprites[j].sortingOrder = -50;
                    }
                }
            }

            // For Arachanai, every renderer under "head_0" except head_0 itself gets an order one
            // below head_0's, so the head draws over its child parts.
            if (sprites != null && isBoss && infoData.enemyType == eENEMY.Arachanai) {
                for (int j = 0; j < sprites.Length; j++) {
                    if (sprites[j].name == "head_0") {
                        SpriteRenderer[] comp = sprites[j].gameObject.GetComponentsInChildren<SpriteRenderer>();
                        for (int k = 0; k < comp.Length; k++) {
                            if (sprites[j] != comp[k]) {
                                comp[k].sortingOrder = sprites[j].sortingOrder - 1;
                            }
                        }
                    }
                }
            }

            // The copy is parented before scaling so the scale is relative to this item. The
            // position is then set in world space to match the card anchor.
            cloneChar.transform.parent = transform;
            if (isBoss) {
                cloneChar.transform.localScale = menuScaleBoss;
            }
            else {
                cloneChar.transform.localScale = menuScale;
            }
            cloneChar.transform.position = unitCardPosition.position;
            unitList.Add(cloneChar);
        }

        // Both icons come from the squad type that EnemyInfo maps this enemy type to.
        classIcon.spriteName = HerozoneController.STR_CLASSICON_BIG[(int)type];
        classIcon_Small.spriteName = InbattleClassIcon.GetClassIconSmall(type);

        // cloneObject and the return value both refer to the first preview.
        cloneObject = unitList[0];
        return unitList[0];
    }
}
