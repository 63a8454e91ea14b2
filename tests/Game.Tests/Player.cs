using System;
using System.IO;
using UnityEngine;

/// <summary>A player with a fresh save folder: the start through the host's own set-up, to the main menu.</summary>
public sealed class Player : IDisposable
{
	readonly string saveFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

	public Player()
	{
		Directory.CreateDirectory(saveFolder);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", saveFolder);
		Engine.Reset();
	}

	/// <summary>Runs a command and returns what it prints.</summary>
	public string Do(string line) => Program.Command(line);

	/// <summary>The title, its start button, then the menu (the main layer).</summary>
	public string ToMenu()
	{
		Program.Start();
		Do("wait 5");
		Do("tap btn_Title");
		Do("wait 4");
		return Do("show");
	}

	/// <summary>A save past the tutorial: a first start, the tutorial marked done (555) and saved by the game's own
	/// code, then the game started again to the menu.</summary>
	public string ToMenuPastTutorial(Action<ZCV> save = null)
	{
		ToMenu();
		ZCV.m.gameData.SetTutorialState(555);
		ZCV.m.gameData.SaveData();
		save?.Invoke(ZCV.m);
		Restart();
		return ToMenu();
	}

	/// <summary>Quits and clears the engine, keeping the save.</summary>
	public void Restart()
	{
		Engine.quit = true;
		Engine.Reset();
	}

	public void Dispose()
	{
		Restart();
		Directory.Delete(saveFolder, true);
	}
}
