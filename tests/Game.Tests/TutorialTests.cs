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
}
