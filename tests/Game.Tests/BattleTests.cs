using System;
using UnityEngine;
using Xunit;

/// <summary>The battle in the game scene, from a stage chosen in the menu to its result, on the program's own set-up.</summary>
[Collection("Engine")]
public class BattleTests : IDisposable
{
	public void Dispose()
	{
		Engine.quit = true;
		Engine.Reset();
	}

	/// <summary>A new player's menu, then the stage's battle loaded as the battle-ready screen loads it.</summary>
	static void StartBattle(int stage)
	{
		ChapterObstacleParser parser = ZCV.m.chapterParserManager.GetStageParser(eSTAGETYPE.stage, eWORLD.NORMAL, stage);
		for (int i = 0; i < 600 && !parser.IsReady(); i++) Engine.Step();
		ZCV.m.stageType = eSTAGETYPE.stage;
		ZCV.m.stageIndex = stage;
		ZCV.m.isPVPStage = false;
		ZCV.m.playStageInfo = ZCV.m.chapterParserManager.GetStageInfo(stage);
		UnityEngine.Object.DestroyImmediate(MSing.m.gameObject);
		ZCV.m.LoadScene(ZCV.eSCENE.GAME);
		Menu.Do("wait 3");
		Assert.Equal("game", Application.loadedLevelName);
		Assert.Equal(eGAMESTATE.WAIT_FOR_START, GS.m.gameManager.state);
	}

	static void PlayUntilOver(float seconds)
	{
		for (int i = 0; i < seconds * 60 && GS.m.gameManager.state != eGAMESTATE.GAMEOVER; i++) Engine.Step();
		Assert.Equal(eGAMESTATE.GAMEOVER, GS.m.gameManager.state);
		Menu.Do("wait 3");
	}

	/// <summary>From the won battle's result: the cards, one picked, then the map.</summary>
	static void CardAndMap()
	{
		foreach (string command in new[] { "tap Button_next", "wait 2", "tap Card1", "wait 2", "tap Button_map", "wait 5" }) Menu.Do(command);
	}

	static Squad Fielded(string manager)
	{
		foreach (Squad squad in GameObject.Find(manager).GetComponentsInChildren<Squad>())
			if (squad.IsAlive()) return squad;
		return null;
	}

	[Fact]
	public void TheFirstStageIsWonPaysGoldAndStarsOnceAndTheMapReturnsToTheWorldMap()
	{
		Menu.Open();
		ZCV.m.gameData.AddCommanderExp(290); // 10 short of level 2
		StartBattle(0);
		int gold = ZCV.m.gameData.GetGold();
		StageObstacle info = ZCV.m.playStageInfo;

		// The chapter and stage show at the start, the PvP opponent's hero buttons not at all; by the result the banner
		// is gone.
		Menu.Do("tap Button_go");
		Assert.Equal(eGAMESTATE.PLAYING, GS.m.gameManager.state);
		string shown = Menu.Do("show");
		Assert.Contains("lbl_GameStartInfo: [D1B633][Chapter 1][-] [FFFF00]Stage 1", shown);
		Assert.DoesNotContain("EnemyHeroSkill", shown);
		PlayUntilOver(120);
		Popup_battleResult result = GS.m.popup_battleResult;
		Assert.True(result.battleResult[1].activeSelf, "the win panel shows");
		Assert.DoesNotContain("lbl_GameStartInfo", Menu.Do("show"));

		// The stars stamp one by one, then the stage's gold for the clear time is paid, once; the card gold was paid at
		// the end unless a prisoner was taken instead. The first clear's 20 experience take the commander to level 2,
		// whose popup pays that level's gold.
		Menu.Do("wait 5");
		int seconds = GS.m.gameLayer.playTime.GetTotalSec();
		Assert.Equal(2, ZCV.m.gameData.GetCommanderLevel());
		Assert.True(result.popup_CommanderLevelUp.gameObject.activeSelf, "the commander level-up popup shows");
		int paid = info.GetRewardGold(seconds) + (GS.m.gameManager.isCapturedSquad ? 0 : info.cardgold)
			+ ZCV.m.xmlManager.GetCommanderParser().GetGold(2);
		Assert.Equal(gold + paid, ZCV.m.gameData.GetGold());
		Assert.Equal((int)info.GetWinType(seconds), ZCV.m.myStageClearDataManager.GetStageStar(eWORLD.NORMAL, 0));
		Assert.Equal(1, ZCV.m.gameData.GetStage(eWORLD.NORMAL));
		Menu.Do("wait 10");
		Assert.Equal(gold + paid, ZCV.m.gameData.GetGold());

		// The level-up popup shows its rewards, OK turns it to its stats page, OK again closes it. Next: the cards are
		// dealt, one is picked and flipped; then the map.
		shown = Menu.Do("show");
		Assert.Contains("lbl_Count0: " + ZCV.m.xmlManager.GetCommanderParser().GetGold(2), shown);
		Assert.DoesNotContain("label_Stats0", shown);
		Menu.Do("tap Button_OK");
		shown = Menu.Do("show");
		Assert.Contains("label_Stats0: AP ", shown);
		Assert.DoesNotContain("lbl_Count0", shown);
		Menu.Do("tap Button_OK");
		Assert.False(result.popup_CommanderLevelUp.gameObject.activeSelf);
		CardAndMap();
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.Equal(eLAYER.WORLDMAP, MSing.m.layerController.GetTopLayer_eLAYER());
		Assert.Equal(gold + paid, ZCV.m.gameData.GetGold());
	}

