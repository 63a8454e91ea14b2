using System;
using System.IO;
using UnityEngine;
using Xunit;
using State = TutorialManager.eTUTORIAL_STATE;

/// <summary>The tutorial as a new player follows it: the host's own set-up and commands, from an empty save.</summary>
[Collection("Engine")]
public class TutorialTests : IDisposable
{
	readonly string saveFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

	public TutorialTests()
	{
		Directory.CreateDirectory(saveFolder);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", saveFolder);
		Engine.Reset();
		Program.Start();
	}

	public void Dispose()
	{
		Engine.quit = true;
		Engine.Reset();
		Directory.Delete(saveFolder, true);
	}

	static State Saved() => (State)ZCV.m.gameData.GetTutorialState();

	/// <summary>Taps through the dialog until show lists the text.</summary>
	static string NextUntil(string text)
	{
		string shown = Program.Command("show");
		for (int i = 0; i < 20 && !shown.Contains(text); i++)
		{
			Program.Command("tap Button_next");
			shown = Program.Command("show");
		}
		Assert.Contains(text, shown);
		return shown;
	}

	[Fact]
	public void ANewPlayerFollowsTheTutorialFromTheFirstDialogIntoTheDemoBattleAndResumesThereAfterARestart()
	{
		Program.Command("wait 5");
		Program.Command("tap btn_Title");
		Program.Command("wait 5");
		Assert.Equal(State.FIRST_DIALOG, Saved());

		NextUntil("[type Input_ID TEXT]");
		Assert.Equal(State.ENTER_ID, Saved());
		Program.Command("type Input_ID Tester");
		Program.Command("tap Button_CheckID");
		Program.Command("tap Button_ID_OK");
		Assert.Equal(State.SECOND_DIALOG, Saved());

		NextUntil("scene: game");
		Assert.Equal(State.INGAME_INIT, Saved());

		Engine.quit = true;
		Engine.Reset();
		Program.Start();
		Program.Command("wait 5");
		Program.Command("tap btn_Title");
		Program.Command("wait 5");
		Assert.Contains("scene: game", Program.Command("show"));
		Assert.Equal(State.INGAME_INIT, Saved());
	}
}
