/*
 * Shows one chapter of the selected world as stage buttons plus a hidden pirate button, and sets
 * each button's sprite, stars and enabled state from saved progress. Initialize resets the popups,
 * asks the chapter parser manager for chapter data with UpdateUIButtonFinal as the callback, and
 * draws the connecting lines in ButtonReposition. It then either shows the trans popup or runs the
 * post-clear chain: CheckNextState handles the new-world popup, unlock popups, hero encounter and
 * first pirate opening. Stage and pirate clicks may play a dialog first, then BattleReadyProcess
 * pushes the battle-ready layer one frame later, using the stage kept in tempButtonStageIndex.
 */
using UnityEngine;
using System.Collections;

public class StageMapLayer : ZLayer
{
    /// <summary>
    /// ButtonReposition places slots 0 to 9 into this array, and UpdateUIButtonFinal gives the last
    /// entry boss sprites.
    /// </summary>
    public StageButton[] btnStages;
    /// <summary>
    /// Fills layout slot 10; Initialize routes its clicks to PirateStage instead of OnButtonClick.
    /// </summary>
    public StageButton btnHidden;
    public UIPanel uiPanel;
    public TweenAlpha tweenAlpha;
    public GameObject popup_Trans;
    public GameObject popup_Pirate;
    public Popup_HeroEncounter popup_HeroEncounter;
    public Popup_NewWorld popup_NewWorld;

    private WorldMapLayer worldmapLayer;
    public bool isReady;
    /// <summary>
    /// True only when the saved pirate status of this chapter is PIRATE_OPEN, as set by
    /// UpdateUIButtonFinal.
    /// </summary>
    private bool pirateAble;
    /// <summary>
    /// True when the chapter's pirate stage is PIRATE_CLEAR; PirateStage then shows a toast instead
    /// of starting the stage.
    /// </summary>
    private bool pirateAble_Clear;
    /// <summary>
    /// Pirate stage index is chapterIndex * 10, so chapter 2 gives 20, the same index as that
    /// chapter's first regular stage.
    /// </summary>
    private int pirateStage;
    private ChapterObstacleParser chapterParser;
    /// <summary>
    /// Stage chosen by the last click or forced advance; BattleReadyProcess_Final copies it into
    /// ZCV.m.stageIndex one frame after the click.
    /// </summary>
    private int tempButtonStageIndex;

    /// <summary>
    /// Layout slot count: slots 0 to 9 go to btnStages and slot 10 (HIDDEN_STAGE) goes to
    /// btnHidden.
    /// </summary>
    private readonly int MAX_STAGE = 11;
    private readonly int HIDDEN_STAGE = 10;


    /// <summary>
    /// MAX means no hero encounter is pending; Button_Yes and Button_No set it back to MAX.
    /// </summary>
    eHEROPREFAB heroEncounter = eHEROPREFAB.MAX;
    private readonly string STR_PIRATE_FX = "Pirate FX";