	[Fact]
	public void TheBattleRules()
	{
		// A battle with fewer run points than a stage costs is refused with the game's message; the screen stays.
		Menu.Open();
		Menu.Do("tap Button_start");
		Menu.Do("tap Button_stage_01");
		Menu.Do("tap Button_skip");
		Menu.Do("wait 2");
		int run = ZCV.m.xmlManager.GetPlayInfoParser().GetHeartUseStage() - 1;
		ZCV.m.gameData.AddRun(run - ZCV.m.gameData.GetRun());
		Menu.Do("tap Button_battle");
		Menu.Do("wait 2");
		Assert.Contains("lbl_PurchaseDesc: " + string.Format(Localization.Get("PURCHASE_DESC"), Localization.Get("RUN")), Menu.Do("show"));
		Assert.Equal(eLAYER.BATTLE_READY, MSing.m.layerController.GetTopLayer_eLAYER());
		Assert.Equal(run, ZCV.m.gameData.GetRun());

		// A squad's weapon add-on raises its damage in battle: each of its five units hits for a fifth of the total.
		MySquadInfo squire = ZCV.m.squadData.GetMySquadInfo(0);
		Assert.Equal(eSQUAD.G1_SQUIRE, squire.squad.squad);
		squire.squad.SetSlotOpen(0);
		squire.squad.SetSlotAddon(0, eADDON.W_STEEL_1);
		ZCV.m.squadData.SaveData();
		StartBattle(2);
		Squad squad = Fielded("Manager_Unit_G1_SQUIRE");
		float table = squad.squadInfo.damage;
		Assert.Equal(table * 1.1f, squad.squadInfo.GetTotalDamage(), 3);
		Assert.Equal(table * 1.1f / Squad.NUM_OF_UNIT, squad.GetUnitDamage(), 3);

		// The stage's rock blocks the pathfinding grid: a way across it goes around.
		var seeker = new GameObject("probe").AddComponent<Seeker>();
		Pathfinding.Path way = null;
		seeker.StartPath(new Vector3(-3f, 1f, 0f), new Vector3(3f, 1f, 0f), p => way = p);
		Engine.Step();
		Engine.Step();
		Assert.False(way.error);
		Assert.Equal(new Vector3(3f, 1f, 0f), way.vectorPath[way.vectorPath.Count - 1]);
		Assert.True(way.vectorPath.Count > 2, "the way turns");
		Assert.All(way.vectorPath, v => Assert.True(Vector3.Distance(v, new Vector3(0f, 1f, 0f)) > 0.6f));

		// Stars by the clear time: within 40 s three, within 70 s two, else one (stage 3's win times).
		StageObstacle info = ZCV.m.playStageInfo;
		Assert.Equal(eWINTYPE.STAR_3, info.GetWinType(40));
		Assert.Equal(eWINTYPE.STAR_2, info.GetWinType(41));
		Assert.Equal(eWINTYPE.STAR_1, info.GetWinType(71));
		Assert.Equal(new[] { 360, 240, 120 }, new[] { info.GetRewardGold(30), info.GetRewardGold(60), info.GetRewardGold(100) });

		// When the clock runs out the battle is lost: the lose panel, no gold, the stage not cleared. A revival of the
		// squire's squad costs 20 rubies and the battle goes on.
		int gold = ZCV.m.gameData.GetGold();
		Menu.Do("tap Button_go");
		GS.m.gameLayer.playTime.SetTime(1);
		GS.m.gameLayer.playTime.StartTimeTick();
		PlayUntilOver(5);
		Assert.True(GS.m.popup_battleResult.battleResult[0].activeSelf, "the lose panel shows");
		Menu.Do("wait 5");
		Assert.Equal(gold, ZCV.m.gameData.GetGold());
		Assert.Equal(0, ZCV.m.gameData.GetStage(eWORLD.NORMAL));
		// With the hero too (50 more) the rubies fall short: the in-game shop opens on its ruby tab, and closes back.
		int rubies = ZCV.m.gameData.GetRuby();
		Menu.Do("tap Button_Rebirth");
		Menu.Do("tap RebirthSquad0");
		Menu.Do("tap RebirthHero");
		Menu.Do("tap Button_StartRebirth");
		string shop = Menu.Do("show");
		Assert.Contains("[tap Tab_Gold]", shop);
		Assert.Contains("label_ItemTitle: Ruby Pack 1", shop);
		Menu.Do("tap Button_ShopClose");
		Assert.DoesNotContain("Tab_Gold", Menu.Do("show"));
		Menu.Do("tap RebirthHero");
		Menu.Do("tap Button_StartRebirth");
		Assert.Equal(rubies - 20, ZCV.m.gameData.GetRuby());
		Assert.Equal(eGAMESTATE.PLAYING, GS.m.gameManager.state);
		Assert.False(GS.m.popup_battleResult.gameObject.activeSelf);
	}

