/*
 * Plays the opening of the game from the title through the host's own commands. One test checks
 * that the title opens the main menu. The other walks the tutorial to its name entry and checks
 * which names are refused and that a good one is saved.
 */
using UnityEngine;
using Xunit;

/// <summary>The start as a player plays it: the host's own scene set-ups and commands, a fresh save folder each.</summary>
[Collection("Engine")]
public class StartTests : NewPlayer
{
	[Fact]
	public void TheTitlesStartButtonOpensTheMenuOnTheMainLayer()
	{
		Program.Command("wait 5");
		Assert.Contains("[tap btn_Title]", Program.Command("show"));
		// An empty reply means the tap was taken.
		Assert.Equal("", Program.Command("tap btn_Title"));
		Program.Command("wait 5");
		string shown = Program.Command("show");
		Assert.Contains("scene: menu", shown);
		Assert.Contains("layer: MAIN", shown);
		Assert.Contains("lblGold: 3,000", shown);
	}

	[Fact]
	public void TheTutorialsNameEntryRefusesEmptyAndCensoredNamesAndSavesAGoodOne()
	{
		Program.Command("wait 5");
		Program.Command("tap btn_Title");
		Program.Command("wait 5");
		// The next button is tapped at most ten times, stopping as soon as the name input appears.
		for (int i = 0; i < 10 && !Program.Command("show").Contains("[type Input_ID TEXT]"); i++)
			Program.Command("tap Button_next");

		Program.Command("type Input_ID");
		Program.Command("tap Button_CheckID");
		Assert.Contains("toastLabel: " + Localization.Get("NO_SPACE"), Program.Command("show"));

		Program.Command("type Input_ID admin");
		Program.Command("tap Button_CheckID");
		Program.Command("tap Button_ID_OK");
		string shown = Program.Command("show");
		// A refused name shows a toast and leaves the input open for another try.
		Assert.Contains("toastLabel: " + Localization.Get("USERNAME_BAD"), shown);
		Assert.Contains("[type Input_ID TEXT]", shown);

		Program.Command("type Input_ID Tester");
		Program.Command("tap Button_CheckID");
		Program.Command("tap Button_ID_OK");
		Assert.DoesNotContain("[type Input_ID TEXT]", Program.Command("show"));
		Assert.Equal("Tester", ZCV.m.myUserInfo.GetUsername());
		// The name is read from PlayerPrefs after the engine quits and resets, so the check is
		// against the stored value, not the one in memory.
		Engine.quit = true;
		Engine.Reset();
		Assert.Equal("Tester", PlayerPrefs.GetString(PrefString.USERNAME));
	}
}
