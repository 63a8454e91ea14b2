/*
 * Shows the result popup after an upgrade finishes. It copies the squad units into the popup and
 * marks each equipment slot as locked, newly unlocked, empty or filled. It then fills either the
 * skill panel, with previous and new skill values, or the class panel, with current stats.
 * SetUpgradeFinish hides both panels, stores the squad, the previous slot count and the upgrade
 * kind, then runs SetUnit, Refresh_ItemSlot and SetMenu in that order. Refresh_ItemSlot needs
 * exSlotCount to tell new slots from old ones. Every button simply closes the popup.
 */
using UnityEngine;

public class Popup_Inventory_Upgrade_Finished : ZItem 
{
    private enum eITEMINFO
    {
        WEAPON = 0,
        ARMOR01,
        ARMOR02,
        ARMOR03,

        MAX,
    }
    
    /// <summary>
    /// Indices into the class panel label arrays: HP 0, DAMAGE 1, TECH 2, SPEED 3, RANGE 4,
    /// ACTIVESKILL 5.
    /// </summary>
    private enum eSETUPGRADE
    {
        HP = 0,
        DAMAGE,
        TECH,
        SPEED,
        RANGE,
        ACTIVESKILL,

        MAX,
    }

    /// <summary>
    /// Indices into skillUpgrade_infoTitle: the skill name, then the damage row, then the range
    /// row.
    /// </summary>
    private enum eSKILLUPGRADE
    {
        SKILLTITLE = 0,
        DAMAGE,
        RANGE,

        MAX,
    }
    
    private const int POPUP_SORTING_ORDER = 151;
    private const int YAXIS_SORTING_UNIT = 5;
    
    public UILabel          menuTitle;
    public UILabel          menuStatus;
    public GameObject       classUpgrade;
    public GameObject       skillUpgrade;
    public UILabel[]        classUpgrade_infoTitle;
    public UILabel[]        classUpgrade_infoValue;
    public UILabel[]        skillUpgrade_infoTitle;
    public UILabel          skillUpgrade_infoValue;
    public GameObject[]     unlockBackLight;
    public UILabel          unitAP;
    public UISprite[]       slotInfo;
    public GameObject       btn_OK;
    public UISprite classUpgradeSkillSprite;
    public UISprite skillUpgradeSkillSprite;
    public GameObject squadObjects;
    
    /// <summary>
    /// Chooses the skill panel (true) or the class panel (false) in SetMenu.
    /// </summary>
    private bool       skillUgpradeFlag;  
    private MySquadInfo mysquadInfo;  
    private SquadInfo   tempSquadInfo;
    
    /// <summary>
    /// Slot count before the upgrade. Empty slots at or past this index are shown as newly
    /// unlocked.
    /// </summary>
    private int exSlotCount;

    /// <summary>
    /// If MSing.m.squadObjects is null, an "Error" toast is shown and both panels stay hidden. The
    /// manage-unit info popup is still refreshed: only its skill level label after a skill upgrade,
    /// or its item slots after a class upgrade.
    /// </summary>
    public void SetUpgradeFinish(MySquadInfo squadInfo, int beforeSlotCount = 0, bool isSkillUgprade = false)
    {
        this.gameObject.SetActive(true);
        
        this.exSlotCount = beforeSlotCount;
        this.classUpgrade.SetActive(false);
        this.skillUpgrade.SetActive(false);
        this.skillUgpradeFlag = isSkillUgprade;

        this.mysquadInfo = squadInfo;
        
        if (MSing.m.squadObjects != null)
        {
            SetUnit(MSing.m.squadObjects);
            Refresh_ItemSlot();
            this.SetMenu();       
        }
        else
        {
            MSing.m.popup_Toast.SetToast("Error");
        }
        
        if (isSkillUgprade == true)
        {
            MSing.m.myManageSquadController.popup_Manage_Unit_Info.skillLevel[0].text = mysquadInfo.squad.activeList[0].level.ToString();
        }
        else
        {
            MSing.m.myManageSquadController.popup_Manage_Unit_Info.Refresh_ItemSlot();
        }
    }
    
