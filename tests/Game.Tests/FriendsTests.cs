/*
 * Saves two friends under the friend-list pref and restarts, so the friends layer loads them from
 * the save. The friend button is hidden, so the layer is opened by calling the HUD's click handler
 * directly. The test then taps each friend action and the search, and checks each result by the
 * toast it shows and by the list left in ZCV.m.flc.
 */
using UnityEngine;
using Xunit;

/// <summary>The friends layer, opened as the HUD's (hidden) friend button opens it, with the save's friends.</summary>
[Collection("Engine")]
public class FriendsTests
{
	[Fact]
	public void TheTabsListTheSavesFriendsAndTheServerActionsAnswerAsStandalone()
	{
		Menu.Open();
		ZCV zcv = ZCV.m;
		zcv.flc.AddMyFriend(new UserInfo { uid = "u1", username = "Ally" });
		zcv.flc.AddMyFriend(new UserInfo { uid = "u2", username = "Buddy" });
		ZPlayerPrefs.SetString(PrefString.FRIEND_LIST, zcv.flc.ToString());
		Menu.Restart();
		HudLayer hud = Object.FindObjectOfType<HudLayer>();
		Assert.Contains("no active object", Program.Command("tap Button_friend"));
		// Calling the handler with the button's own object does what a tap would, since the hidden
		// button cannot take one.
		hud.OnButtonClick(hud.btnFriend.gameObject);
		Menu.Do("wait 1");
		string shown = Menu.Do("show");
		Assert.Contains("layer: FRIENDS", shown);
		Assert.Contains("lbl_UserID: Ally", shown);
		Assert.Contains("lbl_UserID: Buddy", shown);

		Menu.Do("tap Button_Gift");
		Assert.Contains("toastLabel: " + Localization.Get("HEART_HAS_BEEN_SENT"), Menu.Do("show"));
		Menu.Do("tap Button_View");
		Assert.Contains("toastLabel: " + Localization.Get("VISIT_DATA_ERROR"), Menu.Do("show"));
		Menu.Do("tap Button_Delete");
		// btn1 answers the confirmation that Button_Delete raises, and the single assertion after
		// it shows that one of the two friends was removed.
		Menu.Do("tap btn1");
		shown = Menu.Do("show");
		Assert.Contains("toastLabel: " + Localization.Get("FRIEND_HAS_BEEN_DEL"), shown);
		Assert.Single(ZCV.m.flc.GetMyFriendList());

		Menu.Do("tap Button_Recommened");
		Assert.DoesNotContain("lbl_UserID:", Menu.Do("show"));
		Menu.Do("tap Button_Search");
		Menu.Do("type input_Search Stranger");
		Menu.Do("tap Button_Search");
		Assert.Contains("toastLabel: " + Localization.Get("COULD_FIND_FRIEND"), Menu.Do("show"));
	}
}
