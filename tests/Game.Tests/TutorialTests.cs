using UnityEngine;
using Xunit;
using State = TutorialManager.eTUTORIAL_STATE;

/// <summary>The tutorial as a new player follows it: the host's own set-up and commands, from an empty save.</summary>
[Collection("Engine")]
public class TutorialTests : NewPlayer
{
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

	/// <summary>Taps the pointer once show names this target under it.</summary>
	static void Follow(string target)
	{
		string shown = Program.Command("show");
		for (int i = 0; i < 60 && !shown.Contains("pointer: " + target); i++)
		{
			Program.Command(shown.Contains("[tap Button_next]") ? "tap Button_next" : "wait 1");
			shown = Program.Command("show");
		}
		Assert.Contains("pointer: " + target + "  [tap Button_Click]", shown);
		Assert.Equal("", Program.Command("tap Button_Click"));
	}

	static void Title()
	{
		Program.Command("wait 5");
		Program.Command("tap btn_Title");
		Program.Command("wait 5");
	}

	[Fact]
	public void ANewPlayerFollowsThePointerThroughTheDemoBattleToTheFirstStageAndResumesAfterARestart()
	{
		Title();
		Assert.Equal(State.FIRST_DIALOG, Saved());
		NextUntil("[type Input_ID TEXT]");
		Assert.Equal(State.ENTER_ID, Saved());
		Program.Command("type Input_ID Tester");
		Program.Command("tap Button_CheckID");
		Program.Command("tap Button_ID_OK");
		Assert.Equal(State.SECOND_DIALOG, Saved());

		NextUntil("scene: game");
		NextUntil("pointer: swipe the field to the left  [drag 1000 360 200 360]");
		Assert.Equal(State.INGAME_CHECKENEMY, Saved());
		Program.Command("drag 1000 360 200 360");
		Program.Command("drag 1000 360 200 360");
		Assert.Contains("pointer: swipe the field to the right  [drag 200 360 1000 360]", Program.Command("show"));
		Program.Command("drag 200 360 1000 360");
		Program.Command("drag 200 360 1000 360");
		Assert.Equal(State.INGAME_00_BEFORE_DIALOG, Saved());

		// A restart in the demo battle plays it again from its start.
		Program.Command("quit");
		Engine.Reset();
		Program.Start();
		Title();
		NextUntil("pointer: swipe the field to the left");
		Assert.Equal(State.INGAME_CHECKENEMY, Saved());
		Program.Command("drag 1000 360 200 360");
		Program.Command("drag 1000 360 200 360");
		Program.Command("drag 200 360 1000 360");
		Program.Command("drag 200 360 1000 360");

		foreach (string target in new[] { "Squad_prefab_unit/Unit_G1_SQUIRE", "Squad_prefab_unit/Unit_W1_PAWN", "Squad_prefab_unit/Unit_C1_ACOLYTE",
			"Squad_prefab_unit/Unit_M1_APPRENTICE", "Squad_prefab_unit/Unit_H1_ARCHER", "Squad_prefab_unit/Unit_R1_THIEF", "Squad_prefab_unit/HeroW_01_00",
			"Button_go", "SquadSkill0", "SquadSkill1", "SquadSkill2", "SquadSkill3", "HeroSkill0", "HeroSkill1", "btnSkillList1", "btnSkillList0" })
		{
			State before = Saved();
			Follow(target);
			Assert.True(Saved() > before, target);
		}
		Assert.Equal(State.INGAME_TUTORIAL_END_BEFORE_DIALOG, Saved());
		Follow("Button_map");
		Program.Command("wait 5");

		string shown = NextUntil("pointer: Button_stage_01  [tap Button_Click]");
		Assert.Contains("scene: menu", shown);
		Assert.Contains("layer: WORLDMAP", shown);
		Assert.Equal(State.MENU_STAGE_01_SELECT, Saved());
	}

	[Fact]
	public void TheSecondPartsHeroPassiveStepRaisesThePassiveOfTheHeroAPlayerHasThenForTenRubies()
	{
		// Past the first part, the stages played have nearly filled the level-10 squire's bar, whose full bar opens the
		// second part; the hero fought beside it, took the same experience from each kill and rose a level each time
		// its experience passed the next level's total in its table.
		Title();
		ZCV.m.gameData.SetTutorialState((int)State.TUTORIAL_02_START);
		for (int stage = 0; stage < 9; stage++) ZCV.m.gameData.GoNextStage(stage);
		SquadInfo squire = ZCV.m.squadData.GetMySquadInfo(0).squad;
		squire.exp = ZCV.m.xmlManager.GetSquadParser(squire.squadType).GetExp(squire.level) + 200;
		SquadInfo hero = ZCV.m.heroData.GetMySquadInfo(0).squad;
		hero.exp = 200;
		while (hero.exp > ZCV.m.xmlManager.GetHeroParser(hero.squadType, hero.star).GetExp(hero.level + 1) && ZCV.m.heroData.AddLevelAt(0, true, true)) { }
		ZCV.m.gameData.SaveData();
		ZCV.m.squadData.SaveData();
		ZCV.m.heroData.SaveData();
		Program.Command("quit");
		Engine.Reset();
		Program.Start();
		Title();
		int rubies = ZCV.m.gameData.GetRuby();

		// The chapter's last stage is played and won; back on the map the second part opens, and its pointer is followed
		// to the hero tab's Level Up on the passive screen.
		foreach (string command in new[] { "tap Button_start", "wait 3", "tap Button_stage_10", "wait 2", "tap Button_battle", "wait 5", "tap Button_go" })
			Menu.Do(command);
		for (int i = 0; i < 300 && Application.loadedLevelName == "game"; i++)
		{
			string shown = Program.Command("show");
			Program.Command(shown.Contains("[tap Button_next]") ? "tap Button_next" : shown.Contains("[tap Button_map]") ? "tap Button_map" : "tap Card1");
		}
		for (int i = 0; i < 100 && Saved() <= State.PASSIVEUPGRADE_LEVELUP_BUTTON; i++)
		{
			string shown = Program.Command("show");
			Program.Command(shown.Contains("[tap Button_Click]") ? "tap Button_Click" : shown.Contains("[tap Button_next]") ? "tap Button_next" : "wait 1");
		}
		Assert.Equal(State.PASSIVEUPGRADE_SELECT_SQUAD_TAB_BEFORE_DIALOG, Saved());
		Assert.Equal(2, ZCV.m.heroData.GetMySquadInfo(0).squad.passiveLevel);
		Assert.Equal(rubies - 10, ZCV.m.gameData.GetRuby());
	}
}