    public override void Initialize()
    {
        // isReady stays false until the whole setup has run, including a CheckNextState call that
        // happens right away.
        this.isReady = (false);
        base.Initialize();

        this.popup_HeroEncounter.gameObject.SetActive(false);
        this.popup_NewWorld.gameObject.SetActive(false);

        // The pirate effect starts hidden; StartPirateFX shows it for two seconds, and only when a
        // pirate stage first opens.
        btnHidden.pirateEffect.SetActive(false);

        if (this.worldmapLayer == null)
        {
            this.worldmapLayer = MSing.m.layerController.GetLayerRef(eLAYER.WORLDMAP) as WorldMapLayer;
        }

        // Registers this instance globally only if no other one is registered yet.
        if (MSing.m.stageMapLayer == null)
            MSing.m.stageMapLayer = this;

        // The panel starts fully transparent, and tweenAlpha is rewound and played forward to fade
        // it in.
        uiPanel.alpha = 0.0f;
        popup_Trans.SetActive(false);
        popup_Pirate.SetActive(false);

        // The button state is filled in by UpdateUIButtonFinal whenever the chapter parser manager
        // invokes it, so it may arrive after this method returns.
        this.UpdateUIButton();
        this.ButtonReposition();

        tweenAlpha.ResetToBeginning();
        tweenAlpha.PlayForward();
        _layerController.AddCoLayer(eLAYER.HUD);

        UIEventListener.Get(btnHidden.gameObject).onClick = PirateStage;
        Debug.Log("Is Event Stage? : " + ZCV.m.isTransStage);
        // On a trans event stage only the popup is shown; the post-clear chain waits until
        // Button_GoHome is pressed.
        if (ZCV.m.isTransStage)
        {
            popup_Trans.SetActive(true);
        }
        else
        {
            // A forced advance tries the dialog for stage stageIndex + 1. If StartDialog returns
            // false, CheckNextState runs at once; otherwise it runs as the dialog callback.
            // Setting dialogForceIgnore makes the next stage click skip its dialog. If
            // dialogForceIgnore is already true, neither the dialog nor CheckNextState runs.
            if (ZCV.m.forceNextStageEnter)
            {
                ZCV.m.forceNextStageEnter = false;
                if (MSing.m.dialogForceIgnore == false)
                {
                    ZCV.m.stageType = eSTAGETYPE.stage;
                    tempButtonStageIndex = ZCV.m.stageIndex + 1;
                    if (MSing.m.layerController.dialogManager.StartDialog(ZCV.m.gameData.GetSelectWorld(), ZCV.m.stageType, tempButtonStageIndex, ScriptParser.eSCRIPTLAYER.WORLDMAP, CheckNextState, true) == false)
                    {
                        CheckNextState();
                    }
                    MSing.m.dialogForceIgnore = true;
                }
            }
            else
            {
                CheckNextState();
            }
        }
        this.isReady = true;
    }

    /// <summary>
    /// A pending new world shows its popup and ends the chain. Otherwise at most one unlock popup
    /// appears, with the mage unlock checked before the rogue unlock, followed by the hero
    /// encounter popup and then the pirate check.
    /// </summary>
    void CheckNextState()
    {
        if (CheckNewWorld() == false)
        {
            if (ZCV.m.isMageUnlock == true)
            {
                ZCV.m.isMageUnlock = false;
                MSing.m.popupManager.AddPopupButton(PopupManager.BUTTON.OK, Localization.Get("MAGE_UNLOCK"));
            }
            else if (ZCV.m.isRogueUnlock == true)
            {
                ZCV.m.isRogueUnlock = false;
                MSing.m.popupManager.AddPopupButton(PopupManager.BUTTON.OK, Localization.Get("ROGUE_UNLOCK"));
            }

            if (ZCV.m.isHeroEncounter)
            {
                this.heroEncounter = ZCV.m.encounterHero;
                this.popup_HeroEncounter.Initialize(this.heroEncounter);
            }
            CheckFirstPirateStage();
        }
    }

    /// <summary>
    /// Returns true and opens the new-world popup whenever ZCV.m.newWorld holds any value other
    /// than MAX.
    /// </summary>
    bool CheckNewWorld()
    {
        bool re = false;
        if (ZCV.m.newWorld != eWORLD.MAX)
        {
            re = true;
            popup_NewWorld.Initialize(ZCV.m.newWorld);
        }
        return re;
    }

    /// <summary>
    /// Moves the status from PIRATE_FIRST_OPEN to PIRATE_OPEN and saves it, so the opening effect
    /// plays only once per chapter. UpdateUIButton then redraws the hidden button as open.
    /// </summary>
    void CheckFirstPirateStage()
    {
        int stage = (this._layerController.chapterIndex * 10);
        pirateStage = stage;
        if (ZCV.m.myStageClearDataManager.GetStagePirateClear(ZCV.m.gameData.GetSelectWorld(), pirateStage) == ePIRATESTAGE_STATUS.PIRATE_FIRST_OPEN)
        {
            ZCV.m.myStageClearDataManager.SetStagePirate(ZCV.m.gameData.GetSelectWorld(), pirateStage, ePIRATESTAGE_STATUS.PIRATE_OPEN);
            ZCV.m.myStageClearDataManager.SaveData(null);
            UpdateUIButton();
            StartCoroutine(StartPirateFX());
        }
    }
    IEnumerator StartPirateFX()
    {
        btnHidden.pirateEffect.SetActive(true);
        btnHidden.pirateAnim.Play(STR_PIRATE_FX);
        yield return new WaitForSeconds(2.0f);

        // The effect is hidden after two seconds only if the button is still active in the
        // hierarchy.
        if (btnHidden.gameObject.activeInHierarchy)
        {
            btnHidden.pirateEffect.SetActive(false);
        }

    }

