using UnityEngine;
using Xunit;

/// <summary>The friends layer, opened as the HUD's (hidden) friend button opens it, with the save's friends.</summary>
[Collection("Engine")]
public class FriendsTests
{
	[Fact]
	public void TheTabsListTheSavesFriendsAndTheServerActionsAnswerAsStandalone()
	{
		using var player = new Player();
		player.ToMenuPastTutorial(zcv =>
		{
			zcv.flc.AddMyFriend(new UserInfo { uid = "u1", username = "Ally" });
			zcv.flc.AddMyFriend(new UserInfo { uid = "u2", username = "Buddy" });
			ZPlayerPrefs.SetString(PrefString.FRIEND_LIST, zcv.flc.ToString());
		});
		HudLayer hud = Object.FindObjectOfType<HudLayer>();
		Assert.Contains("no active object", player.Do("tap Button_friend"));
		hud.OnButtonClick(hud.btnFriend.gameObject);
		player.Do("wait 1");
		string shown = player.Do("show");
		Assert.Contains("layer: FRIENDS", shown);
		Assert.Contains("lbl_UserID: Ally", shown);
		Assert.Contains("lbl_UserID: Buddy", shown);

		player.Do("tap Button_Gift");
		Assert.Contains("toastLabel: " + Localization.Get("HEART_HAS_BEEN_SENT"), player.Do("show"));
		player.Do("tap Button_View");
		Assert.Contains("toastLabel: " + Localization.Get("VISIT_DATA_ERROR"), player.Do("show"));
		player.Do("tap Button_Delete");
		player.Do("tap btn1");
		shown = player.Do("show");
		Assert.Contains("toastLabel: " + Localization.Get("FRIEND_HAS_BEEN_DEL"), shown);
		Assert.Single(ZCV.m.flc.GetMyFriendList());

		player.Do("tap Button_Recommened");
		Assert.DoesNotContain("lbl_UserID:", player.Do("show"));
		player.Do("tap Button_Search");
		player.Do("type input_Search Stranger");
		player.Do("tap Button_Search");
		Assert.Contains("toastLabel: " + Localization.Get("COULD_FIND_FRIEND"), player.Do("show"));
	}
}
