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
		using var player = new Player();
		player.ToMenuPastTutorial();
		player.Do("tap Button_Setting");
		player.Do("tap Button_BGM");
		player.Do("tap Button_VIB");
		player.Do("tap Button_Close");
		Assert.Equal(new[] { false, true, false, true, true }, PlayerPrefsX.GetBoolArray("UISOUND_SETTING", true, 5));

		player.Do("tap Button_Setting");
		player.Do("tap Button_GoogleLogin");
		Assert.Contains("toastLabel: " + Localization.Get("NETWORK_ERROR_OCCURED"), player.Do("show"));
		Assert.Equal(0, PlayerPrefs.GetInt(PrefString.AUTO_LOGIN, 0));
		Assert.Contains("no active object", player.Do("tap Button_Facebook"));

		TextWriter stdout = Console.Out;
		var printed = new StringWriter();
		Console.SetOut(printed);
		try { player.Do("tap Button_Support"); }
		finally { Console.SetOut(stdout); }
		Assert.Contains("OpenURL: https://example.com/support", printed.ToString());
	}

	[Fact]
	public void ChangingTheLanguageReloadsTheTitleInThatLanguage()
	{
		using var player = new Player();
		player.ToMenuPastTutorial();
		player.Do("tap Button_Setting");
		player.Do("tap Button_Lang_Right");
		Assert.Contains("lbl_Language: Korean", player.Do("show"));
		player.Do("tap Button_Close");
		player.Do("tap btn1");
		player.Do("wait 5");
		Assert.Contains("scene: title", player.Do("show"));
		Assert.Equal(SystemLanguage.Korean, Localization.GetSelectedLanguage());
		player.Do("tap btn_Title");
		player.Do("wait 4");
		Assert.Contains("lblTitle: " + Localization.Get("MAIN"), player.Do("show"));
	}

	[Fact]
	public void DeletingTheAccountWipesTheSaveAndRestartsAtTheTitle()
	{
		using var player = new Player();
		player.ToMenuPastTutorial();
		player.Do("tap Button_Setting");
		player.Do("tap Button_DeleteAccount");
		player.Do("tap btn1");
		Assert.Contains(Localization.Get("WITHDRAW_DONE"), player.Do("show"));
		Assert.False(PlayerPrefs.HasKey(PrefString.GAME_DATA));
		player.Do("tap btn0");
		player.Do("wait 5");
		Assert.Contains("scene: title", player.Do("show"));
		player.Do("tap btn_Title");
		player.Do("wait 4");
		Assert.Equal(1, ZCV.m.gameData.GetTutorialState());
	}
}