    /// <summary>
    /// Places every slot from DataInfo, then sizes and orients the line of each button from slot 1
    /// on so that it reaches back to the previous button. The hidden button's line connects from
    /// btnStages[7] instead of slot 9.
    /// </summary>
    private void ButtonReposition()
    {
        int j = 0;

        for (j = 0; j < MAX_STAGE; ++j)
        {
            if (j < HIDDEN_STAGE) btnStages[j].transform.localPosition = DataInfo.GetStagePositon(this._layerController.chapterIndex, j);
            else btnHidden.transform.localPosition = DataInfo.GetStagePositon(this._layerController.chapterIndex, j);

            if (j != 0)
            {
                UI2DSprite line;
                Vector3 prevBtnPos = new Vector3();
                Vector3 nowBtnPos = new Vector3();

                // Default line thickness is 16, and the hidden button's line uses 24. For a
                // horizontal line, width becomes the length and height stays the thickness; a
                // vertical line is the other way round.
                int pivotWidth = 16;
                int pivotHeight = 16;

                if (j == HIDDEN_STAGE)
                {
                    line = btnHidden.btnLine;

                    prevBtnPos = btnStages[7].transform.localPosition;
                    nowBtnPos = btnHidden.transform.localPosition;
                    pivotWidth = 24;
                    pivotHeight = 24;
                }
                else
                {
                    line = btnStages[j].btnLine;
                    prevBtnPos = btnStages[j - 1].transform.localPosition;
                    nowBtnPos = btnStages[j].transform.localPosition;
                }

                // Rotation is cleared on every pass so that an axis-aligned line does not keep an
                // angle from an earlier layout.
                line.transform.localRotation = Quaternion.Euler(Vector3.zero);


                Vector3 gap = new Vector3();
                gap.z = 0.0f;

                UIWidget.Pivot pivot = UIWidget.Pivot.Center;

                bool rotFlag = false;

                if (prevBtnPos.x == nowBtnPos.x)
                {
                    gap.x = 0.0f;
                    gap.y = nowBtnPos.y - prevBtnPos.y;
                }
                else if (prevBtnPos.y == nowBtnPos.y)
                {
                    gap.x = nowBtnPos.x - prevBtnPos.x;
                    gap.y = 0.0f;
                }
                else
                {
                    // Diagonal case: LookRotation uses Vector3.back as up. Zeroing the x and y
                    // parts keeps only z and w, so the line turns in the screen plane. The length
                    // is a fixed 220, not the distance between buttons, and world rotation is set
                    // here instead of local.
                    Vector3 normal = prevBtnPos - nowBtnPos;


                    Quaternion lookRot = Quaternion.LookRotation(nowBtnPos - prevBtnPos, Vector3.back);

                    pivot = UIWidget.Pivot.Top;
                    pivotHeight = 220;
                    lookRot.x = 0.0f;
                    lookRot.y = 0.0f;
                    line.transform.rotation = lookRot;
                    rotFlag = true;
                }

                // Example: prev (0,0) and now (0,100) give gap.y 100, pivot Top and height 100, so
                // the line hangs down from this button to the previous one. Prev x 0 and now x 150
                // give pivot Right and width 150, so the line extends left.
                if (rotFlag == false)
                {
                    if (gap.x == 0.0f)
                    {
                        pivotHeight = (int)gap.y;
                        pivot = UIWidget.Pivot.Top;

                        if (gap.y < 0.0f)
                        {
                            pivot = UIWidget.Pivot.Bottom;
                            pivotHeight = (int)(gap.y * -1.0f);
                        }
                    }
                    else if (gap.y == 0.0f)
                    {
                        pivot = UIWidget.Pivot.Right;
                        pivotWidth = (int)gap.x;

                        if (gap.x < 0.0f)
                        {
                            pivot = UIWidget.Pivot.Left;
                            pivotWidth = (int)(gap.x * -1.0f);
                        }
                    }
                }
                line.pivot = pivot;
                line.height = pivotHeight;
                line.width = pivotWidth;
                // Resetting to local zero puts the pivot point on the owning button's centre, so
                // the pivot choice sets the direction in which the line extends.
                line.transform.localPosition = Vector3.zero;
            }

        }
    }


