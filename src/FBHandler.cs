/*
 * Wraps Facebook SDK calls for the game: initialization, login and logout, app requests, feed
 * posts, canvas payments, Graph API queries, deep links, app events and canvas resolution. The
 * public fields are inputs that each Call method reads when it builds its request. Most results go
 * to the inherited Callback, but feed posts go to FeedCallback. CallFBFeed fills the feed fields
 * from localized text, game data and a random picture, and stores an optional reward delegate.
 * FeedCallback then runs that delegate on a successful post, or closes the scene's loading popup
 * when the post fails or returns nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;


public sealed class FBHandler : ConsoleBase {
	public bool IncludeFeedProperties = false;
	

	public delegate void FBRewardDelegate();
	/// <summary>
	/// Each CallFBFeed call overwrites this, and FeedCallback reads it when the response arrives,
	/// so with overlapping posts the later delegate is the one invoked.
	/// </summary>
	public FBRewardDelegate rewardDelegate = null;

	public bool CenterVertical = false;
	
	public string FriendSelectorTitle = string.Empty;
	public string FriendSelectorMessage = "Derp";
	/// <summary>
	/// CallAppRequestAsFriendSelector parses this JSON array text into the request's filter list;
	/// the default gives a single entry, app_users.
	/// </summary>
	public string FriendSelectorFilters = "[\"app_users\"]";
	public string FriendSelectorData = "{}";
	public string FriendSelectorExcludeIds = string.Empty;
	public string FriendSelectorMax = string.Empty;
	
	public string DirectRequestTitle = string.Empty;
	public string DirectRequestMessage = "Herp";
	private string DirectRequestTo = string.Empty;
	
	public string FeedToId = string.Empty;
	public string FeedLink = string.Empty;
	public string FeedLinkName = string.Empty;
	public string FeedLinkCaption = string.Empty;
	public string FeedLinkDescription = string.Empty;
	public string FeedPicture = string.Empty;
	public string FeedMediaSource = string.Empty;
	public string FeedActionName = string.Empty;
	public string FeedActionLink = string.Empty;
	public string FeedReference = string.Empty;
	Dictionary< string, string[] > FeedProperties = new Dictionary< string, string[] > ();

	/// <summary>
	/// File names appended to GameInfo.STR_FACEBOOK_URL; Random.Range with int bounds excludes the
	/// upper bound, so CallFBFeed picks an index from 0 to 5.
	/// </summary>
	static string[] STR_FACEBOOK_IMG_LINK = { "facebook_00.jpg",
		"facebook_01.jpg",
		"facebook_02.jpg",
		"facebook_03.jpg",
		"facebook_04.jpg",
		"facebook_05.jpg"
	};
	
	
	public string PayProduct = string.Empty;
	
	public string ApiQuery = string.Empty;

	/// <summary>
	/// Sent as the value of the level event and incremented after each log, so the first call logs
	/// 1, the next 2.
	/// </summary>
	public float PlayerLevel = 1f;
	
	public string Width = "800";
	public string Height = "600";
	public bool CenterHorizontal = true;
	public string Top = "10";
	public string Left = "10";
	
	
	/// <summary>
	/// The message passed to Callback is a fixed text, not a result from the SDK.
	/// </summary>
	void CallFBActivateApp() {
		FB.ActivateApp();
		
        this.Callback(
            new FBResult(
                "Check Insights section for your app in the App Dashboard under \"Mobile App Installs\"")
            );
	}

	public void CallFBInit() {
		FB.Init(OnInitComplete, OnHideUnity);
		
	}

	/// <summary>
	/// Asks for the publish_actions permission; the login result goes to loginCB.
	/// </summary>
	public void CallFBLogin(FacebookDelegate loginCB) {
		FB.Login("publish_actions", loginCB);
	}

	public void CallFBLogout() {
		FB.Logout();
	}

	private void OnInitComplete() {
		Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
		
	}
	
	private void OnHideUnity(bool isGameShown) {
		Debug.Log("Is game showing? " + isGameShown);
	}	

	
	void CallAppRequestAsFriendSelector() {
		// max stays null when the field is empty or not a number; a parse failure only writes its
		// message to status, and the request still goes out with no limit.
		int? max = null;
		if (this.FriendSelectorMax != string.Empty) {
			try {
				max = int.Parse(this.FriendSelectorMax);
			} catch (Exception e) {
				this.status = e.Message;
			}
		}
		
		// "12,34" becomes { "12", "34" }; an empty field sends null.
		string[] excludeIds = this.FriendSelectorExcludeIds == string.Empty ? null : this.FriendSelectorExcludeIds.Split(',');
		
		List<object> filters = null;
		if (!string.IsNullOrEmpty(this.FriendSelectorFilters)) {
			try {
				// The as cast yields null for valid JSON that is not an array, such as "{}", so
				// the request then has no filters.
				filters = Json.Deserialize(this.FriendSelectorFilters) as List<object>;
			} catch {
				throw new System.Exception("JSON Parse error");
			}
		}
		
		FB.AppRequest(
			this.FriendSelectorMessage,
			null,
			filters,
			excludeIds,
			max,
			this.FriendSelectorData,
			this.FriendSelectorTitle,
			this.Callback);
	}
	
	void CallAppRequestAsDirectRequest() {
		// Fails before anything is sent to the SDK.
		if (this.DirectRequestTo == string.Empty) {
			throw new ArgumentException("\"To Comma Ids\" must be specificed", "to");	
		}
		
		FB.AppRequest(
			this.DirectRequestMessage,
			this.DirectRequestTo.Split(','),
			null,
			default(string[]),
			null,
			string.Empty,
			this.DirectRequestTitle,
			this.Callback);
	}

	public void CallFBFeed( FBRewardDelegate rewardCB = null ) {
		
		Dictionary< string, string[] > feedProperties = null;

		this.rewardDelegate = rewardCB;
		
		// Select picture directory randomly
		int pictureNum		= UnityEngine.Random.Range( 0 , STR_FACEBOOK_IMG_LINK.Length );
		string strPictureDir 	=  GameInfo.STR_FACEBOOK_URL + STR_FACEBOOK_IMG_LINK[ pictureNum ];

		// A commander level of 4 is shown as 5, inserted into the localized format text.
		this.FeedLinkDescription = string.Format(Localization.Get ("FACEBOOK_COMMANDER_LEVEL"), (ZCV.m.gameData.GetCommanderLevel() + 1));;
		this.FeedLinkName = Localization.Get("FACEBOOK_TITLE");
		this.FeedLinkCaption = Localization.Get("FACEBOOK_CAPTION");

		this.FeedPicture = strPictureDir;
		
		this.FeedLink = ZCV.m.xmlManager.GetPlayInfoParser ().GetDeeplinkFBUrl();
		
		// feedProperties is always null here; FeedToId, FeedMediaSource, FeedActionName,
		// FeedActionLink and FeedReference pass whatever values the fields hold, empty by default.
		FB.Feed(
			FeedToId	,
			FeedLink	,
			FeedLinkName	,
			FeedLinkCaption	,
			FeedLinkDescription	,
			FeedPicture	,
			FeedMediaSource	,
			FeedActionName	,
			FeedActionLink	,
			FeedReference	, feedProperties, 
			FeedCallback
			);
		
	}

	protected void FeedCallback(FBResult result)
	{
		if (!string.IsNullOrEmpty(result.Error)) {
			
			this.lastResponse = "Error Response:\n" + result.Error;
			
			// A scene name containing "menu" is checked first; a name with neither "menu" nor
			// "game" closes no popup.
			if ( Application.loadedLevelName.Contains("menu"))
			{
				MSing.m.popupManager.RemoveLoading();
			}
			else if ( Application.loadedLevelName.Contains("game"))
			{
				GS.m.popupManager.RemoveLoading();
			}

		} else if (!string.IsNullOrEmpty(result.Text)) {
			this.lastResponse = "Success : " + result.Text;
			// FB 성공시 보상 팝업 나옴
			if ( this.rewardDelegate != null ) 
			{
				rewardDelegate();
			}
		} 
		else
		{
			if ( Application.loadedLevelName.Contains("menu"))
			{
				MSing.m.popupManager.RemoveLoading();
			}
			else if ( Application.loadedLevelName.Contains("game"))
			{
				GS.m.popupManager.RemoveLoading();
			}
		}
	}
	
	void CallFBPay() {
		// Buys one unit of PayProduct with the "purchaseitem" action.
		FB.Canvas.Pay(
			this.PayProduct, 
			"purchaseitem",
			1
		);
	}
	
	void CallFBAPI() {
		FB.API(this.ApiQuery, Facebook.HttpMethod.GET, this.Callback );
	}
	
	void CallFBGetDeepLink() {
		FB.GetDeepLink(this.DeepLinkCallback);
	}
	
	
	void DeepLinkCallback(FBResult response) {
		if (response.Text != null) {
            // A null text is skipped, but text that is not an absolute URI makes the Uri
            // constructor throw; only the position of "request_ids" in the query is logged.
            Uri targetUri = new Uri(response.Text);
            int requestIndex =
                targetUri.Query.IndexOf("request_ids");
                if (requestIndex != -1)
                {
                    NGUIDebug.Log(requestIndex);
                }
            
		}
	}

	public void CallAppEventLogEvent() {
		var param = new Dictionary<string, object>();
		param["fb_level"] = "Player Level";
		FB.AppEvents.LogEvent("fb_mobile_level_achieved", PlayerLevel, param);
		PlayerLevel = PlayerLevel + 1;
	}
	
	public void CallCanvasSetResolution() {
		int width;
		// Unparseable input falls back per value: "abc" as Width gives 800, and Top or Left fall
		// back to 0, not to their field defaults of "10".
		if (!int.TryParse(this.Width, out width)) {
			width = 800;
		}
		int height;
		if (!int.TryParse(this.Height, out height)) {
			height = 600;
		}
		float top;
		if (!float.TryParse(this.Top, out top)) {
			top = 0f;
		}
		float left;
		if (!float.TryParse(this.Left, out left)) {
			left = 0f;
		}
		
		// Each centering flag overrides its axis: Top is used only when not centered vertically,
		// Left only when not centered horizontally; with the field defaults, the canvas is 10 from
		// the top and centered horizontally.
		if (CenterHorizontal && CenterVertical) {
			FB.Canvas.SetResolution(width, height, false,
			                        0, 
			                        FBScreen.CenterVertical(),
			                        FBScreen.CenterHorizontal());
		} else if (CenterHorizontal) {
			FB.Canvas.SetResolution(width, height, false,
			                        0, 
			                        FBScreen.Top(top),
			                        FBScreen.CenterHorizontal());
		} else if (CenterVertical) {
			FB.Canvas.SetResolution(width, height, false,
			                        0, 
			                        FBScreen.CenterVertical(),
			                        FBScreen.Left(left));
		} else {
			FB.Canvas.SetResolution(width, height, false,
			                        0,
			                        FBScreen.Top(top),
			                        FBScreen.Left(left));
		}
	}
}
