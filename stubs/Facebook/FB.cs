// Stands in for the Facebook SDK for Unity (FB, FB.Canvas, FB.AppEvents, FBResult, FBScreen,
// Facebook.HttpMethod and the SDK's delegates). Nothing ever signs in: Init answers at once as
// initialised, Login answers cancelled, IsLoggedIn stays false, and every call that needs a
// signed-in user answers with an error.
using System.Collections.Generic;

public delegate void FacebookDelegate(FBResult result);
public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isUnityShown);

namespace Facebook
{
	public enum HttpMethod
	{
		GET,
	}
}

public class FBResult
{
	public string Text { get; private set; }
	public string Error { get; private set; }

	public FBResult(string text, string error = null)
	{
		Text = text;
		Error = error;
	}
}

public static class FB
{
	private const string NOT_LOGGED_IN = "not logged in to Facebook";

	public static bool IsLoggedIn
	{
		get { return false; }
	}

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		if (onInitComplete != null) {
			onInitComplete();
		}
	}

	public static void Login(string scope = "", FacebookDelegate callback = null)
	{
		if (callback != null) {
			callback(new FBResult("{\"cancelled\":true}"));
		}
	}

	public static void Logout()
	{
	}

	public static void ActivateApp()
	{
	}

	public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null,
		int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
	{
		AnswerError(callback);
	}

	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
	{
		AnswerError(callback);
	}

	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "",
		string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "",
		Dictionary<string, string[]> properties = null, FacebookDelegate callback = null)
	{
		AnswerError(callback);
	}

	public static void GetDeepLink(FacebookDelegate callback)
	{
		AnswerError(callback);
	}

	private static void AnswerError(FacebookDelegate callback)
	{
		if (callback != null) {
			callback(new FBResult(null, NOT_LOGGED_IN));
		}
	}

	public static class Canvas
	{
		/// <summary>
		/// The empty body leaves the canvas size as it is, and the FBScreen layouts below keep none
		/// of their arguments, whereas the SDK resizes the player on the Facebook canvas.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen, float preferredFullscreenWidth = 0, params FBScreen.Layout[] layoutParams)
		{
		}

		public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null,
			string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate callback = null)
		{
			AnswerError(callback);
		}
	}

	public static class AppEvents
	{
		/// <summary>
		/// Nothing is logged here, whereas the SDK sends the event to Facebook's app-event
		/// analytics.
		/// </summary>
		public static void LogEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
		}
	}
}

public static class FBScreen
{
	public class Layout
	{
	}

	public static Layout CenterHorizontal()
	{
		return new Layout();
	}

	public static Layout CenterVertical()
	{
		return new Layout();
	}

	public static Layout Left(float left)
	{
		return new Layout();
	}

	public static Layout Top(float top)
	{
		return new Layout();
	}
}
