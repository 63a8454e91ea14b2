/*
 * Drives the top bar of resource labels, the run regeneration timer, resource spending and several
 * menu buttons. UpdateValue reformats the five resource counts from game data, and BuyProcess
 * spends one of them, then either saves and refreshes the labels or opens a purchase prompt
 * through AskPurchase. Once the global ready flag is set, a coroutine queries the store inventory,
 * and items in the Purchased state are consumed one at a time, with processingIndex and
 * hasPurchasedProcessSuccess shared across the consume callbacks. The feed reward flow stores its
 * result in rewardCallback and rewardNetCode from a callback, and a coroutine polls that flag
 * before showing the result popup.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Facebook.MiniJSON;
using SimpleJson;

public class GoldRubyRunLayer : ZLayer
{
    /// <summary>
    /// Indexes into the stored bool array of sound settings; MAX is used as the array length, so a
    /// new entry must go before it.
    /// </summary>
    private enum eSETTINGINFO
    {
        BG,
        SFX,
        VIB,
        MAX
    }
    
    public UISprite spriteUserImage;
    public UILabel lblTitle;
    public UIButton btnBack;

    public UILabel lblGold;
    public UILabel lblRuby;
    public UILabel lblRun;
    public UILabel lblFriendship;
    public UILabel lblFame;

    public UISlider commanderExp;
    public UILabel lblCommanderExp;
    public UILabel lblCommanderLevel;
    public UILabel lblCommanderName;

    public GameObject runTimerObject;
    public UILabel lbl_runTimer;

    public Popup_GNB_Setting popup_Setting;

    public GameObject popup_PurchaseProcess;
    public UILabel lbl_PurchaseDesc;

    public UILabel lblChat;
    public TweenAlpha tweenAlpha_Chat;

    /// <summary>
    /// Reused buffer for number formatting; each use resets Length to 0 before appending, so text
    /// from the previous label never carries into the next one.
    /// </summary>
    private StringBuilder strValueTemp = new StringBuilder();

    TimeSpan runTime;

    /// <summary>
    /// Purchases in the Purchased state from the last inventory query, consumed in list order;
    /// processingIndex points at the one whose consume call is in flight.
    /// </summary>
    private List<Purchase> unprocessedPurchaseList = new List<Purchase>();
    int processingIndex = 0;
    bool hasPurchasedProcessSuccess;

    /// <summary>
    /// Cleared before a reward request and set by RewardCallback; CheckCallBack polls it every
    /// frame.
    /// </summary>
    bool rewardCallback = false;
    eNETCODE rewardNetCode;

    public UIInput inputUsername;

    /// <summary>
    /// Formats each count with "N0", which adds group separators and drops decimals, e.g. 1234567
    /// becomes "1,234,567" under a culture that uses commas.
    /// </summary>
    public void UpdateValue()
    {
        strValueTemp.Length = 0;
        strValueTemp.AppendFormat("{0:N0}", ZCV.m.gameData.GetGold());
        lblGold.text = strValueTemp.ToString();

        strValueTemp.Length = 0;
        strValueTemp.AppendFormat("{0:N0}", ZCV.m.gameData.GetRuby());
        lblRuby.text = strValueTemp.ToString();

        strValueTemp.Length = 0;
        strValueTemp.AppendFormat("{0:N0}", ZCV.m.gameData.GetRun());
        lblRun.text = strValueTemp.ToString();

        strValueTemp.Length = 0;
        strValueTemp.AppendFormat("{0:N0}", ZCV.m.gameData.GetFriendship());
        lblFriendship.text = strValueTemp.ToString();

        strValueTemp.Length = 0;
        strValueTemp.AppendFormat("{0:N0}", ZCV.m.gameData.GetValor());
        lblFame.text = strValueTemp.ToString();
    }

    /// <summary>
    /// The guard keeps repeated calls from stacking several repeating invokes; once running,
    /// StartRunTimer fires after 1 second and then every half second.
    /// </summary>
    public void CheckRunTimer()
    {
        if(!IsInvoking("StartRunTimer"))
        {
            InvokeRepeating("StartRunTimer", 1f, 0.5f);
        }
    }

    void StartRunTimer()
    {
        // The timer is shown only while run is below the configured maximum; at or above it, the
        // timer objects are hidden.
        if (ZCV.m.gameData.GetRun() < ZCV.m.xmlManager.GetPlayInfoParser().GetPlayerRunMax())
        {
            runTimerObject.SetActive(true);
            lbl_runTimer.gameObject.SetActive(true);

            // The cast applies to the getter's result before multiplying by 60, so a value of 10
            // gives 600 seconds; the shop manager's value is added, and the sum is split into
            // minutes and seconds, e.g. 475 shows as 07:55.
            int runRespawnTime = (int)ZCV.m.xmlManager.GetPlayInfoParser().GetPlayerRunRespawnTime() * 60;
            int runSeconds = ZCV.m.shopItemManager.Get_Player_Run_Time();
            runRespawnTime += runSeconds;

            int mm = runRespawnTime / 60;
            int ss = runRespawnTime % 60;

            string tempStr = string.Format("{0:00}:{1:00}", mm, ss);
            lbl_runTimer.text = tempStr;

            // C# division and remainder truncate toward zero, so a sum at or below zero makes both
            // parts zero or negative, e.g. -61 gives mm -1 and ss -1, and InitRun is called.
            if(mm <= 0 && ss <= 0)
            {
                ZCV.m.shopItemManager.InitRun();
            }
        }
        else
        {
            runTimerObject.SetActive(false);
            lbl_runTimer.gameObject.SetActive(false);
        }

        // Labels refresh on every tick whether or not the timer is shown, so run changed elsewhere
        // appears within half a second.
        UpdateValue();
    }

    /// <summary>
    /// Opens the purchase prompt naming the missing resource; the prompt's OK button pushes the
    /// shop layer. For VALOR the prompt is not opened: in a scene whose name contains "menu" an OK
    /// popup is shown instead, and in any other scene nothing is shown.
    /// </summary>
    void AskPurchase(eNET_GAMEDATA itemType)
    {
        // there are different case but now we use one messege
        if (itemType == eNET_GAMEDATA.RUN)
        {
            lbl_PurchaseDesc.text = string.Format(Localization.Get("PURCHASE_DESC"), Localization.Get("RUN"));
            popup_PurchaseProcess.SetActive(true);
        }
        else if(itemType == eNET_GAMEDATA.VALOR)
        {
            // 명성보고 구매는 아레나에서만
            if (Application.loadedLevelName.Contains("menu"))
            {
                popup_PurchaseProcess.SetActive(false);
                MSing.m.popupManager.AddPopupOK(Localization.Get("NEED_VALOR"), null);
            }
        }
        else
        {
            lbl_PurchaseDesc.text = string.Format(Localization.Get("PURCHASE_DESC"), Localization.Get(itemType.ToString()));
            popup_PurchaseProcess.SetActive(true);
        }
    }

    /// <summary>
    /// Deducts itemValue from the chosen resource only when the balance covers it, and returns true
    /// only on a deduction. A negative value returns false without a prompt, and zero succeeds and
    /// still saves. A type not handled here falls through to AskPurchase. E.g. 300 gold against a
    /// balance of 250 fails and opens the prompt, while against 500 it leaves 200.
    /// </summary>
    public bool BuyProcess(eNET_GAMEDATA itemType, int itemValue)
    {
        bool returnValue = false;

        if (itemValue < 0)
        {
            return false;
        }

        if (itemType == eNET_GAMEDATA.GOLD)
        {
            if (ZCV.m.gameData.GetGold() >= itemValue)
            {
                ZCV.m.gameData.AddGold(-itemValue);
                returnValue = true;
            }
        }
        else if (itemType == eNET_GAMEDATA.RUBY)
        {
            if (ZCV.m.gameData.GetRuby() >= itemValue)
            {
                ZCV.m.gameData.AddRuby(-itemValue);
                returnValue = true;
            }
        }
        else if (itemType == eNET_GAMEDATA.RUN)
        {
            if (ZCV.m.gameData.GetRun() >= itemValue)
            {
                ZCV.m.gameData.AddRun(-itemValue);
                returnValue = true;
            }
        }
        else if (itemType == eNET_GAMEDATA.VALOR)
        {
            if (ZCV.m.gameData.GetValor() >= itemValue)
            {
                ZCV.m.gameData.AddValor(-itemValue);
                returnValue = true;
            }
        }
        else if (itemType == eNET_GAMEDATA.FRIENDSHIP)
        {
            if (ZCV.m.gameData.GetFriendship() >= itemValue)
            {
                ZCV.m.gameData.AddFriendship(-itemValue);
                returnValue = true;
            }
        }

        if (returnValue == true)
        {
            // Saves before refreshing the labels, so the stored data matches what is shown.
            ZCV.m.gameData.SaveData(null);
            UpdateValue();
        }
        else
        {
            AskPurchase(itemType);
        }

        return returnValue;
    }

    /// <summary>
    /// Fills the bar with progress inside the current level from the experience table: with
    /// GetExp(level)=100, GetExp(level+1)=300 and current exp 250, maxExp is 200 and remainExp is
    /// 50, so value is 0.75 and the label shows "75%". At max level, the bar stays at 1 and the
    /// label shows "100%".
    /// </summary>
    public void UpdateCommanderValue()
    {
        StringBuilder strValueTemp = new StringBuilder();
        int level = ZCV.m.gameData.GetCommanderLevel();

        float value = 1f;
        if (ZCV.m.xmlManager.GetCommanderParser().IsMaxLevel(level) == false)
        {
            int maxExp = ZCV.m.xmlManager.GetCommanderParser().GetExp(level + 1) - ZCV.m.xmlManager.GetCommanderParser().GetExp(level);
            int remainExp = ZCV.m.xmlManager.GetCommanderParser().GetExp(level + 1) - ZCV.m.gameData.GetCommanderExp();
            value = 1.0f - (float)((float)remainExp / (float)maxExp);
        }
        strValueTemp.Length = 0;

        commanderExp.value = value;
        lblCommanderExp.text = Mathf.FloorToInt(value * 100f).ToString() + "%";

        strValueTemp.Length = 0;
        // Shows the stored level plus one, so a stored 0 appears as 1.
        strValueTemp.Append(level + 1);
        lblCommanderLevel.text = strValueTemp.ToString();
    }

    public void SetLayerTitle(string strTitle, bool backEnable)
    {
        lblTitle.text = strTitle;
        btnBack.gameObject.SetActive(backEnable);
    }

    /// <summary>
    /// Shows only messages whose target is "*" and whose sender is not this device's UDID;
    /// restarting the alpha tween from its beginning replays the fade for every new message.
    /// </summary>
    public void OnChat(JsonObject result)
    {
        JsonObject body = result["body"] as JsonObject;

        if (body["target"].ToString().CompareTo("*") == 0 &&
            body["from"].ToString().CompareTo(ZCV.m.zNetwork.GetUDID()) != 0)
        {
            lblChat.text = body["msg"].ToString();
            tweenAlpha_Chat.ResetToBeginning();
            tweenAlpha_Chat.enabled = true;
        }
    }    

    /// <summary>
    /// Hides the settings popup and the run timer, applies the stored sound settings, then starts
    /// CheckUsername, which waits for global readiness before doing its work.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        popup_Setting.gameObject.SetActive(false);
        runTimerObject.SetActive(false);

        SettingLoad();

        StartCoroutine(CheckUsername());
    }

    public void RefreshSprite()
    {
        spriteUserImage.spriteName = PrefabInfo.GetHeroThumbname(ZCV.m.myUserInfo.GetMyUserInfo().myHero);
    }

    /// <summary>
    /// Yields every frame until ZCV.isReady is set, because the user info and the SKU list are read
    /// from it. It then sets the name only if it is valid, starts the inventory query whose success
    /// callback runs the consume chain, and sets the hero thumbnail.
    /// </summary>
    IEnumerator CheckUsername()
    {
        // wait for myuser info load
        while (ZCV.isReady == false)
        {
            yield return null;
        }

        if (ZCV.m.myUserInfo.IsValidUsername())
        {
            lblCommanderName.text = ZCV.m.myUserInfo.GetUsername();
        }

        ZCV.m.iapManager.QueryInventory(ZCV.m.xmlManager.GetIAPParser().GetSKUList(),
            new OnQueryInventorySuccess(OnQueryInventorySuccessCB),
            new OnQueryInventoryError(OnQueryInventoryErrorCB));


        spriteUserImage.spriteName = PrefabInfo.GetHeroThumbname(ZCV.m.myUserInfo.GetMyUserInfo().myHero);
    }

    #region Consume Unprocess Purchase
    /// <summary>
    /// Resets the chain state and keeps only Purchased items, dropping canceled, refunded and other
    /// states; an empty result starts nothing.
    /// </summary>
    void OnQueryInventorySuccessCB(List<Purchase> purchases, List<string> skus)
    {
        Debug.Log("OnQueryInventorySuccessCB: ");
        processingIndex = 0;
        unprocessedPurchaseList.Clear();
        hasPurchasedProcessSuccess = false;

        for (int i = 0; i < purchases.Count; ++i)
        {
            Purchase purchase = purchases[i];
            switch (purchase.purchaseState)
            {
                case Purchase.PurchaseState.Purchased:
                    unprocessedPurchaseList.Add(purchase);
                    break;
                case Purchase.PurchaseState.Canceled:
                    break;
                case Purchase.PurchaseState.Refunded:
                    break;
                default:
                    break;
            }
        }

        StartUnprocessPurchase();
    }

    void OnQueryInventoryErrorCB(string error)
    {
        Debug.Log("OnQueryInventoryErrorCB: " + error);
    }

    /// <summary>
    /// Shows a loading popup and consumes the first item. Each consume result, success or error,
    /// leads to CheckNextUnprocessPurchase, so one failure does not stop the remaining items.
    /// </summary>
    void StartUnprocessPurchase()
    {
        if (unprocessedPurchaseList.Count > 0)
        {
            MSing.m.popupManager.AddLoading();

            processingIndex = 0;
            ZCV.m.iapManager.Consume(unprocessedPurchaseList[processingIndex].productId, new OnConsumeSuccess(OnCompleteConsumeSuccess), new OnConsumeError(OnCompleteConsumeError));
        }
    }

    void CheckNextUnprocessPurchase()
    {
        // Advances while a next item exists: with 3 items, indexes 0 and 1 advance, and after
        // index 2 the chain ends, shows the notice if the flag is set, and removes the loading
        // popup added in StartUnprocessPurchase.
        if (processingIndex < unprocessedPurchaseList.Count - 1)
        {
            processingIndex++;
            ZCV.m.iapManager.Consume(unprocessedPurchaseList[processingIndex].productId, new OnConsumeSuccess(OnCompleteConsumeSuccess), new OnConsumeError(OnCompleteConsumeError));
        }
        else
        {
            if (hasPurchasedProcessSuccess)
            {
                MSing.m.popupManager.AddPopupOK(Localization.Get("UNPROCESS_PURCHASE_RECEIVED"), null);
            }

            MSing.m.popupManager.RemoveLoading();
        }
    }

    public void OnCompleteConsumeSuccess(Purchase purchase)
    {
        Debug.Log("OnCompleteConsumeSuccess id: " + purchase.productId);
        // Finalizes the list entry at processingIndex; the purchase argument is only used for
        // logging.
        IAPManager.BuyRubyFinalize((unprocessedPurchaseList[processingIndex]));
        CheckNextUnprocessPurchase();
    }

    public void OnCompleteConsumeError(string error)
    {
        Debug.Log("OnCompleteConsumeError: " + error);
        CheckNextUnprocessPurchase();
    }
    #endregion   

    void SettingLoad()
    {
        // Reads an array of MAX entries that defaults to true; only the BG and SFX entries are
        // applied here.
        bool[] buffArray = PlayerPrefsX.GetBoolArray("UISOUND_SETTING", true, (int)eSETTINGINFO.MAX);
        UISoundSing.m.uiSoundManager.VolumeControl_BG(buffArray[(int)eSETTINGINFO.BG]);
        UISoundSing.m.uiSoundManager.VolumeControl_SFX(buffArray[(int)eSETTINGINFO.SFX]);
    }

    /// <summary>
    /// Dispatches on the sender's GameObject name after playing the click sound. Back is forwarded
    /// to the controller's top layer, so the active layer handles it.
    /// </summary>
    public override void OnButtonClick(GameObject senderObject)
    {
        UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BUTTON_CLICK);

        if (senderObject.name.CompareTo("Button_back") == 0)
        {
            _layerController.GetTopLayer().OnButtonClick(senderObject);
        }
        else if (senderObject.name.CompareTo("Button_gold") == 0)
        {
            StartShopLayer(eITEM.GOLD);
        }
        else if (senderObject.name.CompareTo("Button_ruby") == 0)
        {
            StartShopLayer(eITEM.RUBY);
        }
        else if (senderObject.name.CompareTo("Button_run") == 0)
        {
            StartShopLayer(eITEM.RUN);
        }
        else if (senderObject.name.CompareTo("Button_fame") == 0)
        {
            // The fame button opens the shop on the GENERAL tab.
            StartShopLayer(eITEM.GENERAL);
        }
        else if (senderObject.name.CompareTo("Button_Setting") == 0)
        {
            popup_Setting.Initialize();
        }
        
        else if(senderObject.name == "Button_OK")
        {
            popup_PurchaseProcess.SetActive(false);
            // Unlike StartShopLayer, this neither sets shopLayerStartTab nor checks whether the
            // shop is already on top.
            _layerController.PushLayer(eLAYER.SHOP, _layerController.GetTopLayer(), false, false);
        }
        else if (senderObject.name == "Button_Cancel")
        {
            popup_PurchaseProcess.SetActive(false);
        }

        else if (senderObject.name == "Button_TestFB")
        {
            // The loading popup's owner depends on the scene name: "menu" uses MSing, "game" uses
            // GS, and any other scene gets no popup.
            if (Application.loadedLevelName.Contains("menu"))
            {
                MSing.m.popupManager.AddLoading();
            }
            else if (Application.loadedLevelName.Contains("game"))
            {
                GS.m.popupManager.AddLoading();
            }

            // When logged in, the feed is posted at once; otherwise login runs first and posts
            // from its callback, and a failed login removes the loading popup for the current
            // scene.
            if (FB.IsLoggedIn)
            {
                ZCV.m.fbHandler.CallFBFeed(SendReward);
                
            }
            else
            {
                ZCV.m.fbHandler.CallFBLogin((FBResult result) =>
                    {
                        if (FB.IsLoggedIn)
                        {
                            ZCV.m.fbHandler.CallFBFeed(SendReward);
                        }
                        else if (Application.loadedLevelName.Contains("menu"))
                        {
                            MSing.m.popupManager.RemoveLoading();
                        }
                        else if (Application.loadedLevelName.Contains("game"))
                        {
                            GS.m.popupManager.RemoveLoading();
                        }
                    });
            }
        }
        else if (senderObject.name == "Button_TestFB_Logout")
        {
            if (FB.IsLoggedIn)
            {
                ZCV.m.fbHandler.CallFBLogout();
            }
        }
        else
        {
            
        }
    }

    /// <summary>
    /// Used as the feed callback. It builds a ruby reward from the configured amount, using 5 when
    /// that amount is zero or less, clears the flag before sending, adds a loading popup, and
    /// starts CheckCallBack to wait for the result.
    /// </summary>
    void SendReward()
    {
        InventoryData data = new InventoryData();
        data.itemType = eITEM.RUBY;
        data.subType = 0;
        data.count = ZUtil.GetValue(ZCV.m.xmlManager.GetPlayInfoParser().GetFacebookReward_Ruby());
        if(data.count <= 0)
        {
            data.count = 5;
        }

        rewardCallback = false;
        ZCV.m.rewardManager.Reward(data, Localization.Get("FACEBOOK_FEED"), null, RewardCallback);

        if (Application.loadedLevelName.Contains("menu"))
        {
            MSing.m.popupManager.AddLoading();
        }
        else if (Application.loadedLevelName.Contains("game"))
        {
            GS.m.popupManager.AddLoading();
        }

        StartCoroutine(CheckCallBack());
    }

    /// <summary>
    /// Any code sets the flag and is kept, so CheckCallBack stops waiting and shows the result.
    /// </summary>
    void RewardCallback(eNETCODE netCode)
    {
        rewardNetCode = netCode;
        rewardCallback = true;
    }

    /// <summary>
    /// Polls at the end of every frame until RewardCallback sets the flag. Only SUCCESS shows the
    /// reward text, and any other code shows the network error text, through the popup manager of a
    /// "menu" or "game" scene.
    /// </summary>
    IEnumerator CheckCallBack()
    {
        while (rewardCallback == false)
        {
            yield return new WaitForEndOfFrame();
        }

        string resultMsg = (rewardNetCode == eNETCODE.SUCCESS) ? Localization.Get("FACEBOOK_FEED_REWARD") : Localization.Get("NETWORK_ERROR_OCCURED");

        if (Application.loadedLevelName.Contains("menu"))
        {
            MSing.m.popupManager.RemoveLoading();
            MSing.m.popupManager.AddPopupOK(resultMsg, null);
        }
        else if (Application.loadedLevelName.Contains("game"))
        {
            GS.m.popupManager.RemoveLoading();
            GS.m.popupManager.AddPopupOK(resultMsg, null);
        }
    }

    /// <summary>
    /// Only a "code" of 200 counts as success; a missing code defaults to 500 and is logged as a
    /// failure.
    /// </summary>
    void OnComplete_GetServerRareCount(JsonObject result)
    {
        int code = ZUtil.TryGetInt("code", result, 500);

        if (code == 200)
        {
            Debug.Log("OnComplete_GetServerRareCount Success");
        }
        else
        {
            Debug.Log("OnComplete_GetServerRareCount got failed");
        }
    }

    void OnComplete_GetServerRare(JsonObject result)
    {
        int code = ZUtil.TryGetInt("code", result, 500);

        if (code == 200)
        {
            Debug.Log("OnComplete_GetServerRare Success");
        }
        else
        {
            Debug.Log("OnComplete_GetServerRare got failed");
        }
    }

    void OnComplete_GetMatch()
    {
        Debug.Log("OnComplete_GetMatch Done");
    }

    void OnComplete_Withdraw(JsonObject result)
    {
        Debug.Log("OnComplete_Withdraw Done");
    }

    /// <summary>
    /// Without visit data, a toast reports the error.
    /// </summary>
    void OnComplete_GetVisitData()
    {
        if (ZCV.m.flc.HasVisitData())
        {
            FriendData data = ZCV.m.flc.GetVisitData();
        }
        else
        {
            MSing.m.popup_Toast.SetToast(Localization.Get("VISIT_DATA_ERROR"));
        }
    }

    /// <summary>
    /// Logs each user in the SEARCH friend list held by the friend controller; the result argument
    /// itself is not read.
    /// </summary>
    void OnComplete_FindUsername(JsonObject result)
    {
        List<UserInfo> findFriendList = ZCV.m.flc.GetFriendList(eFRIENDLIST.SEARCH);

        if (findFriendList.Count > 0)
        {
            Debug.Log("Find Friend List");
            for (int i = 0; i < findFriendList.Count; ++i)
            {
                Debug.Log(findFriendList[i].uid + ": " + findFriendList[i].username);
            }
        }
        else
        {
            Debug.Log("findFriendList empty");
        }
    }

    /// <summary>
    /// Same as the search handler, but for the RECOMMEND list.
    /// </summary>
    void OnComplete_FindRecommendFriend(JsonObject result)
    {
        List<UserInfo> findFriendList = ZCV.m.flc.GetFriendList(eFRIENDLIST.RECOMMEND);

        if (findFriendList.Count > 0)
        {
            Debug.Log("Recommend Friend List");
            for (int i = 0; i < findFriendList.Count; ++i)
            {
                Debug.Log(findFriendList[i].uid + ": " + findFriendList[i].username);
            }
        }
        else
        {
            Debug.Log("findFriendList empty");
        }
    }

    /// <summary>
    /// 상점화면 이동
    /// </summary>
    void StartShopLayer(eITEM startTab = eITEM.MAX)
    {
        // Pushes the shop only when it is not already the top layer, so repeated taps don't stack
        // shops; without an argument, the stored start tab is MAX.
        if (_layerController.GetTopLayer_eLAYER() != eLAYER.SHOP)
        {
            _layerController.shopLayerStartTab = startTab;
            _layerController.PushLayer(eLAYER.SHOP, _layerController.GetTopLayer(), false, false);
        }
    }

    void PvpTest()
    {
        string test = "cyvavio";
        int value = UnityEngine.Random.Range(0, 60);
    }

    void OnCompelteDelegate_GetMatch()
    {
        Debug.Log("OnCompelteDelegate_GetMatch");
    }

}
