/*
 * Drives one row of the friends list. SetItem fills in the user's name and hero thumbnail and sets
 * the main button's sprite for the current menu. OnButtonClick dispatches by the clicked object's
 * name to visit, delete or that menu's action. Each network action shows the loading overlay first
 * and removes it in the callback on both success and failure, after reading the integer code field
 * from the JSON result. For current friends, the CheckCooltime coroutine hides the gift button and
 * shows a countdown until server time passes the user's heartTime.
 */
using System;
using System.Collections;
using System.Text;
using SimpleJson;
using UnityEngine;

public class FriendsItem : ZItem
{    
    public MyFriendsListController myManager;
    
    public UIButton btn_Gift;
    public UIButton btn_Delete;
    public UIButton btn_View;
    public UISprite sprite_Gift;
    public UISprite sprite_Delete;
    public UISprite sprite_View;
    public UILabel lbl_UserID;
    public UISprite spriteUserImage;
    public UILabel lblCooltime;
    
    private UserInfo myUserInfo;
    
    private FriendsLayer.eFRIENDSMENU currentMenu;
    
    /// <summary>
    /// Sprite names for the main button: give for current friends, accept for incoming requests,
    /// request for search and recommended lists.
    /// </summary>
    readonly string STR_FRIENDS_BTN_REQUEST   = "Friends_BtnRequest";
    readonly string STR_FRIENDS_BTN_ACCEPT    = "Friends_BtnAccept";
    readonly string STR_FRIENDS_BTN_GIVE      = "Friends_BtnGive";
    readonly string STR_FRIENDS_BTN_GIVE_DISABLE= "Friends_BtnGive_Disable";
    
    public UserInfo GetUserInfo()
    {
        return myUserInfo;
    }
    
    public void SetItem(int newIndex, UserInfo userInfo, FriendsLayer.eFRIENDSMENU menu)
    {
        index = newIndex;
        myUserInfo = userInfo;
        currentMenu = menu;

        // One button serves every menu; only its sprite changes here, and the click handler picks
        // the action from currentMenu.
        if (menu == FriendsLayer.eFRIENDSMENU.MY_FRIENDS)
        {
            btn_Gift.isEnabled = true;
            // 하트 보내기.
            btn_Gift.normalSprite = STR_FRIENDS_BTN_GIVE;
            sprite_Gift.spriteName = STR_FRIENDS_BTN_GIVE;
        }
        else if (menu == FriendsLayer.eFRIENDSMENU.ADD_FRIENDS)
        {
            // 수락 버튼.
            btn_Gift.normalSprite = STR_FRIENDS_BTN_ACCEPT;
            sprite_Gift.spriteName = STR_FRIENDS_BTN_ACCEPT;
        }
        else if (menu == FriendsLayer.eFRIENDSMENU.SEARCH || menu == FriendsLayer.eFRIENDSMENU.RECOMMENED)
        {
            // 친구 요청
            btn_Gift.normalSprite = STR_FRIENDS_BTN_REQUEST;
            sprite_Gift.spriteName = STR_FRIENDS_BTN_REQUEST;
        }

        sprite_Gift.MakePixelPerfect();
        
        lbl_UserID.text = myUserInfo.username;

        spriteUserImage.spriteName = PrefabInfo.GetHeroThumbname(myUserInfo.myHero);
        
        // Current friends get the cooldown countdown; other menus disable the button once a
        // request has been made.
        if (menu == FriendsLayer.eFRIENDSMENU.MY_FRIENDS)
        {
            StopCoroutine(CheckCooltime());
            StartCoroutine(CheckCooltime());
        }
        else
        {
            btn_Gift.isEnabled = !myUserInfo.isRequested;
        }
    }
    
    void Popup_Callback(GameObject go, int count)
    {
        // Acts only when count is above zero. For current friends, the server delete runs first
        // and the row is removed only on success; in other menus the row is dropped locally with
        // no network call.
        if (count > 0) // 친구 제거 버튼.
        {
            if (currentMenu == FriendsLayer.eFRIENDSMENU.MY_FRIENDS)
            {
                MSing.m.popupManager.AddLoading();

                ZCV.m.zNetwork.zNetData.FriendDel(myUserInfo,
                (JsonObject result) =>
                {
                    eNETCODE code = (eNETCODE) ZUtil.TryGetInt("code", result, -1);
                    
                    // 결과값에 대한 처리.
                    if (code == eNETCODE.SUCCESS)
                    {
                        ZCV.m.flc.DelMyFriend(myUserInfo);
                        myManager.RemoveFriendsItem(index, currentMenu);
                        MSing.m.popup_Toast.SetToast(Localization.Get("FRIEND_HAS_BEEN_DEL"));
                    }
                    else
                    {
                        MSing.m.popup_Toast.SetToast(Localization.Get("NETWORK_ERROR_OCCURED"));
                    }
                    
                    MSing.m.popupManager.RemoveLoading();
                });
            }
            else
            {
                myManager.RemoveFriendsItem(index, currentMenu);
            }
        }
    }
    
