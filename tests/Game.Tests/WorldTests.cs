using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The way from the main menu into a battle: world map, stage map, story dialog, battle-ready, loading.</summary>
[Collection("Engine")]
public class WorldTests
{
	/// <summary>A save past the tutorial with normal stages 0-12 cleared (stars 3, 2, 1 on stages 10-12), started again.</summary>
	static void SaveAtStage13()
	{
		Menu.Open();
		ZCV.m.gameData.SetStage(eWORLD.NORMAL, 13);
		ZCV.m.gameData.SaveData();
		for (int i = 0; i < 3; i++) ZCV.m.myStageClearDataManager.SetStageStar(eWORLD.NORMAL, 10 + i, i);
		ZCV.m.myStageClearDataManager.SaveData(null);
		Menu.Restart();
	}

	static string Shown() => Program.Command("show");

	[Fact]
	public void StartOpensTheWorldMapAtTheSavesChapterWithItsStageMap()
	{
		SaveAtStage13();
		Menu.Do("tap Button_start");
		Menu.Do("wait 1");
		string shown = Shown();
		Assert.Contains("layer: WORLDMAP", shown);
		Assert.Contains("stageLevelText: Chapter 2", shown);
		Assert.Contains("[tap Button_stage_04]", shown);
		Assert.Contains("[tap Button_stage_05, disabled]", shown);
		Assert.Equal(10, MSing.m.stageMapLayer.btnStages[0].stageIndex);
	}

	[Fact]
	public void StageUnlockAndStarRules()
	{
		SaveAtStage13();
		Menu.Do("tap Button_start");
		Menu.Do("wait 1");
		StageButton[] stages = MSing.m.stageMapLayer.btnStages;
		// Cleared stages show the stars the save holds (0 is three stars); the next stage is open; later ones are locked.
		string[] stars = { "Star3", "Star2", "Star1" };
		for (int i = 0; i < 3; i++)
		{
			Assert.True(stages[i].btnStage.isEnabled);
			Assert.True(stages[i].clearStar.gameObject.activeSelf);
			Assert.Equal(stars[i], stages[i].clearStar.spriteName);
		}
		Assert.True(stages[3].btnStage.isEnabled);
		Assert.False(stages[3].clearStar.gameObject.activeSelf);
		Assert.Equal("4", stages[3].stageIndexSprite.spriteName);
		for (int i = 4; i < ChapterObstacleParser.NUM_OF_STAGE_PER_CHAPTER; i++) Assert.False(stages[i].btnStage.isEnabled);
		// The story of a stage the save has reached counts as read (the skip button shows).
		Assert.Equal(13, PlayerPrefs.GetInt("DIALOG_READ_NUM"));
		Assert.Contains("Button_stage_05 is disabled", Program.Command("tap Button_stage_05"));
		// Ten cleared stages open one chapter: chapter 3 is locked as well.
		Menu.Do("tap Button_Right");
		Menu.Do("wait 1");
		Assert.All(MSing.m.stageMapLayer.btnStages, s => Assert.False(s.btnStage.isEnabled));
		// A world opens only once the save has reached it; the level select refuses the others.
		Menu.Do("tap Button_LevelSelect");
		Assert.Contains("Button_Master is disabled", Program.Command("tap Button_Master"));
		Assert.Contains("Button_Hell is disabled", Program.Command("tap Button_Hell"));
		Menu.Do("tap Button_Normal");
		Assert.Equal(eWORLD.NORMAL, ZCV.m.gameData.GetSelectWorld());
		ZCV.m.gameData.SetWorld(eWORLD.MASTER);
		Menu.Do("tap Button_LevelSelect");
		Assert.True(MSing.m.layerController.worldmapLayer.popup_LevelSelect.uiButton[(int)eWORLD.MASTER].isEnabled);
		Assert.Contains("Button_Hell is disabled", Program.Command("tap Button_Hell"));
	}

