/*
 * Manages the link to a Pomelo server and owns the ZNetData, ZNetChat and ZNetAdmin handlers.
 * Initialize reads PlayerPrefs to pick standalone or online mode and creates any missing handler
 * components as children. Standalone mode initializes the handlers at once. Online mode runs
 * GetServerIP, then StartNetwork, then OnQuery, which builds the client, then Entry, then OnEnter,
 * which registers events, initializes the handlers and raises isReady. request is the gateway for
 * routed calls: it answers immediately with a synthetic reply when offline or standalone and
 * otherwise forwards to the client. Error and multiconnect flags set from callbacks are turned
 * into restart prompts by Update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

public class ZNetwork : MonoBehaviour 
{
    /// <summary>
    /// Compared with the "code" field of replies and written into synthetic replies built by
    /// request.
    /// </summary>
    public const int NETSTATUS_OK = 200;
    public const int NETSTATUS_FAIL = 500;

    /// <summary>
    /// Raised only after the three handlers are initialized, either directly in Initialize or in
    /// OnEnter.
    /// </summary>
    public bool isReady = false;
    /// <summary>
    /// Set when no server address was obtained; only Initialize clears it.
    /// </summary>
    public bool isServerError = false;
	
	public ZNetData	zNetData		= null;
	public ZNetChat 	zNetChat 		= null;
    public ZNetAdmin    zAdmin          = null;

    /// <summary>
    /// While true, request never reaches the client and always reports success.
    /// </summary>
    public bool isStandAlone = true;

	private pomeloUnityClient.PomeloClient		pclient;
	private StringBuilder 						strServer 	= new StringBuilder();
	private string 								serverIP 	= string.Empty;

	/// <summary>
	/// Sent as "rid" on entry; no method here changes it.
	/// </summary>
	private string 								strChannel	= "brilador";
	private string 								strOriginUDID = "brilador";
	private string								strUDID 	= "brilador";

	/// <summary>
	/// Written from callbacks and consumed by Update, so each error produces one restart prompt.
	/// </summary>
	private bool								isNetworkError = false;
	private bool 								isMulticonnect = false;
    private static int SERVER_PORT = 5000;

	private static readonly string 				STR_SERVER_FORMAT = "http://{0}:{1}";
	
	#region check network

	/// <summary>
	/// Checks only device reachability, not the server. With showPopup it removes the loading
	/// indicator and shows the popup through GS when the loaded scene is "game", otherwise through
	/// MSing.
	/// </summary>
	public static bool IsNetworkAvailable( bool showPopup = false )
	{
	 	bool isConnected = false;

		if ( Application.internetReachability == NetworkReachability.NotReachable ) {
			isConnected = false;

			if ( showPopup ) {
				if ( Application.loadedLevelName.CompareTo( "game" ) == 0 ) {
					GS.m.popupManager.RemoveLoading();
					GS.m.popupManager.AddPopupOK( Localization.Get( "NETWORK_NOT_AVAILABLE" ), null );
				}
				else {
					MSing.m.popupManager.RemoveLoading();
					MSing.m.popupManager.AddPopupOK( Localization.Get( "NETWORK_NOT_AVAILABLE" ), null );
				}
			}
		}
		else {
			isConnected = true;
		}

	 	return isConnected;
	}

	#endregion

	#region UDID, CHANNEL
	
	public string GetOriginUDID()
	{
		return strOriginUDID;
	}

	public string GetUDID()
	{
		return strUDID;
	}

	public void SetUDID( string newUDID )
	{
		strUDID = newUDID;
	}

	public string GetChannel()
	{
		return strChannel;
	}

	#endregion

	void Awake()
	{
		isReady = false;
	}

	private void Entry()
	{
		SimpleJson.JsonObject msg = new SimpleJson.JsonObject();
		// The current UDID is sent, which may differ from the device id if SetUDID replaced it.
		msg.Add("uid", GetUDID() );
		msg.Add("rid", GetChannel() );

		if(pclient != null) {
			pclient.request("connector.entryHandler.enter", msg, OnEnter );
		}
	}

	public void OnEnter( SimpleJson.JsonObject result )
	{
		Debug.LogWarning( "OnEnter: " + result.ToString() );
		
		// A code of 500 stops the handshake; handlers stay uninitialized and isReady stays false.
		if ( Convert.ToInt32( result["code"] ) == NETSTATUS_FAIL ) {
			isNetworkError = true;
			return;
		}

		pclient.On( "disconnect", OnDisconnect );
		pclient.On( "multiconnect", OnMulticonnect );

		zNetData.Initialize( this );
		zNetChat.Initialize( this );
		zAdmin.Initialize( this );
		isReady = true;
	}

	public void OnDisconnect( SimpleJson.JsonObject result )
	{
		Debug.LogError( "OnDisconnect: " + result.ToString() );
	}

	public void OnMulticonnect( SimpleJson.JsonObject result )
	{
		Debug.LogError( "OnMulticonnect: ");
		// Only raises the flag; Update shows the restart prompt.
		isMulticonnect = true;
	}

	public void OnQuery( SimpleJson.JsonObject result )
	{
		Debug.LogWarning( "OnQuery: " + result.ToString() );
				
		if ( Convert.ToInt32( result["code"] ) == NETSTATUS_FAIL ) {
			Debug.LogError( "NETWORK ERROR: queryEntry" );
			isNetworkError = true;
			return;
		}

		// Any existing client is dropped before a new one is built, so at most one client is held.
		if(pclient != null) {
			pclient.disconnect();
		}
		pclient = null;

		object host, port;

		// If host or port is missing, pclient stays null and no connection is attempted.
		if (result.TryGetValue("host", out host) && result.TryGetValue("port", out port)) {
			// Resetting Length reuses the builder instead of allocating a new one.
			strServer.Length = 0;
			strServer.AppendFormat( STR_SERVER_FORMAT, host.ToString(), port.ToString() );
			Debug.LogWarning( "Connect to Connector: " + strServer.ToString() );
			pclient = new pomeloUnityClient.PomeloClient(strServer.ToString());
			pclient.OnSocketClosed += OnSocketClosed;
			pclient.OnSocketError += OnSocketError;
			pclient.OnSocketReConnectioned += OnSocketReConnectioned;

			pclient.init();
			Entry();
		}
	}

	public void Initialize()
	{		
		// 1 이면 네트워크 안 붙음 
		if ( PlayerPrefs.HasKey( "LANGUAGE" ) ) {
			if ( PlayerPrefs.GetInt( "STANDALONE", 0 ) == 1 ) {
				isStandAlone = true;
			}
			else {
				isStandAlone = false;
			}
		}
		else {
			isStandAlone = true;
			PlayerPrefs.SetInt( "STANDALONE", 1 );
			PlayerPrefs.Save();
		}

		isReady = false;
		isServerError = false;

		// The origin id stays the device id even if SetUDID later changes strUDID.
		strOriginUDID = SystemInfo.deviceUniqueIdentifier; 
		SetUDID( strOriginUDID );
		Debug.Log( "UDID: " + strUDID );

		GameObject go = null;
		// Handlers already assigned in the inspector are kept; only missing ones are created as
		// children.
		if ( zNetData == null ) {
			go = new GameObject( "ZNetData" );
			go.transform.parent = transform;
			zNetData = go.AddComponent<ZNetData>();
		}

		if ( zNetChat == null ) {
			go = new GameObject( "ZNetChat" );
			go.transform.parent = transform;
			zNetChat = go.AddComponent<ZNetChat>();
		}

        if (zAdmin == null)
        {
            go = new GameObject("ZNetAdmin");
            go.transform.parent = transform;
            zAdmin = go.AddComponent<ZNetAdmin>();
        }

		if ( isStandAlone ) {
			zNetData.Initialize( this );
			zNetChat.Initialize( this );
			zAdmin.Initialize( this );
			isReady = true;
		}
		else  {	   
			StartCoroutine( GetServerIP() );
		} 
   }   
	
	IEnumerator GetServerIP()
	{
		WWW www = new WWW( GameInfo.STR_EBL );
		yield return www;
		
		// A download error or empty body raises the network error; serverIP keeps its previous
		// value and the check below decides about isServerError.
		if ( !string.IsNullOrEmpty( www.error ) || www.bytes.Length == 0) {
			isNetworkError = true;
			Debug.LogError( "Getting Data Server error: " + www.error );
		}
		else {
			// The whole response body, decoded as UTF-8, is used as the host.
			serverIP = Encoding.UTF8.GetString(www.bytes);
			Debug.LogWarning( "Getting Data Server : " + serverIP );
		} 
		www.Dispose();		
		www = null;	  

		if ( string.IsNullOrEmpty( serverIP ) ) {
			Debug.LogError( "Getting Data Server error "  );
			isServerError = true;
		}
		else {
			StartNetwork(serverIP);
		}
    }   

	private void StartNetwork(string ip)
	{
		// Builds a reply shaped like a query answer and feeds it to OnQuery;
		// Convert.ToInt32("200") gives 200, so the failure branch is skipped.
		SimpleJson.JsonObject msg = new SimpleJson.JsonObject();
		msg["code"] = "200";
		msg["host"] = ip;
		msg["port"] = "5000";
		OnQuery(msg);
	}

	public void Reset()
	{
		// After Reset, notify, On and online requests do nothing until OnQuery builds a new
		// client.
		disconnect();
		pclient = null;
	}

	// public functions
	public void disconnect()
	{
		if(pclient != null) {
			pclient.disconnect();
		}
	}

	public void init()
	{
		if(pclient != null) {
			pclient.init();
		}
	}

	public void notify(string route, SimpleJson.JsonObject msg)
	{
		if(pclient != null) {
			pclient.notify(route, msg);
		}
	}

	public void On(string eventName, System.Action<SimpleJson.JsonObject> action)
	{
		if(pclient != null) {
			pclient.On(eventName, action);
		}
	}

	public void request(string route, SimpleJson.JsonObject msg, System.Action<SimpleJson.JsonObject> action)
	{
		// Offline: immediate reply with code 500 and the route, plus a popup. Standalone:
		// immediate code 200 reply echoing the route and any "checkcode", which requires msg to be
		// non-null. Online: forwarded, or silently dropped when there is no client.
		if ( IsNetworkAvailable( true ) ) {
			if ( isStandAlone ) {
				if ( action != null ) {
					SimpleJson.JsonObject returnObj = new SimpleJson.JsonObject();
					returnObj["code"] = NETSTATUS_OK;
					returnObj["route"] = route;
					if ( msg.ContainsKey( "checkcode" ) ) {
						returnObj["checkcode"] = msg["checkcode"];
					}

					action( returnObj );
				}
			}	
			else {
				if(pclient != null) {
					pclient.request(route, msg, action);
				}
			}
		}
		else {
			if ( action != null ) {
				SimpleJson.JsonObject returnObj = new SimpleJson.JsonObject();
				returnObj["code"] = ZNetwork.NETSTATUS_FAIL;
				returnObj["route"] = route;

				action( returnObj );
			}
		}
	}

	#region MonoBehaviour functions

	void OnApplicationQuit()
	{
		disconnect();
	}

	#endregion
	#region Socket
	void OnSocketReconnected (object sender, System.EventArgs e)
	{
		UnityEngine.Debug.LogError( "1 OnSocket Reconnected: " + e );
		Entry();
	}
	
	void OnSocketClosed (object sender, System.EventArgs e)
	{
		UnityEngine.Debug.LogError("1 Socket ConnectionClosed: " + e);
		// The client is discarded and the error flag raised, so the next Update shows the restart
		// prompt.
		Reset();
		isNetworkError = true;
	}

	void Update()
	{
		// Network error wins; if both flags are set, the multiconnect prompt waits for a later
		// frame.
		if(isNetworkError)
		{
			isNetworkError = false;
			ZCV.NetErrorAndRestart( Localization.Get("SERVER_DISCONNECT") );
		}
		else if(isMulticonnect)
		{
			isMulticonnect = false;
			ZCV.NetErrorAndRestart( Localization.Get("LINK_MULTICONNECT_RESTART") );
		}
	}

	void OnSocketError (object sender, SocketIOClient.ErrorEventArgs e)
	{
		// Socket errors are only logged; recovery depends on the close or reconnect events.
		UnityEngine.Debug.LogError("1 Socket Error: " + e.Message);
	}

	void OnSocketReConnectioned (object sender, System.EventArgs e)
	{
		UnityEngine.Debug.LogError( "1 OnSocket ReConnectioned: " + e );
		// Re-sends the enter request; a successful OnEnter re-registers events and re-initializes
		// the handlers.
		Entry();
	}
	#endregion
}