    /// <summary>
    /// Every frame until server time reaches heartTime, both values are re-read, so a new heartTime
    /// set by SendHeart takes effect, and the label shows the time left. For example, 3725 seconds
    /// gives hh 1, mm 2 (125 / 60) and ss 5, shown as 01:02:05; 125 seconds has no hour part and
    /// shows 02:05.
    /// </summary>
    IEnumerator CheckCooltime()
    {
        DateTime now = ZCV.m.timeController.GetServerTime();
        DateTime enableTime = myUserInfo.heartTime;
        
        // Already past: the button is shown and enabled at once. When the two times are equal this
        // check fails, but the loop below is skipped and the same state is reached.
        if (now > enableTime)
        {
            lblCooltime.gameObject.SetActive(false);
            btn_Gift.gameObject.SetActive(true);
            btn_Gift.isEnabled = true;
            yield break;
        }
        
        lblCooltime.gameObject.SetActive(true);
        btn_Gift.gameObject.SetActive(false);
        btn_Gift.isEnabled = false;
        
        StringBuilder strTime = new StringBuilder();
        while (now < enableTime)
        {
            now = ZCV.m.timeController.GetServerTime();
            enableTime = myUserInfo.heartTime;
            
            TimeSpan diffTime = enableTime.Subtract(now);
            int totalSeconds = (int)diffTime.TotalSeconds;
            // A negative remainder, when server time passes heartTime between the two reads,
            // leaves the last label text; the loop then exits on its next check.
            if (totalSeconds >= 0)
            {
                int hh = totalSeconds / 3600;
                int remainHH = totalSeconds % 3600;
                int mm = remainHH / 60;
                int ss = totalSeconds % 60;

                strTime.Length = 0;
                if (hh > 0)
                {
                    strTime.AppendFormat("{0:00}", hh);
                    strTime.Append(":");
                }
                strTime.AppendFormat("{0:00}", mm);
                strTime.Append(":");
                strTime.AppendFormat("{0:00}", ss);
                
                lblCooltime.text = strTime.ToString();
            }
            
            yield return new WaitForEndOfFrame();
        }
        
        lblCooltime.gameObject.SetActive(false);
        btn_Gift.gameObject.SetActive(true);
        btn_Gift.isEnabled = true;
    }
    
