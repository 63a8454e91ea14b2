/*
 * Shows one hero as a selectable card. SetData stores the index and rebuilds the card from a
 * MySquadInfo: it spawns a scaled copy of the hero's unit prefab inside the card and fills the
 * stat labels, class icon, experience bar, stars and skill icons. MakeUnit also rewrites
 * squadInfo.squad with level data from the hero parser, keeps the per-hero fields from the old
 * value, and stores the result in heroSquadInfo. Selection takes two steps: SetSelect records the
 * flag and swaps the button sprite, then Reposition lifts a selected card by 15 units or drops it
 * back to 0.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class MyHeroItem : ZItem
{
    public UIButton uiButton;
    public UIProgressBar expBar;
    public Transform unitCardPosition;
    /// <summary>
    /// Applied as the spawned unit's local scale. The negative x mirrors the unit horizontally, and
    /// the z scale is 0.
    /// </summary>
    Vector3 tempScale = new Vector3(-50, 50, 0);
    public GameObject myHeroItemUnit;
    public UISprite classIcon;
    public UISprite[] skillIcon;
    public UILabel[] infoLabel;
    public GameObject[] spriteStar;

    public MySquadInfo heroSquadInfo;

    bool isSelected;

    /// <summary>
    /// Indexes into infoLabel for each stat label, so infoLabel needs at least seven entries (0 to
    /// 6).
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
        MAX = 7,
    }

    public bool GetIsSelected()
    {
        return isSelected;
    }

    /// <summary>
    /// Hides every star, then shows the first count of them. Count must not exceed
    /// spriteStar.Length or the second loop throws, and a count of 0 leaves all stars hidden.
    /// </summary>
    public void TurnOnStar(int count)
    {
        for(int i = 0; i < spriteStar.Length; i++)
        {
            spriteStar[i].SetActive(false);
        }

        for (int i = 0; i < count; i++)
        {
            spriteStar[i].SetActive(true);
        }
    }

    /// <summary>
    /// Sets icons in list order from each skill's enum value. skillIcon slots past the list's
    /// length keep their current sprite.
    /// </summary>
    public void TurnOnSkill(List<eHEROACTIVESKILL> heroActiveSkill)
    {
        for(int i = 0; i < heroActiveSkill.Count ; i++)
        {
            skillIcon[i].spriteName = HeroActiveSkillButton.STR_HEROSKILL_ICON[(int) heroActiveSkill[i]];
        }
    }

    public void SetData(int newIndex, MySquadInfo squadInfo )
    {
        index = newIndex;
        MakeUnit( squadInfo );
    }

    void MakeUnit( MySquadInfo squadInfo )
    {
        // Count is fixed at 1, so the loop below builds a single unit. Any unit spawned earlier
        // for this card is destroyed first, so a card never holds two.
        int count = 1;

        MyHeroItem myHeroItem = this;
        SquadInfo tempSquadInfo = new SquadInfo();
        tempSquadInfo = squadInfo.squad;

        if (myHeroItem.myHeroItemUnit != null)
            DestroyImmediate(myHeroItem.myHeroItemUnit);

        StringBuilder stringBuilder = new StringBuilder();
        StringBuilder assetName = new StringBuilder();

        stringBuilder.Length = 0;
        stringBuilder.AppendFormat(PrefabInfo.GetHeroPrefabname((eHEROPREFAB)squadInfo.squad.prefabIndex));

        assetName.Length = 0;
        // The asset path is the unit base folder string followed by the hero prefab name looked up
        // from prefabIndex.
        assetName.Append(GS.STR_PREFAB_UNIT_BASE);
        assetName.Append(stringBuilder);

        // The squad is replaced with the parser's data for the old type, star and level. The
        // fields copied after it come from tempSquadInfo, which still holds the previous values,
        // and unitType is forced to HERO.
        squadInfo.squad = ZCV.m.xmlManager.GetHeroParser(tempSquadInfo.squadType, tempSquadInfo.star).GetSquadInfo(tempSquadInfo.level);
        squadInfo.squad.star = tempSquadInfo.star;
        squadInfo.squad.range = tempSquadInfo.range;
        squadInfo.squad.speed = tempSquadInfo.speed;
        squadInfo.squad.tech = tempSquadInfo.tech;
        squadInfo.squad.prefabIndex = tempSquadInfo.prefabIndex;
        squadInfo.squad.exp = tempSquadInfo.exp;
        squadInfo.squad.passiveLevel = tempSquadInfo.passiveLevel;
        squadInfo.squad.heroCooltime = tempSquadInfo.heroCooltime;
        squadInfo.squad.unitType = eUNIT.HERO;

        GameObject SquadPrefab = (GameObject)Resources.Load(assetName.ToString(), typeof(GameObject));
        GameObject makedUnit;
        SpriteRenderer[] rendererArray;

        for (int i = 0; i < count; i++)
        {
            makedUnit = (GameObject)GameObject.Instantiate(SquadPrefab, Vector3.zero, Quaternion.identity);
            makedUnit.rigidbody2D.isKinematic = true;
            rendererArray = makedUnit.GetComponentsInChildren<SpriteRenderer>(true);
            for (int j = 0; j < rendererArray.Length; j++)
            {
                rendererArray[j].gameObject.layer = LayerMask.NameToLayer("2DGUI");
                rendererArray[j].sortingLayerName = "Default";
                // Deeper parts draw first. A renderer at world z 0.2 gets order 150 - 20 = 130,
                // and one at z 0 gets 150; the cast truncates toward zero.
                rendererArray[j].sortingOrder = 150 - (int)(rendererArray[j].transform.position.z * 100f);
            }

            makedUnit.transform.parent = myHeroItem.transform;
            makedUnit.transform.localScale = tempScale;
            makedUnit.transform.position = myHeroItem.unitCardPosition.position;


            myHeroItem.infoLabel[ (int) eINFOLABEL.HP ].text = squadInfo.squad.GetTotalHP().ToString();
            myHeroItem.infoLabel[ (int) eINFOLABEL.ATTACK ].text = squadInfo.squad.GetTotalDamage().ToString();
            // Range is shown times ten. The format adds thousands separators and at most one
            // decimal, so a range of 3 shows as "30" and a speed of 1234.56 as "1,234.6".
            myHeroItem.infoLabel[ (int) eINFOLABEL.RANGE ].text = string.Format("{0:#,##0.#}", squadInfo.squad.range * 10);
            myHeroItem.infoLabel[ (int) eINFOLABEL.SPEED ].text = string.Format("{0:#,##0.#}", squadInfo.squad.speed);
            myHeroItem.infoLabel[ (int) eINFOLABEL.TECH ].text = string.Format("{0:#,##0.#}", squadInfo.squad.tech);
            eHEROPREFAB heroIndex = (eHEROPREFAB) squadInfo.squad.prefabIndex;
            myHeroItem.infoLabel[ (int)eINFOLABEL.SQUADNAME ].text = Localization.Get(heroIndex.ToString());
            myHeroItem.infoLabel[ (int) eINFOLABEL.LEVEL ].text = squadInfo.squad.level.ToString();
            myHeroItem.classIcon.spriteName = InbattleClassIcon.GetClassIconSmall( squadInfo.squad.squadType );

            myHeroItem.expBar.value = squadInfo.squad.GetExpRatio();

            // Star counts from 0, so a star value of 0 lights one star.
            myHeroItem.TurnOnStar((int)squadInfo.squad.star + 1);

            // Every icon is first reset to the placeholder so that slots beyond this hero's active
            // skills don't keep an earlier icon. The list below must not be longer than skillIcon.
            for (int j = 0; j < myHeroItem.skillIcon.Length; j++)
            {
                myHeroItem.skillIcon[j].spriteName = "HeroDummy";
            }

            for (int j = 0; j < squadInfo.activeSkillDataList.Count; j++)
            {
                myHeroItem.skillIcon[j].spriteName = HeroActiveSkillButton.STR_HEROSKILL_ICON[squadInfo.activeSkillDataList[j].skillIndex];
            }

            myHeroItem.heroSquadInfo = squadInfo;
            myHeroItem.myHeroItemUnit = makedUnit;
        }
    }

    public void SetSelect(bool selected)
    {
        if (selected)
        {
            isSelected = true;
            uiButton.normalSprite = "Formation_HeroBase_Check";
            uiButton.GetComponent<UISprite>().spriteName = "Formation_HeroBase_Check";
        }
        else
        {
            isSelected = false;
            // Deselecting also drops the card back to y 0 (and z 0). Selecting leaves the position
            // for Reposition to raise.
            transform.localPosition = new Vector3(transform.localPosition.x, 0);
            uiButton.normalSprite = "Formation_HeroBase_Uncheck";
            uiButton.GetComponent<UISprite>().spriteName = "Formation_HeroBase_Uncheck";
        }
    }

    /// <summary>
    /// Selected cards sit 15 units above unselected ones. Only x is kept; z becomes 0.
    /// </summary>
    public void Reposition()
    {
        if (isSelected)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, 15f);
        }
        else
        {
            transform.localPosition = new Vector3(transform.localPosition.x, 0);
        }
    }
}