	[Fact]
	public void ASquadDraggedBeforeGoStartsWhereItWasDroppedAndTheSaveKeepsThePlace()
	{
		// The squire stands at (-11.2, 1.5), seen at (284, 510); it is dropped at (804, 260), the field's (-6, -1). The
		// pawn, from (-11.2, 0), is dropped past the band's corner and kept at (-4.5, 1.5). A tap on the squire first
		// moves nothing, and the pawn's drag then moves the pawn.
		Menu.Open();
		StartBattle(0);
		Menu.Do("touch 284 510");
		Menu.Do("drag 284 360 1000 600");
		Menu.Do("drag 284 510 804 260");
		Menu.Do("tap Button_go");
		Menu.Restart();
		int set = ZCV.m.squadData.GetBattleSet();
		Assert.Equal("(-6.0, -1.0, 0.0)", ZCV.m.squadData.GetPosition(0, set).ToString());
		Assert.Equal("(-4.5, 1.5, 0.0)", ZCV.m.squadData.GetPosition(1, set).ToString());
	}

	[Fact]
	public void TheHerosSidewinderStrikesTheEnemySquadsInReach()
	{
		// Once its cooldown has run and the hero fights, the first hero skill hits the enemy squads near the hero for its
		// level's percent of the hero's damage, double on a bleeding squad: its floating number shows.
		Menu.Open();
		StartBattle(9);
		Menu.Do("tap Button_go");
		Squad hero = Fielded("Manager_HeroW_01_00");
		for (int i = 0; i < 120 && (Menu.Do("show").Contains("[tap HeroSkill0, disabled]") || hero.attackSquad == null); i++) { }
		float damage = hero.squadInfo.GetTotalPercentDamage(hero.mySquadInfo.activeSkillDataList[0].value);
		Menu.Do("tap HeroSkill0");
		string shown = Menu.Do("wait 0.5") + Menu.Do("show");
		Assert.True(shown.Contains($"DamageLabel(Clone): -{damage:n0}\n") || shown.Contains($"DamageLabel(Clone): -{2 * damage:n0}\n"), shown);
	}

