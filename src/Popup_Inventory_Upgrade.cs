/*
 * Shows a confirmation popup for one of two upgrades: a squad license upgrade or an active-skill
 * manual upgrade. The popup lists the upgrade item, up to three required materials with owned and
 * required counts, and a gold price. It enables the confirm button only when every listed material
 * is covered. SetUpgrade stores the clicked squad and item, copies the squad's unit visuals into
 * the popup, then SetBase fills the labels and sets isUpgradeAble, isSkillUpgrade, totalPrice and
 * the material lists. OnButtonClick reads those fields: after a successful gold purchase it opens
 * the progress popup, and UseManual or UseLicense consumes the items and applies the level, slot
 * and quest changes. So SetBase must have run for the current item before the confirm button is
 * clicked.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Popup_Inventory_Upgrade : ZItem 
{
    /// <summary>
    /// Slot indices shared by the frame, title, status and sprite arrays. Slot 0 shows the upgrade
    /// item itself, and slots 1 to 3 show material entries i - 1. MAX equals MATERIAL_END (4), so
    /// the license loops visit slots 1, 2 and 3 only.
    /// </summary>
    private enum eSETUPGRADE
    {
        SCROLL = 0,
        MATERIAL_START,

        MATERIAL00 = MATERIAL_START,
        MATERIAL01,
        MATERIAL02,
        MATERIAL_END,
    
        MAX = MATERIAL_END,
    }

    /// <summary>
    /// Base sorting order for the copied unit sprites. Renderer i gets 151 + 5 - i, so the first is
    /// 156, the sixth is 151 and the seventh is 150.
    /// </summary>
    private const int POPUP_SORTING_ORDER = 151;
    private const int YAXIS_SORTING_UNIT = 5;
    
    public UILabel              menuTitle;
    public UIButton             menuButton;
    public UILabel              lbl_Price;
    public GameObject[]         frame_Base;
    public UILabel[]            itemTitle;
    public UILabel[]            itemStatus;
    public UISprite[]           itemSprite;
    public UISprite             sprite_Rank;
    public UILabel              statusLabel;
    public GameObject           squadObjects;
    
    private MySquadInfo         mysquadInfo;
    private InventoryData       myInventoryData;

    private LicenseParser       licenseParser;
    private ManualParser        manualParser;
    /// <summary>
    /// License materials built in SetBase and subtracted in UseLicense. Both steps must use the
    /// same item for the counts to match.
    /// </summary>
    private List<MaterialValue> reqMaterialList;
        
    /// <summary>
    /// Skill-upgrade materials built in SetBase and subtracted one entry at a time in UseManual.
    /// </summary>
    private ReqItemInfo[]       reqItemInfo;    

    /// <summary>
    /// Reset to true at the start of every SetBase call. Any material whose owned count is below
    /// its required count clears it. It decides whether the confirm button is enabled.
    /// </summary>
    private bool isUpgradeAble;
    /// <summary>
    /// Chooses between UseManual (true) and UseLicense (false) when the confirm button is clicked.
    /// </summary>
    private bool isSkillUpgrade;
    private int  totalPrice;
        
    /// <summary>
    /// Animators collected from the copied units in SetUnit and staggered by UnitAnimGap.
    /// </summary>
    private Animator[] tempAnimator;
    /// <summary>
    /// Slot addons as they were before UseLicense changes the slot count. It is handed to the
    /// progress popup.
    /// </summary>
    private eADDON[] tempAddon;

    /// <summary>
    /// If no squad is selected, only a toast is shown and the popup stays as it was. The squad and
    /// item fields are assigned before SetBase because SetBase reads both. If MSing.m.squadObjects
    /// is null, the popup is shown but SetBase does not run, so the labels keep their previous
    /// contents.
    /// </summary>
    public void SetUpgrade(InventoryData itemData, bool isSquadUpgrade = false)
    {
        if (MSing.m.clickSquadInfo != null)
        {
            this.mysquadInfo = MSing.m.clickSquadInfo;
            this.myInventoryData = itemData;
            this.gameObject.SetActive(true);
            
            if (MSing.m.squadObjects != null)
            {
                SetUnit(MSing.m.squadObjects);
                SetBase(isSquadUpgrade);
            }
        }
        else
        {
            MSing.m.popup_Toast.SetToast(Localization.Get("SELECT_SQUAD_FIRST"));
        }
    }
    
    /// <summary>
    /// Shows the rank badge. "Rank_Up" is used when the squad level equals the license's minimum
    /// level, and "Rank_Re" otherwise.
    /// </summary>
    void SetRank(bool isNextClass)
    {
        sprite_Rank.gameObject.SetActive(true);
        
        if (isNextClass)
            sprite_Rank.spriteName = "Rank_Up";
        else
            sprite_Rank.spriteName = "Rank_Re";
    }
    
    void SetBase(bool isSquadUpgrade)
    {
        // Hidden by default. Only the non-express license path turns it back on through SetRank.
        sprite_Rank.gameObject.SetActive(false);
        
        this.isUpgradeAble = true;
        this.isSkillUpgrade = true;

        // NGUI color markup prefix. Green means enough, "[FF0000]" marks a shortage, and
        // "[5EE5FF]" marks express materials.
        string status = "[00FF00]";
        if (isSquadUpgrade)
        {
            this.isSkillUpgrade = false;

            this.licenseParser = ZCV.m.xmlManager.GetLicenseParser();
            
            this.itemTitle[(int)eSETUPGRADE.SCROLL].text  = Localization.Get(((eLICENSE)myInventoryData.subType).ToString());
            this.itemStatus[(int)eSETUPGRADE.SCROLL].text = status + ZCV.m.myInventoryData.GetItemOwnCount(myInventoryData.itemType, myInventoryData.subType).ToString() + "[FFFFFF] / 1[-]";
            this.itemSprite[(int)eSETUPGRADE.SCROLL].spriteName = InventoryData.GetItemKey(myInventoryData);

            // Express licenses have a fixed price from GetPrice. Other licenses are priced per
            // squad type.
            if (DataInfo.IsExpress((eLICENSE)myInventoryData.subType))
            {
                this.totalPrice = this.licenseParser.GetPrice((eLICENSE)myInventoryData.subType).price;
            }
            else 
            {
                // Example: squad level 10 with a license minimum of 10 shows Rank_Up, and level 12
                // shows Rank_Re.
                if (this.mysquadInfo.squad.level == licenseParser.GetMinLevel((eLICENSE)myInventoryData.subType))
                {
                    SetRank(true);
                }
                else
                {
                    SetRank(false);
                }
                    this.totalPrice = this.licenseParser.GetPurchasePrice((eLICENSE)myInventoryData.subType, this.mysquadInfo.squad.squadType);
            }

            // The format adds thousands separators, so 12500 becomes "12,500".
            this.lbl_Price.text = string.Format("{0:#,##0.##}", totalPrice);       // 가격

            if (DataInfo.IsExpress((eLICENSE)myInventoryData.subType))
            {
                // An express license takes its material list from the license five positions
                // earlier. For example, subType 7 reads the list of license 2. These materials
                // show "EX" and are never checked against the inventory, so isUpgradeAble stays
                // true on this path.
                int tierValue = myInventoryData.subType - 5;
                
                this.reqMaterialList = this.licenseParser.GetMaterialList((eLICENSE)tierValue, this.mysquadInfo.squad.squadType);
                // materialIndex = i - 1. A two-entry list fills slots 1 and 2 and hides slot 3.
                // Entries past the third are never shown.
                for (int i = (int)eSETUPGRADE.MATERIAL_START; i < (int)eSETUPGRADE.MAX; ++i)
                {
                    int materialIndex = i - 1;
                    
                    if (materialIndex < this.reqMaterialList.Count)
                    {
                        status = "[5EE5FF]";

                        this.itemTitle[i].text = Localization.Get(this.reqMaterialList[materialIndex].material.ToString());
                        this.itemStatus[i].text = status + "EX[-][FFFFFF] / " + this.reqMaterialList[materialIndex].count.ToString();
                        this.frame_Base[i].SetActive(true);
                        this.itemTitle[i].gameObject.SetActive(true);
                        this.itemStatus[i].gameObject.SetActive(true);
                        this.itemSprite[i].gameObject.SetActive(true);

                        this.itemSprite[i].spriteName = InventoryData.GetItemKey(eITEM.MATERIAL, (int)this.reqMaterialList[materialIndex].material);
                    }
                    else
                    {
                        this.frame_Base[i].SetActive(false);
                        this.itemTitle[i].gameObject.SetActive(false);
                        this.itemStatus[i].gameObject.SetActive(false);
                        this.itemSprite[i].gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                this.reqMaterialList = this.licenseParser.GetMaterialList((eLICENSE)myInventoryData.subType, this.mysquadInfo.squad.squadType);
                for (int i = (int)eSETUPGRADE.MATERIAL_START; i < (int)eSETUPGRADE.MAX; ++i)
                {
                    int materialIndex = i - 1;
                    
                    if (materialIndex < this.reqMaterialList.Count)
                    {
                        // The status color is reassigned on every iteration, so a red shortage in
                        // one slot does not tint the next one. A single shortage is enough to
                        // disable the upgrade.
                        if (ZCV.m.myInventoryData.GetItemOwnCount(eITEM.MATERIAL, (int)this.reqMaterialList[materialIndex].material) < this.reqMaterialList[materialIndex].count)
                        {
                            this.isUpgradeAble = false;
                            status = "[FF0000]";
                        }
                        else
                        {
                            status = "[00FF00]";
                        }

                        this.itemTitle[i].text = Localization.Get(this.reqMaterialList[materialIndex].material.ToString());
                        // Example: owning 3 of a required 5 gives "[FF0000]3[-][FFFFFF] / 5".
                        this.itemStatus[i].text = status + ZCV.m.myInventoryData.GetItemOwnCount(eITEM.MATERIAL, (int)this.reqMaterialList[materialIndex].material).ToString() + "[-][FFFFFF] / " + this.reqMaterialList[materialIndex].count.ToString();
                        this.frame_Base[i].SetActive(true);
                        this.itemTitle[i].gameObject.SetActive(true);
                        this.itemStatus[i].gameObject.SetActive(true);
                        this.itemSprite[i].gameObject.SetActive(true);

                        this.itemSprite[i].spriteName = InventoryData.GetItemKey(eITEM.MATERIAL, (int)this.reqMaterialList[materialIndex].material);
                    }
                    else
                    {
                        this.frame_Base[i].SetActive(false);
                        this.itemTitle[i].gameObject.SetActive(false);
                        this.itemStatus[i].gameObject.SetActive(false);
                        this.itemSprite[i].gameObject.SetActive(false);
                    }
                }
            }
            
            this.menuTitle.text = Localization.Get("POPUP_SQUAD_UPGRADE");

            // The sprite is set both as the button's normal-state sprite and on its UISprite, so
            // the displayed sprite matches the enabled state.
            if (isUpgradeAble == true)
            {
                this.menuButton.normalSprite = "UpgradePopup_SquadBtn";
                this.menuButton.isEnabled = true;
                this.menuButton.GetComponent<UISprite>().spriteName = "UpgradePopup_SquadBtn";
                this.statusLabel.text = Localization.Get("CAN_SQUAD_UPGRADE");
            }
            else
            {
                this.menuButton.normalSprite = "UpgradePopup_SquadBtnDisable";
                this.menuButton.isEnabled = false;
                this.menuButton.GetComponent<UISprite>().spriteName = "UpgradePopup_SquadBtnDisable";
                this.statusLabel.text = Localization.Get("NEED_MORE_MATERIAL");
            }
        }
        else
        {
            this.menuTitle.text = Localization.Get("POPUP_SKILL_UPGRADE");

            // The skill path leaves isSkillUpgrade true, so a confirm click routes to UseManual.
            manualParser = ZCV.m.xmlManager.GetManualParser(this.mysquadInfo.squad.squadType);
            reqItemInfo = new ReqItemInfo[manualParser.GetReqMaterial(this.mysquadInfo.squad.level).Count];            
            // The requirement key is tier * 10 + next skill level. For example, tier 2 with active
            // skill level 3 reads key 24.
            reqItemInfo = manualParser.GetReqMaterial(DataInfo.GetTierLevel(this.mysquadInfo.squad.squad) * 10 + this.mysquadInfo.squad.activeList[0].level + 1).ToArray();
            
            this.itemTitle[(int)eSETUPGRADE.SCROLL].text  = Localization.Get(((eMANUAL)this.myInventoryData.subType).ToString());
            this.itemStatus[(int)eSETUPGRADE.SCROLL].text = status + ZCV.m.myInventoryData.GetItemOwnCount(this.myInventoryData.itemType, this.myInventoryData.subType).ToString() + "[FFFFFF] / 1[-]";
            this.itemSprite[(int)eSETUPGRADE.SCROLL].spriteName = InventoryData.GetItemKey(this.myInventoryData);

            // The price is keyed by the squad tier and the next active skill level, the same level
            // used for the requirement key.
            this.totalPrice = manualParser.GetPurchasePrice(DataInfo.GetTierLevel(mysquadInfo.squad.squad), mysquadInfo.squad.activeList[0].level + 1);
            this.lbl_Price.text = string.Format("{0:#,##0.##}", totalPrice);       // 가격

            // Slot i shows reqItemInfo[i - 1] while i is at most reqItemInfo.Length. Example: 2
            // requirements and 4 frames show slots 1 and 2 and hide slot 3. Status is reset to
            // green for each slot.
            for (int i = 1; i < this.frame_Base.Length; ++i)
            {
                int itemInfoIndex = i - 1;

                status = "[00FF00]";
                
                if (i < this.reqItemInfo.Length + 1)
                {
                    this.frame_Base[i].SetActive(true);
                    this.itemTitle[i].gameObject.SetActive(true);
                    this.itemStatus[i].gameObject.SetActive(true);
                    this.itemSprite[i].gameObject.SetActive(true);

                    this.itemSprite[i].spriteName = InventoryData.GetItemKey(eITEM.MATERIAL, this.reqItemInfo[itemInfoIndex].itemIndex);
                    
                    // Any requirement the inventory cannot cover turns its line red and disables
                    // the confirm button.
                    if (ZCV.m.myInventoryData.GetItemOwnCount(eITEM.MATERIAL, this.reqItemInfo[itemInfoIndex].itemIndex) < this.reqItemInfo[itemInfoIndex].count)
                    {
                        this.isUpgradeAble = false;
                        status = "[FF0000]";
                    }

                    this.itemStatus[i].text = status + ZCV.m.myInventoryData.GetItemOwnCount(eITEM.MATERIAL, this.reqItemInfo[itemInfoIndex].itemIndex).ToString() + "[-][FFFFFF] / " + this.reqItemInfo[itemInfoIndex].count.ToString();
                    this.itemTitle[i].text = Localization.Get(((eMATERIAL)this.reqItemInfo[itemInfoIndex].itemIndex).ToString());
                }
                else
                {
                    this.frame_Base[i].SetActive(false);
                    this.itemTitle[i].gameObject.SetActive(false);
                    this.itemStatus[i].gameObject.SetActive(false);
                    this.itemSprite[i].gameObject.SetActive(false);
                }
            }

            if (isUpgradeAble == true)
            {
                this.menuButton.normalSprite = "UpgradePopup_SkillBtn";
                this.menuButton.isEnabled = true;
                this.menuButton.GetComponent<UISprite>().spriteName = "UpgradePopup_SkillBtn";
                this.statusLabel.text = Localization.Get("CAN_SKILL_UPGRADE");
            }
            else
            {
                this.menuButton.normalSprite = "UpgradePopup_SkillBtnDisable";
                this.menuButton.isEnabled = false;
                this.menuButton.GetComponent<UISprite>().spriteName = "UpgradePopup_SkillBtnDisable";
                this.statusLabel.text = Localization.Get("NEED_MORE_MATERIAL");
            }
        }
    }
    
    /// <summary>
    /// Copies each child of the given squad object into the matching holder under squadObjects. The
    /// squad object must have at least as many children as there are holders. Earlier copies are
    /// removed first. The removal is tested only on holder 0 and then assumes every holder has a
    /// first child. DestroyImmediate is used so the removed children are gone before the new copies
    /// are added.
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
        
        // The popup is activated before StartCoroutine below, because Unity cannot start a
        // coroutine on an inactive object.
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
                    // Later renderers get lower sorting orders, so they draw behind earlier ones.
                    renderChildren[i].sortingOrder = POPUP_SORTING_ORDER + YAXIS_SORTING_UNIT - i;
                }
            }
        }
        this.tempAnimator = this.squadObjects.GetComponentsInChildren<Animator>();
        
        StartCoroutine(UnitAnimGap());
    }
    
    /// <summary>
    /// Works through the animators one at a time. It pauses each one, waits a random 0 to 0.3
    /// seconds, then resumes it. The waits add up, so each unit's animation ends up at a different
    /// phase.
    /// </summary>
    IEnumerator UnitAnimGap()
    {
        for (int i = 0; i < this.tempAnimator.Length; ++i)
        {
            this.tempAnimator[i].speed = 0.0f;
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.0f, 0.3f));
                    
            this.tempAnimator[i].speed = 1.0f;
        }
    }

    /// <summary>
    /// A confirm click charges gold through BuyProcess, and nothing changes if that fails. The
    /// progress popup is set up before UseManual or UseLicense runs, so it receives the pre-upgrade
    /// skill level and slot addons. Cancel or Close only hides the popup. After a purchase, the
    /// copied units are removed, the sell and selection popups are closed, and the inventory is
    /// reloaded.
    /// </summary>
    public override void OnButtonClick(GameObject senderObject)
    {
        UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BUTTON_CLICK);
        
        Debug.Log(senderObject.name);

        // Read before any upgrade is applied, so the addon snapshot reflects the old slots.
        int slotCount = mysquadInfo.squad.GetSlotCount();
        bool isBuy = false;

        if (senderObject.name.CompareTo("Button_Upgrade") == 0)
        {
            if (isSkillUpgrade)
            {
                if (MSing.m.layerController.goldRubyRunLayer.BuyProcess(eNET_GAMEDATA.GOLD, this.totalPrice))
                {
                    isBuy = true;
                    
                    // Passes the active skill level before UseManual raises it.
                    MSing.m.inventoryLayer.popup_UpgradeProgress.SetSkillUpgradeProgress(mysquadInfo, mysquadInfo.squad.activeList[0].level);
                    UseManual();
                    ZCV.m.squadData.SaveData();
                }
            }
            else
            {
                if (MSing.m.layerController.goldRubyRunLayer.BuyProcess(eNET_GAMEDATA.GOLD, this.totalPrice))
                {
                    isBuy = true;
                    
                    this.tempAddon = null;
                    // With zero slots, tempAddon stays null and the progress popup receives null.
                    if (0 < slotCount)
                    {
                        this.tempAddon = new eADDON[slotCount];
                        for (int i = 0; i < slotCount; ++i)
                        {
                            this.tempAddon[i] = mysquadInfo.squad.GetSlotAddon(i);
                        }
                    }

                    // An express license always reports a class change to the progress popup.
                    // Other licenses ask squadData, before UseLicense changes the level.
                    if (DataInfo.IsExpress((eLICENSE)myInventoryData.subType) == true)
                    {
                        MSing.m.inventoryLayer.popup_UpgradeProgress.SetClassUpgradeProgress(this.mysquadInfo, this.tempAddon, true);
                    }
                    else
                    {
                        MSing.m.inventoryLayer.popup_UpgradeProgress.SetClassUpgradeProgress(this.mysquadInfo, this.tempAddon, ZCV.m.squadData.CanGoNextClassAt(this.mysquadInfo.index)); 
                    }
                    
                    UseLicense();
                    ZCV.m.squadData.SaveData();
                }
            }
        }
        else if (senderObject.name.CompareTo("Button_Cancel") == 0 || senderObject.name.CompareTo("Button_Close") == 0)
        {
            this.gameObject.SetActive(false);
        }
        
        if (isBuy == true)
        {           
            // Same cleanup as in SetUnit, so the next opening starts with empty holders.
            if (this.squadObjects.transform.GetChild(0).childCount != 0)
            {
                for (int i = 0; i < this.squadObjects.transform.childCount; ++i)
                {
                    DestroyImmediate(this.squadObjects.transform.GetChild(i).GetChild(0).gameObject);
                }
            }
            
            MSing.m.inventoryLayer.inventory_Sell.gameObject.SetActive(false);
            MSing.m.inventoryLayer.DisablelectionPopup();
            MSing.m.inventoryLayer.Reload();
            
            this.gameObject.SetActive(false);
        }
    }

    #region License
    
    /// <summary>
    /// Applies a license to the clicked squad. An express license calls ExpressLevelUp. A license
    /// that reaches the next class raises the level and records the tier quest. A re-license
    /// records only its quest. The slot count then grows to the parser's count but never shrinks.
    /// Finally one license is removed, plus the materials built by SetBase unless the license is
    /// express, and the data is saved.
    /// </summary>
    void UseLicense()
    {
        LicenseParser parser = ZCV.m.xmlManager.GetLicenseParser();

        eLICENSE licenseIndex = (eLICENSE)this.myInventoryData.subType;
        
        int newMinLevel = parser.GetMinLevel(licenseIndex);
        int newSlotCount = parser.GetRandSlotCount(licenseIndex);


        // True for an express license, or when the squad level equals the license's minimum level.
        // Only then does the next-class branch raise the level.
        bool upgradeType = false;

        // Upgrade Type
        if (DataInfo.IsExpress(licenseIndex) == true)
        {
            upgradeType = true;
        }
        else
        {
            // 1. 타입 업을 하고 상태.
            ZDebug.Assert(ZCV.m.squadData.CanGoNextClassAt(this.mysquadInfo.index) || ZCV.m.squadData.CanReLicenseAt(this.mysquadInfo.index));

            // 2. 지금 타입 업을 하면서 새로운 최소 레벨과 부대 레벨이 같은가.
            if (this.mysquadInfo.squad.level == newMinLevel)
                upgradeType = true;
        }
        
        ZDebug.Assert(newSlotCount > 0);
        
        
        if (DataInfo.IsExpress(licenseIndex) == true)
        {
            ZCV.m.squadData.ExpressLevelUp(this.mysquadInfo.index, licenseIndex);
            ZCV.m.questManager.AddAchieve(eQUEST.USE_EXPRESS, 1);
        }
        else if (ZCV.m.squadData.CanGoNextClassAt(this.mysquadInfo.index) && upgradeType)
        {
            // The tier quest value is the license index + 2. For example, license 1 records 3.
            ZCV.m.questManager.SetAchieve(eQUEST.TIER_UP, ((int)licenseIndex) + 2);
            ZCV.m.squadData.AddLevelAt(this.mysquadInfo.index, true);
            Debug.Log("goNextClass");
        }
        else if (ZCV.m.squadData.CanReLicenseAt(this.mysquadInfo.index) == true)
        {
            ZCV.m.questManager.AddAchieve(eQUEST.RE_TIER_UP, 1);
            
            Debug.Log("RETIER");
        }

        
        // The previous slot count is read after any level change. Example: the parser gives 2
        // while the squad has 3, so 3 is kept. The parser gives 4 while the squad has 3, so the
        // count becomes 4 and the slot quest is counted.
        int previousSlotCount = ZCV.m.squadData.GetSquadInfo(this.mysquadInfo.index).GetSlotCount();
        if (newSlotCount <= previousSlotCount)
        {
            newSlotCount = previousSlotCount;
        }
        else
        {
            ZCV.m.questManager.AddAchieve(eQUEST.SLOT_EXT, 1);
        }

        ZCV.m.squadData.SetSlotCountAt(this.mysquadInfo.index, newSlotCount);
        ZCV.m.squadData.SaveData();
        
        // A count of -1 removes one copy of the used license from the inventory.
        ZCV.m.myInventoryData.AddItem(eITEM.LICENSE, this.myInventoryData.subType, -1, false);

        eLICENSE currLicense = (eLICENSE)this.myInventoryData.subType;
        // Express 일때는 라이센스 재료 아이템을 사용하지 않고 깔끔하게 올라간다. 
        if (DataInfo.IsExpress(currLicense) == false)
        {
            for (int i = 0; i < reqMaterialList.Count; ++i)
            {
                ZCV.m.myInventoryData.AddItem(eITEM.MATERIAL, (int)reqMaterialList[i].material, -reqMaterialList[i].count, false);
            }
        }
        
        ZCV.m.myInventoryData.SaveData();
        ZCV.m.questManager.SaveData();
        
        Debug.Log("SLOT: " + newSlotCount);
        // Refreshes the squad's entry in the squad management view after the data is saved.
        MSing.m.myManageSquadController.ReloadItem(this.mysquadInfo.index);
    }

    /// <summary>
    /// Raises the active skill by one level. At the maximum level it shows a toast and consumes
    /// nothing. When AddActiveLevelAt succeeds, it removes one manual and each material count
    /// listed in reqItemInfo, saves, and reports the new level with the tier to the quest manager.
    /// </summary>
    void UseManual()
    {
        if (ZCV.m.squadData.IsMaxActiveLevelAt(this.mysquadInfo.index) == true)
        {
            MSing.m.popup_Toast.SetToast(Localization.Get("REACHED_MAX_LEVEL"));
            return;
        }
        
        if (ZCV.m.squadData.AddActiveLevelAt(this.mysquadInfo.index) == true)
        {
            ZCV.m.squadData.SaveData();
            ZCV.m.myInventoryData.AddItem(eITEM.MANUAL, myInventoryData.subType, -1, false);
            
            for (int i = 0; i < this.reqItemInfo.Length; ++i)
            {
                ZCV.m.myInventoryData.AddItem(eITEM.MATERIAL, this.reqItemInfo[i].itemIndex, -this.reqItemInfo[i].count, false);
            }
            
            ZCV.m.myInventoryData.SaveData();
            int newLevel = ZCV.m.squadData.GetActiveLevelAt(this.mysquadInfo.index);
            // The tier is shifted by one for the quest. For example, GetTier returning 0 is
            // reported as 1.
            int squadTier= ZCV.m.squadData.GetTier(this.mysquadInfo.index) + 1;
            
            ZCV.m.questManager.SetAchieve(eQUEST.ACTIVE_LEVELUP, newLevel, squadTier);
            Debug.LogError(squadTier + " : " + newLevel);
            Debug.Log("Use Manual done for Active Skill");
        }
    }
    
    #endregion    
}