    void TransStage()
    {

    }

    /// <summary>
    /// Regular clicks go through OnButtonClick; this handler serves only btnHidden. Its stageIndex
    /// was set to pirateStage by UpdateUIButtonFinal.
    /// </summary>
    public void PirateStage(GameObject senderObject)
    {
        //Do you have pirate key?
        bool isHaveKey = true;

        if (isHaveKey)
        {
            if (pirateAble_Clear == false)
            {
                tempButtonStageIndex = 0;
                MSing.m.tempWorld = ZCV.m.gameData.GetSelectWorld();
                StageButton stageButton = btnHidden;
                Debug.Log("oneStageButton.stageIndex : " + stageButton.stageIndex);
                ZCV.m.stageType = eSTAGETYPE.pirate;
                tempButtonStageIndex = stageButton.stageIndex;

                // As with stage clicks, a false result from StartDialog means no dialog plays, so
                // BattleReadyProcess runs at once; otherwise it runs as the dialog callback.
                if (MSing.m.layerController.dialogManager.StartDialog(ZCV.m.gameData.GetSelectWorld(), ZCV.m.stageType,
                    stageButton.stageIndex, ScriptParser.eSCRIPTLAYER.WORLDMAP, BattleReadyProcess, true) == false)
                {
                    BattleReadyProcess();
                }
            }
            else
            {
                MSing.m.popup_Toast.SetToast(Localization.Get("CLEAR_PIRATE_STAGE"));
            }
        }
        else
        {
            MSing.m.popup_Toast.SetToast("Clear Stage 8.");
        }
    }

