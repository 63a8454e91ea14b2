using System;
using System.IO;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

[Collection("Engine")]
public class BattleTests
{
	readonly ITestOutputHelper output;
	public BattleTests(ITestOutputHelper output) { this.output = output; }

	/// <summary>A new player's save, ready in the menu's place: the scenes registered, ZCV through its start.</summary>
	static void NewPlayer()
	{
		string dir = Path.Combine(Path.GetTempPath(), "battle-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		Engine.Reset();
		Engine.RegisterScene("title", () => { });
		Engine.RegisterScene("menu", () => { });
		Engine.RegisterScene("game", GameScene.SetUp);
		Engine.RegisterScene("loading", () =>
		{
			var go = new GameObject("LoadingTemp");
			go.SetActive(false);
			go.AddComponent<LoadingTemp>();
			Engine.Wire(go);
			go.SetActive(true);
		});
		Engine.RegisterScene("heroOlympics", () => { });
		Engine.RegisterScene("BattleReady", () => { });
		Engine.LoadScene("title");
		ZCV z = ZCV.m;
		for (int i = 0; i < 3000 && !ZCV.isReady; i++) Engine.Step();
		Assert.True(ZCV.isReady, "ZCV did not get ready");
	}

	[Fact]
	public void AStageBattleRunsToItsResult()
	{
		NewPlayer();
		ZCV.m.stageType = eSTAGETYPE.stage;
		ZCV.m.stageIndex = 0;
		ZCV.m.isPVPStage = false;
		ChapterObstacleParser parser = ZCV.m.chapterParserManager.GetStageParser(eSTAGETYPE.stage, eWORLD.NORMAL, 0);
		for (int i = 0; i < 600 && !parser.IsReady(); i++) Engine.Step();
		ZCV.m.playStageInfo = ZCV.m.chapterParserManager.GetStageInfo(0);
		ZCV.m.LoadScene(ZCV.eSCENE.GAME);
		for (int i = 0; i < 600 && (GS.m == null || GS.m.gameManager == null || GS.m.gameManager.state != eGAMESTATE.WAIT_FOR_START); i++) Engine.Step();
		output.WriteLine("state " + GS.m.gameManager.state);
		GameObject.Find("Button_go").SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		for (int i = 0; i < 60 * 120 && GS.m.gameManager.state != eGAMESTATE.GAMEOVER; i++) Engine.Step();
		output.WriteLine("state " + GS.m.gameManager.state);
	}
}
