using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The program started as a player starts it, up to the main menu with a save past the tutorial.</summary>
public static class Menu
{
	/// <summary>A new player: the first start makes the save, which is then set past the tutorial.</summary>
	public static void Open()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Engine.Reset();
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		Start();
		ZCV.m.gameData.SetTutorialState(555);
		ZCV.m.gameData.SaveData();
		MSing.DestroySingleton();
		ZCV.m.LoadScene(ZCV.eSCENE.MAIN);
		Do("wait 5");
		Assert.Equal(eLAYER.MAIN, MSing.m.layerController.GetTopLayer_eLAYER());
	}

	/// <summary>The player quits (the prefs are written) and starts the program again on the same save.</summary>
	public static void Restart()
	{
		Do("quit");
		Start();
	}

	static void Start()
	{
		Engine.Reset();
		Program.Start();
		Do("wait 3");
		Do("tap btn_Title");
		for (int i = 0; i < 3000 && !(ZCV.isReady && Application.loadedLevelName == "menu"); i++) Engine.Step();
		Do("wait 2");
		Assert.Equal("menu", Application.loadedLevelName);
	}

	/// <summary>One command of the program; fails on a refusal (no such object, a disabled or covered button).</summary>
	public static string Do(string command)
	{
		string output = Program.Command(command);
		Assert.DoesNotContain("no active object", output);
		Assert.DoesNotContain("is disabled", output);
		Assert.DoesNotContain("is covered", output);
		return output;
	}
}

/// <summary>A new player: the program started by its own set-up on an empty save folder, removed afterwards.</summary>
public abstract class NewPlayer : IDisposable
{
	readonly string saveFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

	protected NewPlayer()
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
}
