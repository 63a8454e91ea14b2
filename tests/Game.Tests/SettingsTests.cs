/*
 * Uses the settings popup from the menu's top bar. It covers sound toggles saved to PlayerPrefs,
 * sign-in buttons that fail without a network, the support link, the language switch that reloads
 * the title, and account deletion that starts a new player.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The settings popup of the menu's top bar, as a player uses it.</summary>
[Collection("Engine")]
public class SettingsTests
{
	[Fact]
	public void SoundIsSavedSignInsAnswerCancelledAndSupportPrintsItsAddress()
	{
		Menu.Open();
		Menu.Do("tap Button_Setting");
		Menu.Do("tap Button_BGM");
		Menu.Do("tap Button_VIB");
		Menu.Do("tap Button_Close");
		// The two toggles turn off two of the stored entries, and the rest keep their default of
		// true.
		Assert.Equal(new[] { false, true, false, true, true }, PlayerPrefsX.GetBoolArray("UISOUND_SETTING", true, (int)Popup_GNB_Setting.eSETTINGINFO.MAX));

		Menu.Do("tap Button_Setting");
		Menu.Do("tap Button_GoogleLogin");
		Assert.Contains("toastLabel: " + Localization.Get("NETWORK_ERROR_OCCURED"), Menu.Do("show"));
		// The failed sign-in leaves auto-login off, and the other sign-in button is not shown.
		Assert.Equal(0, PlayerPrefs.GetInt(PrefString.AUTO_LOGIN, 0));
		Assert.Contains("no active object", Program.Command("tap Button_Facebook"));

		TextWriter stdout = Console.Out;
		var printed = new StringWriter();
		// Console output is captured so the OpenURL line can be read. It is restored in finally,
		// so it comes back even if the tap throws.
		Console.SetOut(printed);
		try { Menu.Do("tap Button_Support"); }
		finally { Console.SetOut(stdout); }
		Assert.Contains("OpenURL: https://example.com/support", printed.ToString());
	}

	[Fact]
	public void ChangingTheLanguageReloadsTheTitleInThatLanguage()
	{
		Menu.Open();
		Menu.Do("tap Button_Setting");
		Menu.Do("tap Button_Lang_Right");
		Assert.Contains("lbl_Language: Korean", Menu.Do("show"));
		Menu.Do("tap Button_Close");
		// btn1 confirms the language change, which reloads the title scene. The menu title is then
		// compared with the Korean text for its key.
		Menu.Do("tap btn1");
		Menu.Do("wait 5");
		Assert.Contains("scene: title", Menu.Do("show"));
		Assert.Equal(SystemLanguage.Korean, Localization.GetSelectedLanguage());
		Menu.Do("tap btn_Title");
		Menu.Do("wait 4");
		Assert.Contains("lblTitle: " + Localization.Get("MAIN"), Menu.Do("show"));
	}

	[Fact]
	public void DeletingTheAccountFromTheMainScreenRestartsAtTheTitleAsANewPlayer()
	{
		Menu.Open();
		ZCV.m.gameData.AddRun(-5);	// run is refilling: a start of the menu saves the game
		Menu.Do("tap Button_Setting");
		Menu.Do("tap Button_DeleteAccount");
		Menu.Do("tap btn1");
		Assert.Contains(Localization.Get("WITHDRAW_DONE"), Menu.Do("show"));
		// The confirmed deletion removes the saved game key, so the next start begins at tutorial
		// state 1 with 3,000 gold.
		Assert.False(PlayerPrefs.HasKey(PrefString.GAME_DATA));
		Menu.Do("tap btn0");
		Menu.Do("wait 5");
		Assert.Contains("scene: title", Menu.Do("show"));
		Menu.Restart();
		Assert.Equal(1, ZCV.m.gameData.GetTutorialState());
		Assert.Contains("lblGold: 3,000", Menu.Do("show"));
	}
}