    /// <summary>
    /// Callback from the chapter parser manager. It sets the hidden button from its pirate status
    /// (open, clear, or unavailable), then sets every stage button's loot preview, stars, sprite
    /// and enabled state.
    /// </summary>
    void UpdateUIButtonFinal(XmlParserExt parser)
    {
        chapterParser = parser as ChapterObstacleParser;

        int stage = (this._layerController.chapterIndex * 10);
        pirateStage = stage;
        pirateAble = false;
        pirateAble_Clear = false;
        if (ZCV.m.myStageClearDataManager.GetStagePirateClear(ZCV.m.gameData.GetSelectWorld(), pirateStage) == ePIRATESTAGE_STATUS.PIRATE_OPEN)
        {
            pirateAble = true;
        }

        btnHidden.btnStage.isEnabled = pirateAble;
        btnHidden.stageIndex = pirateStage;

        if (pirateAble)
        {
            btnHidden.btnStage.GetComponent<UISprite>().spriteName = "StageBtn_CurrentStage_Pirates";
            btnHidden.btnStage.normalSprite = "StageBtn_CurrentStage_Pirates";
        }
        else if (ZCV.m.myStageClearDataManager.GetStagePirateClear(ZCV.m.gameData.GetSelectWorld(), pirateStage) == ePIRATESTAGE_STATUS.PIRATE_CLEAR)
        {
            btnHidden.btnStage.GetComponent<UISprite>().spriteName = "StageBtn_Clear_Pirates";
            btnHidden.btnStage.normalSprite = "StageBtn_Clear_Pirates";
            pirateAble_Clear = true;
            // A cleared pirate button stays enabled so that clicks reach PirateStage, which
            // answers with the clear toast.
            btnHidden.btnStage.isEnabled = pirateAble_Clear;
        }
        else
        {
            btnHidden.btnStage.GetComponent<UISprite>().spriteName = "StageBtn_Unavailable_Pirates";
            btnHidden.btnStage.normalSprite = "StageBtn_Unavailable_Pirates";
        }

        eWORLD currWorld = ZCV.m.gameData.GetSelectWorld();

        for (int i = 0; i < btnStages.Length; i++)
        {
            // Stage index is chapterIndex * 10 + i, so chapter 1, slot 3 is stage 13.
            int tempStage = (this._layerController.chapterIndex * 10) + i;
            btnStages[i].stageIndex = tempStage;
            btnStages[i].stageIndexSprite.gameObject.SetActive(false);

            // The slot shows the loot preview from the parser, or SetItem(null) clears it when the
            // parser has none.
            if (chapterParser.GetShowData(i) != null)
            {
                LootData common = chapterParser.GetShowData(i);
                btnStages[i].SetItem(common);
            }

            else
            {
                btnStages[i].SetItem(null);
            }
            #region
            // In the world holding current progress, stages below GetStage are cleared with stars,
            // the stage equal to it is current and shows the number i + 1, and later stages are
            // locked. The last slot gets boss sprites when cleared or locked, but not when
            // current.
            if (currWorld == ZCV.m.gameData.GetWorld())
            {
                btnStages[i].TurnOnStar(false);

                if (tempStage < ZCV.m.gameData.GetStage(currWorld))
                {
                    btnStages[i].TurnOnStar(true);
                    btnStages[i].SetStar(ZCV.m.myStageClearDataManager.GetStageStar(ZCV.m.gameData.GetSelectWorld(), stage + i));
                    btnStages[i].btnStage.isEnabled = true;
                    btnStages[i].btnStage.normalSprite = "StageBtn_Clear_" + currWorld.ToString();
                    btnStages[i].GetComponent<UISprite>().spriteName = "StageBtn_Clear_" + currWorld.ToString();

                    if (i == btnStages.Length - 1)
                    {
                        btnStages[i].btnStage.normalSprite = "StageBtn_Clear_" + currWorld.ToString() + "_Boss";
                        btnStages[i].GetComponent<UISprite>().spriteName = "StageBtn_Clear_" + currWorld.ToString() + "_Boss";
                    }
                }

                else if (tempStage == ZCV.m.gameData.GetStage(currWorld))
                {
                    btnStages[i].btnStage.isEnabled = true;
                    btnStages[i].stageIndexSprite.gameObject.SetActive(true);
                    btnStages[i].stageIndexSprite.spriteName = (i + 1).ToString();
                    btnStages[i].btnStage.normalSprite = "StageBtn_CurrentStage_" + currWorld.ToString();
                    btnStages[i].GetComponent<UISprite>().spriteName = "StageBtn_CurrentStage_" + currWorld.ToString();

                }
                else
                {
                    btnStages[i].btnStage.isEnabled = false;
                    btnStages[i].btnStage.normalSprite = "StageBtn_Unavailable_" + currWorld.ToString();
                    btnStages[i].GetComponent<UISprite>().spriteName = "StageBtn_Unavailable_" + currWorld.ToString();

                    if (i == btnStages.Length - 1)
                    {
                        btnStages[i].btnStage.normalSprite = "StageBtn_Boss_" + currWorld.ToString();
                        btnStages[i].GetComponent<UISprite>().spriteName = "StageBtn_Boss_" + currWorld.ToString();
                    }
                }
            }
            else
            {
                // Any other world is treated as fully cleared, so every stage there is enabled and
                // shows its stars.
                btnStages[i].TurnOnStar(true);
                btnStages[i].SetStar(ZCV.m.myStageClearDataManager.GetStageStar(ZCV.m.gameData.GetSelectWorld(), stage + i));
                btnStages[i].btnStage.isEnabled = true;
                btnStages[i].btnStage.normalSprite = "StageBtn_Clear_" + currWorld.ToString();
                btnStages[i].GetComponent<UISprite>().spriteName = "StageBtn_Clear_" + currWorld.ToString();

                if (i == btnStages.Length - 1)
                {
                    btnStages[i].btnStage.normalSprite = "StageBtn_Clear_" + currWorld.ToString() + "_Boss";
                    btnStages[i].GetComponent<UISprite>().spriteName = "StageBtn_Clear_" + currWorld.ToString() + "_Boss";
                }
            }
            #endregion
        }
        // Once the chapter is drawn, the world map's level select popup is closed if it is open.
        if (this.worldmapLayer != null)
        {
            if (this.worldmapLayer.popup_LevelSelect.gameObject.activeInHierarchy)
                this.worldmapLayer.popup_LevelSelect.gameObject.SetActive(false);
        }
    }