    /// <summary>
    /// Same copy-and-sort steps as the upgrade popup, without the staggered animation start.
    /// </summary>
    private void SetUnit(GameObject squad)
    {
        if (this.squadObjects.transform.GetChild(0).childCount != 0)
        {
            for (int i = 0; i < this.squadObjects.transform.childCount; ++i)
            {
                DestroyImmediate(this.squadObjects.transform.GetChild(i).GetChild(0).gameObject);
            }
        }
        
        this.gameObject.SetActive(true);

        for (int i = 0; i < this.squadObjects.transform.childCount; ++i)
        {
            NGUITools.AddChild(this.squadObjects.transform.GetChild(i).gameObject, squad.transform.GetChild(i).gameObject);
        }
        
        if (this.squadObjects != null)
        {
            SpriteRenderer[] renderChildren = this.squadObjects.GetComponentsInChildren<SpriteRenderer>();
            for (int i = 0; i < renderChildren.Length; ++i)
            {
                if (renderChildren[i] != null)
                {
                    renderChildren[i].sortingOrder = POPUP_SORTING_ORDER + YAXIS_SORTING_UNIT - i;
                }
            }
        }
    }

    /// <summary>
    /// The skill panel shows each value at the previous and current level. For example, level 4
    /// shows the level-3 value, then "&gt;", then the level-4 value. The class panel shows current
    /// stats, with range multiplied by 10 (0.5 becomes "5"). The AP label is filled in both cases.
    /// </summary>
    private void SetMenu()
    {
        string skillName = Localization.Get(((eACTIVESKILL)this.mysquadInfo.squad.activeList[0].skillIndex).ToString());


        if (this.skillUgpradeFlag)
        {// active
            this.skillUpgrade.SetActive(true);

            this.skillUpgradeSkillSprite.spriteName = ActiveSkill_Button_Controller.STR_ACTIVE_ICON[this.mysquadInfo.squad.activeList[0].skillIndex];
            
            this.menuTitle.text = Localization.Get("POPUP_SKILL_UPGRADE");

            this.menuStatus.text = string.Format(Localization.Get("SUCCESS_SKILL_UPGRADE"), skillName, this.mysquadInfo.squad.activeList[0].level);

            this.skillUpgrade_infoTitle[(int)eSKILLUPGRADE.SKILLTITLE].text = "[FFD200]" + skillName + "[-]";
            this.skillUpgrade_infoValue.text = "[FFE400]Lv." + this.mysquadInfo.squad.activeList[0].level.ToString() + "[-][D7A64C] / " + "Lv.10";
             
            SkillParser skillParser = new SkillParser();
            skillParser = ZCV.m.xmlManager.GetActiveSkillParser((eACTIVESKILL)this.mysquadInfo.squad.activeList[0].skillIndex);

            // The damage row uses GetSecond and the range row uses GetValue.
            this.skillUpgrade_infoTitle[(int)eSKILLUPGRADE.DAMAGE].text = "[D9D099]" + Localization.Get("DAMAGE") + " " + skillParser.GetSecond(this.mysquadInfo.squad.activeList[0].level -1).ToString()
                                                                          + " >[-][00FF00] " + skillParser.GetSecond(this.mysquadInfo.squad.activeList[0].level).ToString();
            this.skillUpgrade_infoTitle[(int)eSKILLUPGRADE.RANGE].text = "[D9D099]" + Localization.Get("RANGE") + " " + skillParser.GetValue(this.mysquadInfo.squad.activeList[0].level -1).ToString() 
                                                                         + " >[-][00FF00] "  + skillParser.GetValue(this.mysquadInfo.squad.activeList[0].level).ToString();
        }
        else
        {// class
            this.classUpgrade.SetActive(true);

            this.classUpgrade_infoValue[(int)eSETUPGRADE.HP].text = this.mysquadInfo.squad.hp.ToString();
            this.classUpgrade_infoValue[(int)eSETUPGRADE.DAMAGE].text = this.mysquadInfo.squad.damage.ToString();
            this.classUpgrade_infoValue[(int)eSETUPGRADE.RANGE].text = (this.mysquadInfo.squad.range * 10f).ToString();
            this.classUpgrade_infoValue[(int)eSETUPGRADE.SPEED].text = this.mysquadInfo.squad.speed.ToString();
            this.classUpgrade_infoValue[(int)eSETUPGRADE.TECH].text = this.mysquadInfo.squad.tech.ToString();

            SquadParser squadParser = ZCV.m.xmlManager.GetSquadParser(this.mysquadInfo.squad.squadType);
            
            // HP and damage are highlighted green when (level - 1) is a multiple of 10. Levels 1,
            // 11 and 21 turn green, and level 12 stays white.
            if (((this.mysquadInfo.squad.level-1) % 10) == 0)
            {
                this.classUpgrade_infoTitle[(int)eSETUPGRADE.HP].color = Color.green;
                this.classUpgrade_infoTitle[(int)eSETUPGRADE.DAMAGE].color = Color.green;
                this.classUpgrade_infoValue[(int)eSETUPGRADE.HP].color = Color.green;
                this.classUpgrade_infoValue[(int)eSETUPGRADE.DAMAGE].color = Color.green;
            }
            else
            {
                this.classUpgrade_infoTitle[(int)eSETUPGRADE.HP].color = Color.white;
                this.classUpgrade_infoTitle[(int)eSETUPGRADE.DAMAGE].color = Color.white;
                this.classUpgrade_infoValue[(int)eSETUPGRADE.HP].color = Color.white;
                this.classUpgrade_infoValue[(int)eSETUPGRADE.DAMAGE].color = Color.white;
            }

            this.classUpgradeSkillSprite.spriteName = ActiveSkill_Button_Controller.STR_ACTIVE_ICON[this.mysquadInfo.squad.activeList[0].skillIndex];

            this.menuTitle.text = Localization.Get("POPUP_SQUAD_UPGRADE");

            this.menuStatus.text = string.Format(Localization.Get("SUCCESS_SUQAD_UPGRADE"), Localization.Get(this.mysquadInfo.squad.squad.ToString()));
              
            this.classUpgrade_infoTitle[(int)eSETUPGRADE.ACTIVESKILL].text = skillName;
            this.classUpgrade_infoValue[(int)eSETUPGRADE.ACTIVESKILL].text = "Lv. " + this.mysquadInfo.squad.activeList[0].level.ToString();
        }
        
        this.unitAP.text = this.mysquadInfo.squad.ap.ToString();
    }