	[Fact]
	public void TheMasterAndHellWorldsStageMapsListTheirTenStagesOnceTheSaveReachesThem()
	{
		Menu.Open();
		ZCV.m.gameData.SetWorld(eWORLD.HELLKEEPER);
		ZCV.m.gameData.SaveData();
		Menu.Restart();
		Menu.Do("tap Button_start");
		Menu.Do("wait 1");
		foreach (var (button, world, name) in new[] { ("Button_Master", eWORLD.MASTER, "Master"), ("Button_Hell", eWORLD.HELLKEEPER, "Hellkeeper") })
		{
			Menu.Do("tap Button_LevelSelect");
			Menu.Do("tap " + button);
			Menu.Do("wait 1");
			Assert.Contains("worldText: " + name, Shown());
			Assert.Equal(world, ZCV.m.gameData.GetSelectWorld());
			StageButton[] stages = MSing.m.stageMapLayer.btnStages;
			Assert.Equal(ChapterObstacleParser.NUM_OF_STAGE_PER_CHAPTER, stages.Length);
			for (int i = 0; i < ChapterObstacleParser.NUM_OF_STAGE_PER_CHAPTER; i++) Assert.Equal(i, stages[i].stageIndex);
			// The chapter comes from the world's own file, which pays more than the normal world's first stage (exp 20).
			ChapterObstacleParser chapter = ZCV.m.chapterParserManager.GetChapterParser(eSTAGETYPE.stage, world, 0);
			Assert.EndsWith("stage" + StaticString.STR_STAGE_PREFIX[(int)world] + "0001", chapter.GetFilename());
			Assert.True(chapter.GetStageExp(0) > 20);
		}
	}

	[Fact]
	public void AStageOpensItsStoryThenTheBattleReadyScreenWhoseBattleGoesThroughLoadingToTheGame()
	{
		Menu.Open();
		Menu.Do("tap Button_start");
		Menu.Do("wait 1");
		Menu.Do("tap Button_stage_01");
		Menu.Do("wait 3");
		Assert.Contains("dialogText: Wolves and ratmen hold the roads", Shown());
		Menu.Do("tap Button_skip");
		Menu.Do("wait 2");
		string shown = Shown();
		Assert.Contains("layer: BATTLE_READY", shown);
		Assert.Contains("lblAp: 6/7", shown);
		Assert.Contains("lbl_Name: Squire  [tap MySquadItem(Clone)]", shown);
		Assert.Equal(0, ZCV.m.stageIndex);

		GameObject.Find("Button_battle").SendMessage("OnClick");
		var scenes = new List<string>();
		LoadingTemp loading = null;
		for (int i = 0; i < 120; i++)
		{
			Engine.Step();
			if (!scenes.Contains(Application.loadedLevelName)) scenes.Add(Application.loadedLevelName);
			if (Application.loadedLevelName == "loading") loading ??= Object.FindObjectOfType<LoadingTemp>();
		}
		Assert.Equal(new[] { "loading", "game" }, scenes);
		// The loading screen showed a tip that playinfo's weights chose; the game scene's loading popup takes it over.
		string tip = loading.popup_Loading.lbl_TipDesc.text;
		Assert.Equal(tip, GS.m.popupManager.popupLoading.lbl_TipDesc.text);
		Assert.DoesNotContain("TIP_DESC", tip);
		Assert.Equal(25, ZCV.m.gameData.GetRun());
	}

	[Fact]
	public void ABattleSetChangeIsSavedOnBack()
	{
		Menu.Open();
		Menu.Do("tap Button_start");
		Menu.Do("wait 1");
		Menu.Do("tap Button_stage_01");
		Menu.Do("tap Button_skip");
		Menu.Do("wait 2");
		Menu.Do("tap Button_set_B");
		Assert.Contains("lblAp: 0/7", Shown());
		// The second and third rows go into the set, and the third comes back out.
		Assert.Contains("lbl_Name: Pawn  [tap MySquadItem(Clone) 2]", Shown());
		Menu.Do("tap MySquadItem(Clone) 2");
		Menu.Do("tap MySquadItem(Clone) 3");
		Assert.Contains("lblAp: 4/7", Shown());
		Menu.Do("tap MySquadItem(Clone) 3");
		Assert.Contains("lblAp: 2/7", Shown());
		// The hero tab shows the heroes instead of the squads; the battle set's one hero is the saved hero.
		Menu.Do("tap Button_hero");
		string heroes = Shown();
		Assert.Contains("[tap MyHeroItem(Clone)]", heroes);
		Assert.DoesNotContain("[tap MySquadItem(Clone)]", heroes);
		Assert.True(ZCV.m.heroData.GetSelect(0));
		Menu.Do("tap Button_back");
		Assert.Contains("layer: WORLDMAP", Shown());

		Menu.Restart();
		Assert.Equal(1, ZCV.m.squadData.GetBattleSet());
		for (int i = 0; i < ZCV.m.squadData.Count; i++) Assert.Equal(i == 1, ZCV.m.squadData.GetSelect(i));
	}
}
