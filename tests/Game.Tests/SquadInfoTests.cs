using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static loop, so tests that drive it must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SquadInfoTests
{
	static readonly string[] DataFiles = { "data/addon/weapon.xml", "data/addon/gear.xml", "data/passive/passive_RAGE.xml" };

	const string WeaponRows = "<element_list>" +
		"<element addon=\"W_DULL_1\" power=\"5\" hp=\"0\" level=\"1\" gold=\"500\" sellprice=\"100\" />" +
		"<element addon=\"W_STEEL_1\" power=\"20\" hp=\"0\" level=\"1\" gold=\"1000\" sellprice=\"250\" />" +
		"</element_list>";
	const string GearRows = "<element_list>" +
		"<element addon=\"A_IRON_ARMOR_1\" power=\"0\" hp=\"50\" level=\"1\" gold=\"500\" sellprice=\"100\" />" +
		"<element addon=\"T_CHEAP_AMULET_1\" power=\"0\" hp=\"10\" level=\"1\" gold=\"500\" sellprice=\"100\" />" +
		"</element_list>";
	// Row index is the passive level; row 0 is the skill's main row.
	const string RageRows = "<element_list>" +
		"<element sec=\"3\" cooltime=\"10\" range=\"30\" />" +
		"<element damage=\"120\" sec=\"3\" />" +
		"<element damage=\"150\" sec=\"3\" />" +
		"</element_list>";

	/// <summary>Loads the game's tables through its XmlManager, with the add-on and RAGE rows of this test
	/// in place of the shipped ones, and waits for the three parsers this test reads (XmlManager's own
	/// isReady can come before them).</summary>
	static void LoadTables()
	{
		Engine.Reset();
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory().FullName);
		ZCV zcv = ZCV.m;
		zcv.enabled = false;  // only its xmlManager is wanted, not its start-up states
		zcv.xmlManager = new GameObject("XmlManager").AddComponent<XmlManager>();
		XmlParser[] parsers = null;
		for (int frame = 0; frame < 600 && (parsers == null || !Array.TrueForAll(parsers, p => p.IsReady())); frame++)
		{
			Engine.Step();
			if (zcv.xmlManager.isReady)
				parsers = new XmlParser[] { zcv.xmlManager.GetAddonParser(eADDONTYPE.WEAPON),
					zcv.xmlManager.GetAddonParser(eADDON.A_IRON_ARMOR_1), zcv.xmlManager.GetPassiveSkillParser(ePASSIVESKILL.RAGE) };
		}
		Assert.True(parsers != null && Array.TrueForAll(parsers, p => p.IsReady()));
	}

	[Fact]
	public void AddonsAddPercentsOfTheTableStatsAndThePassiveScalesTheTotal()
	{
		string root = Path.Combine(AppContext.BaseDirectory, "Resources");
		string[] rows = { WeaponRows, GearRows, RageRows };
		string[] saved = new string[DataFiles.Length];
		for (int i = 0; i < DataFiles.Length; i++)
		{
			string file = Path.Combine(root, DataFiles[i]);
			saved[i] = File.Exists(file) ? File.ReadAllText(file) : null;
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, rows[i]);
		}
		try
		{
			LoadTables();

			SquadInfo squad = new SquadInfo();
			squad.damage = 100f;
			squad.hp = 200f;
			squad.passive = ePASSIVESKILL.RAGE;
			squad.passiveLevel = 2;

			// A new squad has its four slots locked: no add-on counts.
			Assert.Equal(0, squad.GetSlotCount());
			Assert.Equal(100f, squad.GetTotalDamage());
			Assert.Equal(200f, squad.GetTotalHP());

			squad.SetSlotOpen(0);
			squad.SetSlotOpen(1);
			squad.SetSlotOpen(2);
			Assert.Equal(3, squad.GetSlotCount());
			Assert.True(squad.IsSlotEmpty(1));
			Assert.True(squad.CanSetSlotAddon(0, eADDON.W_STEEL_1));
			Assert.False(squad.CanSetSlotAddon(1, eADDON.W_STEEL_1));
			Assert.False(squad.CanSetSlotAddon(0, eADDON.A_IRON_ARMOR_1));
			Assert.False(squad.CanSetSlotAddon(3, eADDON.A_IRON_ARMOR_1));

			squad.SetSlotAddon(0, eADDON.W_STEEL_1);
			squad.SetSlotAddon(1, eADDON.A_IRON_ARMOR_1);
			squad.SetSlotAddon(2, eADDON.T_CHEAP_AMULET_1);

			// power 20 and hp 50 + 10 are percents of the table damage and HP.
				Assert.Equal(20f, squad.GetPercentDamage(20f, true));
			Assert.Equal(120f, squad.GetTotalDamage(), 3);
			Assert.Equal(320f, squad.GetTotalHP(), 3);
			Assert.Equal(32f, squad.GetPercentHP(10f), 3);

			// RAGE at passive level 2 hits for 150 % of the total damage, 60 above a normal hit.
			SkillParser rage = ZCV.m.xmlManager.GetPassiveSkillParser(squad.passive);
			float passiveHit = squad.GetTotalPercentDamage(rage.GetDamage(squad.passiveLevel));
			Assert.Equal(180f, passiveHit, 3);
			Assert.Equal(60f, passiveHit - squad.GetTotalDamage(), 3);

			// Emptied and locked slots stop counting, and survive the save's text form.
			squad.SetSlotEmpty(1);
			squad.SetSlotClose(2);
			Assert.Equal(eADDON.MAX, squad.GetSlotAddon(2));
			SquadInfo loaded = new SquadInfo();
			loaded.hp = 200f;
			for (int i = 0; i < squad.addonList.Length; i++)
			{
				loaded.SetSlotAddon(i, ZUtil.ParseEnum<eADDON>(squad.addonList[i].ToString()));
			}
			Assert.Equal(2, loaded.GetSlotCount());
			Assert.False(loaded.IsSlotOpen(2));
			Assert.Equal(eADDON.W_STEEL_1, loaded.GetSlotAddon(0));
			Assert.Equal(200f, loaded.GetTotalHP());
		}
		finally
		{
			for (int i = 0; i < DataFiles.Length; i++)
			{
				string file = Path.Combine(root, DataFiles[i]);
				if (saved[i] != null) File.WriteAllText(file, saved[i]);
				else File.Delete(file);
			}
			Engine.Reset();
		}
	}
}