    public override void OnButtonClick(GameObject senderObject)
    {
        base.OnButtonClick(senderObject);
        
        // Actions are chosen by the clicked object's name, so the button objects must be named
        // Button_View, Button_Delete and Button_Gift.
        if (senderObject.name == "Button_View")
        {
            MSing.m.popupManager.AddLoading();
            ZCV.m.flc.GetVisitData(myUserInfo.uid, new OnCompelteDelegate(OnComplete_GetVisitData));
        }
        else if (senderObject.name == "Button_Delete")
        {
            // Deletion happens only after the confirmation popup calls Popup_Callback.
            MSing.m.popupManager.AddPopupButton(PopupManager.BUTTON.NO_YES, Localization.Get("INBOX_ITEM_REMOVE"), Popup_Callback);

        }
        else if (senderObject.name == "Button_Gift")
        {
            switch(currentMenu)
            {
            case FriendsLayer.eFRIENDSMENU.MY_FRIENDS:
                {
                    MSing.m.popupManager.AddLoading();
                    ZCV.m.zNetwork.zNetData.SendHeart(myUserInfo, delegate(JsonObject result)
                    {
                        eNETCODE code = (eNETCODE) ZUtil.TryGetInt("code", result, -1);
                        
                        // 결과값에 대한 처리.
                        if (code == eNETCODE.SUCCESS)
                        {
                            MSing.m.popup_Toast.SetToast(Localization.Get("HEART_HAS_BEEN_SENT"));
                            string cooltime = ZUtil.TryGetString("cooltime", result);
                            if (!string.IsNullOrEmpty(cooltime))
                            {
                                // If the server returns no cooldown end, heartTime keeps its old
                                // value, and if that is already past, CheckCooltime below turns
                                // the button straight back on. ParseExact throws if the text does
                                // not match StaticString.STR_DATE_FORMAT.
                                myUserInfo.heartTime = DateTime.ParseExact(cooltime, StaticString.STR_DATE_FORMAT, null);
                            }
                            myUserInfo.isRequested = true;
                            btn_Gift.isEnabled = false;
                            
                            // Heart quest progress rises by one only on a successful send.
                            ZCV.m.questManager.AddAchieve(eQUEST.HEART, 1);
                            
                            StartCoroutine(CheckCooltime());
                        }
                        else
                        {
                            MSing.m.popup_Toast.SetToast(Localization.Get("NETWORK_ERROR_OCCURED"));
                        }
                        
                        MSing.m.popupManager.RemoveLoading();
                    });
                    break;
                }
            case FriendsLayer.eFRIENDSMENU.ADD_FRIENDS:
                {
                    // When the friend list is already at the maximum from the play-info XML, no
                    // request is sent; the row is marked requested and its button is disabled.
                    if (ZCV.m.flc.GetMyFriendList().Count >= ZCV.m.xmlManager.GetPlayInfoParser().GetMaxFriendListCount())
                    {
                        MSing.m.popup_Toast.SetToast(Localization.Get("MY_FRIEND_MAX_REACHED"));
                        myUserInfo.isRequested = true;
                        btn_Gift.isEnabled = false;
                    }
                    else
                    {
                        MSing.m.popupManager.AddLoading();
                
                        ZCV.m.zNetwork.zNetData.FriendAdd(myUserInfo, delegate(JsonObject result)
                        {
                            eNETCODE code = (eNETCODE) ZUtil.TryGetInt("code", result, -1);
                            
                            // 결과값에 대한 처리.
                            if (code == eNETCODE.SUCCESS)
                            {
                                myUserInfo.isRequested = true;
                                btn_Gift.isEnabled = false;
                                // A successful add may concern a user already in the local list,
                                // so the user is added to ZCV.m.flc only when not present and this
                                // call adds no duplicate.
                                if (ZCV.m.flc.IsMyFriend(myUserInfo))
                                {
                                    MSing.m.popup_Toast.SetToast(Localization.Get("ALREADY_MY_FRIEND"));
                                }
                                else
                                {
                                    MSing.m.popup_Toast.SetToast(Localization.Get("FRIEND_HAS_BEEN_ADDED"));
                                    ZCV.m.flc.AddMyFriend(myUserInfo);
                                }
                            }
                            else
                            {
                                MSing.m.popup_Toast.SetToast(Localization.Get("NETWORK_ERROR_OCCURED"));
                            }
                            
                            MSing.m.popupManager.RemoveLoading();
                        });
                    }
                    break;
                }
            case FriendsLayer.eFRIENDSMENU.RECOMMENED:
            case FriendsLayer.eFRIENDSMENU.SEARCH:
                {
                    MSing.m.popupManager.AddLoading();
                
                    ZCV.m.zNetwork.zNetData.FriendRequest(myUserInfo.uid, delegate(JsonObject result)
                    {
                        eNETCODE code = (eNETCODE) ZUtil.TryGetInt("code", result, -1);
                        
                        // 결과값에 대한 처리.
                        if (code == eNETCODE.SUCCESS)
                        {
                            MSing.m.popup_Toast.SetToast(Localization.Get("FRIEND_REQUEST_SENT"));
                            myUserInfo.isRequested = true;
                            btn_Gift.isEnabled = !myUserInfo.isRequested;
                        }
                        else
                        {
                            MSing.m.popup_Toast.SetToast(Localization.Get("NETWORK_ERROR_OCCURED"));
                        }
                        
                        MSing.m.popupManager.RemoveLoading();
                    });
                    break;
                }
            default:
            break;
            } 
        }
    }
    
    void OnComplete_GetVisitData()
    {
        if (ZCV.m.flc.HasVisitData())
        {
            // The friend's data and both mode flags are set before the BATTLE_READY layer is
            // pushed. BattleReadyManager copies isViewMode in its Start and reads heroes, squads
            // and positions from friendData.
            MSing.m.friendData = ZCV.m.flc.GetVisitData();
            
            MSing.m.isPVPMode = true;
            MSing.m.isViewMode = true;
            
            MSing.m.popupManager.SetLoadingEnable(true);
            MSing.m.layerController.GetTopLayer().gameObject.SetActive(false);
            MSing.m.layerController.PushLayer(eLAYER.BATTLE_READY, MSing.m.layerController.GetTopLayer(), false, true);
        }
        else
        {
            MSing.m.popup_Toast.SetToast(Localization.Get("VISIT_DATA_ERROR"));
        }
        
        MSing.m.popupManager.RemoveLoading();
    }
    
    /// <summary>
    /// Shows SEND_HEART_SUCCESS only for eNETCODE.SUCCESS and SEND_HEART_FAIL for every other code.
    /// </summary>
    void OnComplete_SendHeart(eNETCODE netCode)
    {
        if (netCode == eNETCODE.SUCCESS)
        {
            MSing.m.popup_Toast.SetToast(Localization.Get("SEND_HEART_SUCCESS"));
        }
        else
        {
            MSing.m.popup_Toast.SetToast(Localization.Get("SEND_HEART_FAIL"));
        }
    }
}
