
/*
 * Base for network handlers: it holds the ZNetwork connection and turns a route name plus string
 * fields into one JSON request. Subclasses set the route prefix and call RequestData; the reply
 * goes to the given callback through ZNetwork.request.
 */
using System;
using System.Text;
using System.Collections.Generic;

using UnityEngine;

using SimpleJson;

public class ZNetHandler : MonoBehaviour {

	// public
	public bool	isReady;

	// protected
	protected ZNetwork 		zNetwork;

	protected StringBuilder strRouter 					= new StringBuilder();
	protected string 		strRouteHander 				= ZNetHandler.STR_ROUTE_HANDER_DATA;
	public static string STR_ROUTE_HANDER_DATA 			= "data.dataHandler.";
	public static string STR_ROUTE_HANDER_CHAT 			= "chat.chatHandler.";

	// Base
	public virtual void Initialize(ZNetwork newZNetwork)
	{
		zNetwork 			= newZNetwork;
	}

	public void SetUDID(string newUDID)
	{
		zNetwork.SetUDID(newUDID);
	}

	public string GetUDID() { return zNetwork.GetUDID(); }

	public void RequestData(string strRoute, Action<JsonObject> callback, Dictionary<string, string> msgDict, bool useOriginUDID = false)
	{
		// The shared builder is reset and refilled on every call, e.g. prefix "data.dataHandler."
		// and route "GETTIME".
		strRouter.Length 	= 0;

		strRouter.Append(strRouteHander);
		strRouter.Append(strRoute);

		// Without a connection the call returns silently and the callback never runs.
		if (zNetwork == null)
			return;

		JsonObject reqJson = new JsonObject();
		// Every request carries the channel id as "rid" and the current or origin UDID as "uid",
		// followed by the caller's fields.
		reqJson.Add("rid", zNetwork.GetChannel());
		if(useOriginUDID)
			reqJson.Add("uid", zNetwork.GetOriginUDID());
		else
			reqJson.Add("uid", zNetwork.GetUDID());
		if(msgDict != null && msgDict.Count > 0)
		{
			foreach (KeyValuePair<string, string> item in msgDict)
			{
				reqJson.Add( item.Key, item.Value );
			}
		}

		if (zNetwork != null)
		{
			zNetwork.request(strRouter.ToString(), reqJson, callback);
		}
	}

	public virtual void OnDisconnect(JsonObject result)
	{
		Debug.LogWarning("OnDisconnect: "+result.ToString());
	}
}