	[Fact]
	public void TheHerosEvisceratesExtraHitWoundsTheSquadItAttacks()
	{
		// On its fifth attack the warrior hero's passive hits the squad it attacks for its level's percent of the hero's
		// damage, less the normal hit that squad already takes: the extra part lowers that squad's HP.
		Menu.Open();
		StartBattle(9);
		Menu.Do("tap Button_go");
		Squad hero = Fielded("Manager_HeroW_01_00");
		for (int i = 0; i < 1200 && hero.attackSquad == null; i++) Engine.Step();
		Squad attacked = hero.attackSquad;
		float hp = attacked.GetHP();
		typeof(HeroWARRIOR_Base).GetMethod("ActiveEviscerate", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
			.Invoke(hero.GetLeader(), null);
		Assert.True(attacked.GetHP() < hp, attacked.GetHP() + " after " + hp);
	}

	[Fact]
	public void TheCommandersHealStaysOnThePlayersSquadsWhenASmiteFollows()
	{
		// The heal ticks on the squads it found when cast: a smite cast while it runs strikes the enemy squads, and the
		// next tick heals none of them.
		Menu.Open();
		ZCV.m.gameData.AddCommanderExp(100);
		ZCV.m.gameData.AddCommanderExp(200); // the third level opens the heal
		ZCV.m.myInventoryData.AddItem(eITEM.COMMANDER_SKILL, (int)eCOMMANDER_SKILL.SMITE, 1, false);
		ZCV.m.myInventoryData.AddItem(eITEM.COMMANDER_SKILL, (int)eCOMMANDER_SKILL.HEAL, 1, false);
		StartBattle(2);
		Menu.Do("tap Button_go");
		Menu.Do("tap btnSkillList1");
		Menu.Do("tap btnSkillList0");
		Squad[] enemies = Array.FindAll(GS.m.gameManager.GetComponentsInChildren<Squad>(), s => s.IamEnemy() && s.IsAlive());
		Assert.NotEmpty(enemies);
		float[] struck = Array.ConvertAll(enemies, s => s.GetHP());
		Assert.All(enemies, s => Assert.True(s.GetPercentHP() < 1, "the smite strikes " + s.name));
		Menu.Do("wait 1");
		for (int i = 0; i < enemies.Length; i++) Assert.True(enemies[i].GetHP() <= struck[i], enemies[i].GetHP() + " after " + struck[i]);
	}

	[Fact]
	public void TheSettingsPopupPausesSavesTheSoundAndItsRetreatLosesTheBattleRematchReturnsToBattleReady()
	{
		Menu.Open();
		StartBattle(0);
		Menu.Do("tap Button_go");
		// The popup pauses the battle; its options page turns the music off, which Close saves; play resumes at its speed.
		float speed = Time.timeScale;
		Menu.Do("tap Button_setting");
		Assert.Equal(0f, Time.timeScale);
		Menu.Do("tap Button_Setting");
		Menu.Do("tap Button_BGM");
		Menu.Do("tap Button_Close");
		Assert.Equal(speed, Time.timeScale);
		Assert.Equal(new[] { false, true }, PlayerPrefsX.GetBoolArray("UISOUND_SETTING", true, (int)Popup_GNB_Setting.eSETTINGINFO.MAX)[..2]);

		Menu.Do("tap Button_setting");
		Menu.Do("tap Button_Retreat");
		PlayUntilOver(5);
		Assert.True(GS.m.popup_battleResult.battleResult[0].activeSelf, "the lose panel shows");
		Assert.Equal(0, ZCV.m.gameData.GetStage(eWORLD.NORMAL));
		Menu.Do("tap Button_rematch");
		Menu.Do("wait 5");
		Assert.Equal(eLAYER.BATTLE_READY, MSing.m.layerController.GetTopLayer_eLAYER());
	}

	[Fact]
	public void APirateStageWonWithOneStarLeadsToTheMiniGameWhoseHitPaysTheLoot()
	{
		// Stage 8's first clear opens chapter 1's pirate stage; the world map shows its button.
		Menu.Open();
		for (int stage = 0; stage < 8; stage++) ZCV.m.gameData.GoNextStage(stage);
		ZCV.m.myStageClearDataManager.SetStagePirate(eWORLD.NORMAL, 0, ePIRATESTAGE_STATUS.PIRATE_FIRST_OPEN);
		Menu.Do("tap Button_start");
		Menu.Do("wait 3");
		Menu.Do("tap Button_stage_Pirate");
		Menu.Do("wait 2");
		Menu.Do("tap Button_battle");
		Menu.Do("wait 3");
		Assert.Equal(eSTAGETYPE.pirate, ZCV.m.stageType);

		// Only a win past the two-star time offers the mini-game. The stage map hands the battle the chapter's first
		// stage's data, whose times (20, 22, 90) rate the pirate stage; the crew of eight holds out past 22 s and falls.
		Menu.Do("tap Button_go");
		PlayUntilOver(90);
		Assert.True(GS.m.popup_battleResult.battleResult[1].activeSelf, "the win panel shows");
		Assert.Equal(eWINTYPE.STAR_1, ZCV.m.playStageInfo.GetWinType(GS.m.gameLayer.playTime.GetTotalSec()));
		Menu.Do("wait 5");

		// The bar sweeps from edge to edge in 1 s; a hit at its middle is the best grade: the three loot items.
		var loot = GS.m.gameManager.stageInfoParser.GetLootList(ZCV.m.stageRandIndex);
		Assert.Equal(3, loot.Count);
		int[] owned = loot.ConvertAll(l => ZCV.m.myInventoryData.GetItemOwnCount(l.itemType, l.subType)).ToArray();
		Menu.Do("tap Button_minigame");
		Menu.Do("tap Button_Hit");
		Menu.Do("wait 2");
		for (int i = 0; i < loot.Count; i++)
			Assert.Equal(owned[i] + loot[i].count, ZCV.m.myInventoryData.GetItemOwnCount(loot[i].itemType, loot[i].subType));
		Assert.Equal(ePIRATESTAGE_STATUS.PIRATE_CLEAR, ZCV.m.myStageClearDataManager.GetStagePirateClear(eWORLD.NORMAL, 0));
		Menu.Do("tap Button_map");
		Menu.Do("wait 5");
		Assert.Equal(eLAYER.WORLDMAP, MSing.m.layerController.GetTopLayer_eLAYER());
	}

	[Fact]
	public void AWinCanOpenTheEventStageWhichPlaysThroughBattleReadyToItsResult()
	{
		// From the third stage on, a win opens the event stage at the stage's chance (30 in 100); the stage map offers it.
		Menu.Open();
		ZCV.m.gameData.GoNextStage(0);
		ZCV.m.gameData.GoNextStage(1);
		Menu.Do("tap Button_start");
		Menu.Do("wait 3");
		int wins = 0;
		while (!MSing.m.stageMapLayer.popup_Trans.activeSelf)
		{
			Assert.True(++wins <= 5, "an event stage within five wins");
			Menu.Do("tap Button_stage_03");
			Menu.Do("wait 2");
			Menu.Do("tap Button_battle");
			Menu.Do("wait 3");
			Menu.Do("tap Button_go");
			PlayUntilOver(60);
			Menu.Do("wait 3");
			CardAndMap();
		}

		// Enter: the battle-ready screen, then chapter 1's event battle, whose loot is paid; the map comes back without it.
		Menu.Do("tap Button_GoBig");
		Menu.Do("wait 3");
		Assert.Equal(eLAYER.BATTLE_READY, MSing.m.layerController.GetTopLayer_eLAYER());
		Menu.Do("tap Button_battle");
		Menu.Do("wait 3");
		Assert.Equal(eSTAGETYPE.trans, ZCV.m.stageType);
		Assert.Equal("data/world/trans_norm_0001", GS.m.gameManager.stageInfoParser.GetFilename());
		var loot = GS.m.gameManager.stageInfoParser.GetLootList(GS.m.gameManager.stageIndexFinal);
		int[] owned = loot.ConvertAll(l => ZCV.m.myInventoryData.GetItemOwnCount(l.itemType, l.subType)).ToArray();
		Menu.Do("tap Button_go");
		PlayUntilOver(60);
		Assert.True(GS.m.popup_battleResult.battleResult[1].activeSelf, "the win panel shows");
		Menu.Do("wait 5");
		for (int i = 0; i < loot.Count; i++)
			Assert.Equal(owned[i] + loot[i].count, ZCV.m.myInventoryData.GetItemOwnCount(loot[i].itemType, loot[i].subType));
		Menu.Do("tap Button_map");
		Menu.Do("wait 5");
		Assert.Equal(eLAYER.WORLDMAP, MSing.m.layerController.GetTopLayer_eLAYER());
		Assert.False(MSing.m.stageMapLayer.popup_Trans.activeSelf);
	}
}
