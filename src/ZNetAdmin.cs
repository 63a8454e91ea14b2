/*
 * Sends admin data requests and matches each reply to its caller by a check code that the reply
 * echoes back. GetAdminData registers a handler under the current code, sends the code with the
 * request and then advances it. InvokeCallback moves the matching handler, now holding its result,
 * from the pending table to the completed table. Update later calls the caller's callback from
 * there and drops the entry. A reply without a known code is ignored.
 */
using UnityEngine;
using System;
using SimpleJson;
using System.Collections.Generic;
using System.Reflection.Emit;

public class NetDataHandler {
    public bool isReady = false;
    public JsonObject result;
    public Action<JsonObject> callback;
    public int checkcode = -1;

    public NetDataHandler(int newCode, Action<JsonObject> newCallback) {
        checkcode = newCode;
        callback = newCallback;
    }
}

public class ZNetAdmin : ZNetHandler {
    int _checkcode = 1;

    Dictionary<int, NetDataHandler> callbackHandlerDict = new Dictionary<int, NetDataHandler>();
    Dictionary<int, NetDataHandler> onCompleteHandlerDict = new Dictionary<int, NetDataHandler>();

    List<int> onCompleteRemoveList = new List<int>(); 

    public void GetAdminData(eNETADMIN adminData, Action<JsonObject> callback) {
        // The route is always the ADMINDATA name, and the requested kind travels in the datatype
        // field.
        string strRoute = eNETADMIN.ADMINDATA.ToString();

        NetDataHandler newHandler = new NetDataHandler(_checkcode, callback);
        // Dictionary.Add throws if this code is still pending.
        callbackHandlerDict.Add(_checkcode, newHandler);
        
        Dictionary<string, string> reqKeyValue = new Dictionary<string, string>();
        reqKeyValue["datatype"] = adminData.ToString();
        reqKeyValue["checkcode"] = _checkcode.ToString();

        RequestData(strRoute, InvokeCallback, reqKeyValue);
        ++_checkcode;
        // Codes run from 1 to 5000 and then wrap, so the request after code 5000 uses 1.
        if(_checkcode > 5000) {
            _checkcode = 1;
        }
    }

    public override void Initialize(ZNetwork newZNetwork) {
        isReady = false;
        base.Initialize(newZNetwork);
        strRouteHander = ZNetHandler.STR_ROUTE_HANDER_DATA;

        isReady = true;
    }

    //------------------------------------------------------------------//
    public void InvokeCallback(SimpleJson.JsonObject result) {
        if (result != null) {
            object objCheckcode = null;
            if(result.TryGetValue("checkcode", out objCheckcode)){
                // Convert.ToInt32 accepts a boxed number or a numeric string. The reply must carry
                // the same value that was sent.
                int code = System.Convert.ToInt32(objCheckcode);
                if(callbackHandlerDict.ContainsKey(code)) {
                    NetDataHandler newHandler = callbackHandlerDict[code];
                    newHandler.isReady = true;
                    newHandler.result = result;
                    onCompleteHandlerDict.Add(code, newHandler);
                    callbackHandlerDict.Remove(code);
                }
            }
        }
    }

    void Update() {
        if(onCompleteHandlerDict.Count > 0) {
            NetDataHandler handler = null;
            // The keys are copied first so the table can change while callbacks run. Removals are
            // collected in onCompleteRemoveList and applied after the loop.
            List<int> codeList = new List<int>(onCompleteHandlerDict.Keys);
            for(int i = 0; i < codeList.Count; ++i) {
                handler = null;
                if(onCompleteHandlerDict.TryGetValue(codeList[i], out handler)) {
                    // A handler with a null callback is never added to the removal list, so it
                    // stays in the table.
                    if(handler != null && handler.isReady && handler.callback != null) {
                        handler.callback(handler.result);
                        onCompleteRemoveList.Add(codeList[i]);
                    }
                }
            }

            for(int i = 0; i < onCompleteRemoveList.Count; ++i) {
                int code = onCompleteRemoveList[i];
                if(onCompleteHandlerDict.ContainsKey(code)) {
                    onCompleteHandlerDict.Remove(code);
                }
            }
            onCompleteRemoveList.Clear();
        }
    }
}
