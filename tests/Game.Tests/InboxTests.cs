/*
 * Puts a gold mail and a ruby mail into the inbox and saves it, then restarts so the HUD's inbox
 * lists them from the save. It collects the gold once and deletes the ruby mail without paying it
 * out. A second restart shows that both the emptied inbox and the added gold were kept.
 */
using UnityEngine;
using Xunit;

/// <summary>The inbox as a player opens it from the HUD: saved mail is listed, collected once and deleted.</summary>
[Collection("Engine")]
public class InboxTests
{
	static void Mail(ZCV zcv, string no, eITEM type, int count)
	{
		var mail = new InboxData { mailNo = no, inboxType = eINBOX.ITEM, strMessage = "QUEST_ALL_DONE_REWARD" };
		mail.senderInfo.uid = mail.senderInfo.username = "Admin";
		mail.reward.itemType = type;
		// The reward count is stored through ZUtil.SetValue, not as a plain int.
		mail.reward.count = ZUtil.SetValue(count);
		zcv.inboxManager.Add(mail);
	}

	[Fact]
	public void SavedMailIsListedCollectedOnceAndDeleted()
	{
		Menu.Open();
		ZCV zcv = ZCV.m;
		Mail(zcv, "1", eITEM.GOLD, 500);
		Mail(zcv, "2", eITEM.RUBY, 5);
		zcv.inboxManager.SaveData();
		Menu.Restart();
		Menu.Do("tap Button_inbox");
		string shown = Menu.Do("show");
		Assert.Contains("layer: INBOX", shown);
		Assert.Contains("lbl_itemCount: 500", shown);
		// The newline after 5 stops this from matching the 500 row, whose text also begins with 5.
		Assert.Contains("lbl_itemCount: 5\n", shown);

		int gold = ZCV.m.gameData.GetGold();
		Menu.Do("tap Button_Collect");
		Assert.Equal(gold + 500, ZCV.m.gameData.GetGold());
		Assert.DoesNotContain("lbl_itemCount: 500", Menu.Do("show"));
		Assert.Equal(1, ZCV.m.inboxManager.GetCount());

		int ruby = ZCV.m.gameData.GetRuby();
		Menu.Do("tap Button_Delete");
		Menu.Do("tap btn1");
		Assert.Equal(ruby, ZCV.m.gameData.GetRuby());
		Assert.Equal(0, ZCV.m.inboxManager.GetCount());
		// With no mail left the collect button is gone, so Program.Command reports that no active
		// object has that name.
		Assert.Contains("no active object", Program.Command("tap Button_Collect"));

		Menu.Restart();
		Assert.Equal(0, ZCV.m.inboxManager.GetCount());
		Assert.Equal(gold + 500, ZCV.m.gameData.GetGold());
	}
}