    /// <summary>
    /// All backlights are hidden first so an earlier result does not linger. A slot past the
    /// squad's slot count shows a lock: the weapon lock for slot 0 and the gear lock for the
    /// others. An empty slot (eADDON.MAX) at or past exSlotCount shows an unlock sprite with its
    /// backlight, otherwise a dummy icon. Example: exSlotCount 2 and slot count 3 make an empty
    /// slot 2 show as unlocked.
    /// </summary>
    public void Refresh_ItemSlot()
    {
        for (int i = 0; i < this.unlockBackLight.Length; ++i)
            this.unlockBackLight[i].SetActive(false);
        
        for (int i = 0; i < this.slotInfo.Length; i++)
        {
            if (i < this.mysquadInfo.squad.GetSlotCount())
            {
                if (this.mysquadInfo.squad.GetSlotAddon(i) == eADDON.MAX)
                {
                    if (this.exSlotCount <= i)
                    {
                        if (i == 0)
                        {
                            this.slotInfo[i].spriteName = "UpgradeResult_WeaponUnlock";
                            this.unlockBackLight[i].SetActive(true);
                        }
                        else
                        {
                            this.slotInfo[i].spriteName = "UpgradeResult_GearsUnlock";
                            this.unlockBackLight[i].SetActive(true);
                        }
                    }
                    else
                    {
                        this.slotInfo[i].spriteName = "ClassIcon_Dummy";
                    }
                }
                else
                {
                    string strAddon = this.mysquadInfo.squad.GetSlotAddon(i).ToString();
                    // A filled slot uses the addon's name as its sprite if the atlas has one,
                    // otherwise a generic dummy icon.
                    if (slotInfo[i].atlas.GetSprite(strAddon) != null)
                    {
                        this.slotInfo[i].spriteName = this.mysquadInfo.squad.GetSlotAddon(i).ToString();                 
                    }
                    else
                    {
                        this.slotInfo[i].spriteName = "DummyIcon128x128";
                    }
                }

                Debug.Log(this.mysquadInfo.squad.GetSlotAddon(i));
            }
            else 
            {
                if (i == 0)
                {
                    this.slotInfo[i].spriteName = "UpgradeResult_Weaponlock";
                }
                else
                {
                    this.slotInfo[i].spriteName = "UpgradeResult_Gearslock";
                }
            }
        }
    }

    /// <summary>
    /// Every button closes the popup.
    /// </summary>
    public override void OnButtonClick(GameObject senderObject)
    {
        UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BUTTON_CLICK);
 
        this.gameObject.SetActive(false);
    }
}
