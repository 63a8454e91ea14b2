// The start: does Unity's part for the game's scripts. It registers the scenes in the build order of ZCV.eSCENE,
// loads the title, runs the frames on the engine's clock and takes a player's commands from standard input, one a
// line (see Command). The scene set-ups and what the commands read of the game's objects are in Scenes.cs.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

public static partial class Program
{
	/// <summary>Seconds of frames run after each command, so the game reacts.</summary>
	const float ReactSeconds = 0.5f;

	public static int Main(string[] args)
	{
		Start();
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null)
			Console.Write(Command(line));
		Engine.quit = true;
		return 0;
	}

	/// <summary>Registers the scenes in build order (ZCV.eSCENE) with the set-ups of their root objects.</summary>
	public static void RegisterScenes()
	{
		Engine.RegisterScene("title", () => Title());
		Engine.RegisterScene("menu", () => Menu());
		Engine.RegisterScene("game", GameScene.SetUp);
		Engine.RegisterScene("loading", () => Loading());
		Engine.RegisterScene("heroOlympics", OlympicScene.SetUp);
		Engine.RegisterScene("BattleReady", BattleReadyScene.SetUp);
	}

	/// <summary>The scenes, then the first one, as the player opens it.</summary>
	public static void Start()
	{
		RegisterScenes();
		Engine.LoadScene("title");
		Engine.Step();
	}

	/// <summary>Runs one command line, then a few frames; returns what it prints.</summary>
	public static string Command(string line)
	{
		var output = new StringBuilder();
		string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return "";
		string rest = words.Length > 1 ? words[1] : "";
		float[] n = Numbers(rest);
		switch (words[0])
		{
			case "tap":
			{
				// "tap NAME N" is the N-th active object of that name in hierarchy order, as show numbers them.
				string name = rest;
				int nth = 1, space = rest.LastIndexOf(' ');
				if (space > 0 && int.TryParse(rest.Substring(space + 1), out int k) && k > 0) { name = rest.Substring(0, space); nth = k; }
				GameObject go = Find(name, nth);
				string refusal = go == null ? "no active object named " + rest : Refusal(go);
				if (refusal != null) output.AppendLine(refusal);
				else go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				break;
			}
			case "type":
			{
				string[] nameText = rest.Split(' ', 2);
				GameObject go = GameObject.Find(nameText[0]);
				string refusal = go == null ? "no active object named " + nameText[0] : Type(go, nameText.Length > 1 ? nameText[1] : "");
				if (refusal != null) output.AppendLine(refusal);
				break;
			}
			case "touch" when n != null && n.Length == 2:
				Feed(new Touch(0, new Vector2(n[0], n[1]), TouchPhase.Began));
				Feed(new Touch(0, new Vector2(n[0], n[1]), TouchPhase.Ended));
				break;
			case "drag" when n != null && n.Length == 4:
				Feed(new Touch(0, new Vector2(n[0], n[1]), TouchPhase.Began));
				for (int i = 1; i <= 10; i++)
					Feed(new Touch(0, new Vector2(n[0] + (n[2] - n[0]) * i / 10f, n[1] + (n[3] - n[1]) * i / 10f), TouchPhase.Moved));
				Feed(new Touch(0, new Vector2(n[2], n[3]), TouchPhase.Ended));
				break;
			case "wait" when n != null && n.Length == 1:
				Engine.Run(n[0]);
				break;
			case "show":
				output.AppendLine("scene: " + Application.loadedLevelName);
				Show(output);
				break;
			case "quit":
				Engine.quit = true;
				break;
			default:
				output.AppendLine("unknown command: " + line.Trim() + " (tap NAME [N], type NAME TEXT, touch X Y, drag X1 Y1 X2 Y2, wait SECONDS, show, quit)");
				return output.ToString();
		}
		Engine.Run(ReactSeconds);
		return output.ToString();
	}

	/// <summary>One frame with these touches.</summary>
	static void Feed(Touch touch)
	{
		Input.SetTouches(touch);
		Engine.Step();
	}

	static float[] Numbers(string text)
	{
		string[] parts = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		var numbers = new float[parts.Length];
		for (int i = 0; i < parts.Length; i++)
			if (!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i])) return null;
		return numbers;
	}
}
