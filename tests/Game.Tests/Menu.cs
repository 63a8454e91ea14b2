using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The program started as a player starts it, up to the main menu with a save past the tutorial.</summary>
public static class Menu
{
	public static void Open()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		Engine.Reset();
		Program.Start();
		Do("wait 3");
		Do("tap btn_Title");
		for (int i = 0; i < 3000 && !(ZCV.isReady && Application.loadedLevelName == "menu"); i++) Engine.Step();
		Assert.Equal("menu", Application.loadedLevelName);
		// The first start made the save; the player is past the tutorial from now on.
		ZCV.m.gameData.SetTutorialState(555);
		ZCV.m.gameData.SaveData();
		MSing.DestroySingleton();
		ZCV.m.LoadScene(ZCV.eSCENE.MAIN);
		Do("wait 5");
		Assert.Equal("menu", Application.loadedLevelName);
	}

	/// <summary>One command of the program; fails on a refusal (no such object, a disabled button).</summary>
	public static string Do(string command)
	{
		string output = Program.Command(command);
		Assert.DoesNotContain("no active object", output);
		return output;
	}
}