    public void UpdateUIButton()
    {
        // The layer is activated before the request, and the callback then writes into these
        // buttons.
        if (this.gameObject.activeInHierarchy == false)
            this.gameObject.SetActive(true);
        ZCV.m.chapterParserManager.GetChapterParser(eSTAGETYPE.stage, ZCV.m.gameData.GetSelectWorld(),
            this._layerController.chapterIndex, UpdateUIButtonFinal);
    }

    /// <summary>
    /// Dispatches on the sender's GameObject name. Any name not listed falls through to the last
    /// branch, which expects a StageButton component on the sender.
    /// </summary>
    public override void OnButtonClick(GameObject senderObject)
    {
        UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BUTTON_CLICK);
        if (senderObject.name.CompareTo("Button_back") == 0)
        {
            base.OnButtonClick(senderObject);
        }
        else if (senderObject.name.CompareTo("Button_GoHome") == 0)
        {
            // Closes the trans popup and resumes the same post-clear chain that Initialize skipped
            // for a trans event stage.
            ZCV.m.isTransStage = false;
            popup_Trans.SetActive(false);

            if (ZCV.m.forceNextStageEnter)
            {
                ZCV.m.forceNextStageEnter = false;
                if (MSing.m.dialogForceIgnore == false)
                {
                    ZCV.m.stageType = eSTAGETYPE.stage;
                    tempButtonStageIndex = ZCV.m.stageIndex + 1;
                    if (MSing.m.layerController.dialogManager.StartDialog(ZCV.m.gameData.GetSelectWorld(), ZCV.m.stageType, tempButtonStageIndex, ScriptParser.eSCRIPTLAYER.WORLDMAP, CheckNextState, true) == false)
                    {
                        CheckNextState();
                    }
                    MSing.m.dialogForceIgnore = true;
                }
            }
            else
            {
                CheckNextState();
            }
        }
        else if (senderObject.name.CompareTo("Button_GoBig") == 0)
        {
            // Enters the trans stage directly with the current ZCV.m.stageIndex, without the
            // loading indicator or the one-frame delay of BattleReadyProcess.
            ZCV.m.stageType = eSTAGETYPE.trans;
            ZCV.m.playStageInfo = ZCV.m.chapterParserManager.GetStageInfo(ZCV.m.stageIndex);
            worldmapLayer.ResetCameraPos();
            _layerController.PushLayer(eLAYER.BATTLE_READY, worldmapLayer, false, false);
            _layerController.RemoveCoLayer(eLAYER.STAGEMAP);
            Debug.Log("Trans event Stage Start");
        }
        else if (senderObject.name.CompareTo("Button_heroTest") == 0)
        {
        }
        else if (senderObject.name.CompareTo("Button_Yes") == 0)
        {
            // Looks up the buy template from the hero parser for the encountered hero's squad type
            // and star, stamps its prefab index, then adds and saves the hero.
            eSQUADTYPE sType = PrefabInfo.GetSquadType(this.heroEncounter);
            eHEROSTAR hStar = PrefabInfo.GetStar(this.heroEncounter);
            SquadInfo buySquadInfo = new SquadInfo();
            buySquadInfo = ZCV.m.xmlManager.GetHeroParser(sType, hStar).GetBuySquadInfo();
            buySquadInfo.prefabIndex = (int)this.heroEncounter;

            ZCV.m.heroData.AddHero(buySquadInfo, true);
            ZCV.m.heroData.SaveData(null);

            this.heroEncounter = eHEROPREFAB.MAX;
            ZCV.m.isHeroEncounter = false;
            this.popup_HeroEncounter.gameObject.SetActive(false);
            // Same forced-advance handling as in Initialize; otherwise the chain continues with
            // CheckNextState.
            if (ZCV.m.forceNextStageEnter)
            {
                ZCV.m.forceNextStageEnter = false;
                if (MSing.m.dialogForceIgnore == false)
                {
                    ZCV.m.stageType = eSTAGETYPE.stage;
                    tempButtonStageIndex = ZCV.m.stageIndex + 1;
                    if (MSing.m.layerController.dialogManager.StartDialog(ZCV.m.gameData.GetSelectWorld(), ZCV.m.stageType, tempButtonStageIndex, ScriptParser.eSCRIPTLAYER.WORLDMAP, CheckNextState, true) == false)
                    {
                        CheckNextState();
                    }
                    MSing.m.dialogForceIgnore = true;
                }
            }
            else
            {
                CheckNextState();
            }
        }
        else if (senderObject.name.CompareTo("Button_No") == 0)
        {
            // Discards the encounter without adding a hero. Without forceNextStageEnter this
            // branch does not call CheckNextState.
            this.heroEncounter = eHEROPREFAB.MAX;
            ZCV.m.isHeroEncounter = false;
            this.popup_HeroEncounter.gameObject.SetActive(false);
            if (ZCV.m.forceNextStageEnter)
            {
                ZCV.m.forceNextStageEnter = false;
                if (MSing.m.dialogForceIgnore == false)
                {
                    ZCV.m.stageType = eSTAGETYPE.stage;
                    tempButtonStageIndex = ZCV.m.stageIndex + 1;
                    if (MSing.m.layerController.dialogManager.StartDialog(ZCV.m.gameData.GetSelectWorld(), ZCV.m.stageType, tempButtonStageIndex, ScriptParser.eSCRIPTLAYER.WORLDMAP, CheckNextState, true) == false)
                    {
                        CheckNextState();
                    }
                    MSing.m.dialogForceIgnore = true;
                }
            }
        }
        else if (senderObject.name.CompareTo("Button_OK") == 0)
        {
            // Switches the selection to the new world, clears the pending world so CheckNewWorld
            // stops firing, resets the camera position, refreshes the world map and hides this
            // layer.
            ZCV.m.gameData.SetSelectWorld(ZCV.m.newWorld);
            ZCV.m.newWorld = eWORLD.MAX;
            ZCV.m.lastCameraPos = 0;
            MSing.m.layerController.worldmapLayer.UpdateUIButton();
            this.gameObject.SetActive(false);
        }
        else
        {
            StageButton stageButton = senderObject.GetComponent<StageButton>();
            Debug.Log("oneStageButton.stageIndex : " + stageButton.stageIndex);
            ZCV.m.stageType = eSTAGETYPE.stage;
            tempButtonStageIndex = stageButton.stageIndex;
            // A dialog already played by a forced advance is not repeated: the flag is consumed
            // and the stage starts directly.
            if (MSing.m.dialogForceIgnore)
            {
                MSing.m.dialogForceIgnore = false;
                BattleReadyProcess();
            }
            else if (MSing.m.layerController.dialogManager.StartDialog(ZCV.m.gameData.GetSelectWorld(), ZCV.m.stageType,
               stageButton.stageIndex, ScriptParser.eSCRIPTLAYER.WORLDMAP, BattleReadyProcess, true) == false)
            {
                BattleReadyProcess();
            }

        }
    }

    IEnumerator BattleReadyProcess_Final()
    {
        // Waiting for the end of the frame lets the loading indicator turned on in
        // BattleReadyProcess render once before the layer push.
        yield return new WaitForEndOfFrame();
        MSing.m.isPVPMode = false;
        // The chosen stage becomes the global stage index only here, and its play info is looked
        // up from that index.
        ZCV.m.stageIndex = tempButtonStageIndex;
        ZCV.m.playStageInfo = ZCV.m.chapterParserManager.GetStageInfo(ZCV.m.stageIndex);
        worldmapLayer.ResetCameraPos();

        _layerController.PushLayer(eLAYER.BATTLE_READY, worldmapLayer, false, false);
        _layerController.RemoveCoLayer(eLAYER.STAGEMAP);
    }

    void BattleReadyProcess()
    {
        MSing.m.popupManager.SetLoadingEnable(true, -1);
        StartCoroutine(BattleReadyProcess_Final());
    }
}
