/*
 * A chat client on the chat route. It registers for onChat and disconnect events from ZNetwork,
 * sends messages, and forwards received events to public Action fields. OnAdd, OnChat and OnLeave
 * only store the result and a state. The next Update then calls the matching _Final method, which
 * invokes the listener and returns the state to NONE. OnDisconnect skips this step and calls its
 * listener directly. Two helpers build game-over announcements that include the player's username.
 */
using UnityEngine;
using System;
using SimpleJSON;
using SimpleJson;
using System.Collections.Generic;
using System.Text;

public class ZNetChat : ZNetHandler
{
    public Action<JsonObject> actionOnAdd;
    
    public Action<JsonObject> actionOnChat;

    public Action<JsonObject> actionOnLeave;

    public Action<JsonObject> actionOnDisconnect;

    public enum eCHAT_MSG {
        HERO = 0,
        MAX
    }

    /// <summary>
    /// Indexed by eCHAT_MSG, so each value before MAX needs a matching entry here.
    /// </summary>
    static string[] STR_CHAT_MSG = new string[] {
        "CHAT_MSG_HERO",
    };

    public ZNetChat() {
    }

    ////////////////////////////////////////////////////////////////
    public override void Initialize(ZNetwork newZNetwork) {
        isReady = false;
        base.Initialize(newZNetwork);
        strRouteHander = ZNetHandler.STR_ROUTE_HANDER_CHAT;

        Initialize_RegisterCallback();
    }

    /// <summary>
    /// Shared between the event methods and Update, where NONE means that no event is pending.
    /// </summary>
    private eCHATSTATE _state;

    SimpleJson.JsonObject _result;
    
    private void Initialize_RegisterCallback() {
        // Only onChat and disconnect are registered here.
        zNetwork.On("onChat", OnChat);
        zNetwork.On("disconnect", OnDisconnect);
        // INIT makes the first Update move to NONE without calling any handler.
        _state = eCHATSTATE.INIT;
        isReady = true;
    }

    public void SendChat(string strMsg, Action<JsonObject> callback) {
        // Without a network object, nothing is sent and the callback is never called.
        if (zNetwork == null)
            return;

        Dictionary<string, string> jsonData = new Dictionary<string, string>();
        jsonData["content"] = strMsg;
        jsonData["from"] = zNetwork.GetUDID();
        // The sender is the device UDID and the target is "*".
        jsonData["target"] = "*";
        RequestData("send", callback, jsonData);            
    }

    /// <summary>
    /// Only one pending event is kept. If two arrive before Update runs, the later result and state
    /// replace the earlier ones.
    /// </summary>
    void Update() {
        switch(_state) {
        case eCHATSTATE.INIT:
            _state = eCHATSTATE.NONE;
            break;
        case eCHATSTATE.ADD:
            OnAdd_Final(_result);
            _state = eCHATSTATE.NONE;
            break;
        case eCHATSTATE.CHAT:
            OnChat_Final(_result);
            _state = eCHATSTATE.NONE;
            break;
        case eCHATSTATE.LEAVE:
            OnLeave_Final(_result);
            _state = eCHATSTATE.NONE;
            break;
        default: 
            break;
        }
    }

    public void OnAdd(JsonObject result) {
        _result = result;
        _state = eCHATSTATE.ADD;
    }

    public void OnAdd_Final(JsonObject result) {
        Debug.LogWarning("OnAdd: " + result.ToString());

        JsonObject body = result["body"] as JsonObject;
               
        if(actionOnAdd != null) {
            actionOnAdd(result);
        }
    }
    
    public void OnLeave(JsonObject result) {
        _result = result;
        _state = eCHATSTATE.LEAVE;
    }

    public void OnLeave_Final(JsonObject result) {
        Debug.LogWarning("OnLeave: " + result.ToString());

        if(actionOnLeave != null) {
            actionOnLeave(result);
        }
    }
    
    public void OnChat(JsonObject result) {
        Debug.LogWarning("OnChat: " + result.ToString());
        _result = result;
        _state = eCHATSTATE.CHAT;
    }

    public void OnChat_Final(JsonObject result) {
        Debug.LogWarning("OnChat_Final: " + result.ToString());
        if(actionOnChat != null) {
            actionOnChat(result);
        }
    }
    
    public override void OnDisconnect(JsonObject result) {
        // Runs the base handler first and then the listener, immediately rather than through
        // Update's state.
        base.OnDisconnect(result);
        if(actionOnDisconnect != null) {
            actionOnDisconnect(result);
        }
    }

    private enum eCHATSTATE {
        NONE = 0,
        INIT,
        ADD,
        CHAT,
        LEAVE,
        MAX
    }

    public void SendChat_Gameover(eCHAT_MSG msgType) {
        // Nothing is sent when the username is null or empty.
        if(string.IsNullOrEmpty(ZCV.m.myUserInfo.GetMyUserInfo().username)) {
            return;
        }

        // The localized text is used as a format string, and the username is its only argument.
        string strFormat = Localization.Get(STR_CHAT_MSG[(int)msgType]);
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Length = 0;
        
        stringBuilder.AppendFormat(strFormat, ZCV.m.myUserInfo.GetMyUserInfo().username);
        SendChat(stringBuilder.ToString(), null);
    }

    public void SendChat_Gameover(bool isWin, int stage) {
        if(string.IsNullOrEmpty(ZCV.m.myUserInfo.GetMyUserInfo().username)) {
            return;
        }

        if(isWin) {
            // The stage is shown one-based, so stage 0 is announced as stage 1.
            SendChat(ZCV.m.myUserInfo.GetMyUserInfo().username + " won the stage: " + (stage+1).ToString(), null);
        }
        else {
            SendChat(ZCV.m.myUserInfo.GetMyUserInfo().username + " lost the stage: " + (stage+1).ToString(), null);
        }
    }
}
