/// <summary>
/// Sorts addon enum values into addon types using one jagged table, ADDON_TYPE_INFO. Its rows are
/// indexed by casting eADDONTYPE to int, so the row order must follow that enum's order, which the
/// banners give as weapon, armor, trophy, rosary. IsWeaponary scans only the weapon row and
/// GetAddonType scans every row. The count and list methods index a row directly. GetAddonStar does
/// not use the table; it reads the digit at the end of a value's enum name.
/// </summary>
public static class AddonInfo
{
	
	/// <summary>
	/// The rows hold 24, 24, 19 and 19 entries. Each entry's name ends in a digit that GetAddonStar
	/// returns, such as 3 for W_CHAOS_3.
	/// </summary>
	public static eADDON[][] ADDON_TYPE_INFO = new eADDON[][]
	{
		//////////////////////////////////////////////////////
		//					eADDONTYPE.WEAPON				//
		//////////////////////////////////////////////////////
		new eADDON[]
		{
			eADDON.W_DULL_1,
			eADDON.W_STEEL_1,
			eADDON.W_STEEL_2,
			eADDON.W_MYTHRIL_1,
			eADDON.W_MYTHRIL_2,
			eADDON.W_ANCIENT_1,
			eADDON.W_ANCIENT_2,
			eADDON.W_DIAMOND_1,
			eADDON.W_DIAMOND_2,
			eADDON.W_RUNIC_1,
			eADDON.W_RUNIC_2,
			eADDON.W_PLATINUM_1,
			eADDON.W_PLATINUM_2,
			eADDON.W_PLATINUM_3,
			eADDON.W_CHAOS_1,
			eADDON.W_CHAOS_2,
			eADDON.W_CHAOS_3,
			eADDON.W_ETHEREAL_1,
			eADDON.W_ETHEREAL_2,
			eADDON.W_ETHEREAL_3,
			eADDON.W_CELESTIAL_1,
			eADDON.W_CELESTIAL_2,
			eADDON.W_CELESTIAL_3,
			eADDON.W_CELESTIAL_4,
		},
		
		//////////////////////////////////////////////////////
		//				eADDONTYPE.ARMOR					//
		//////////////////////////////////////////////////////
		new eADDON[]
		{
			eADDON.A_IRON_ARMOR_1,
			eADDON.A_BRONZE_CHAIN_1,
			eADDON.A_BRONZE_CHAIN_2,
			eADDON.A_SILVER_MAIL_1,
			eADDON.A_SILVER_MAIL_2,
			eADDON.A_GOLDEN_PROTECTOR_1,
			eADDON.A_GOLDEN_PROTECTOR_2,
			eADDON.A_PLATINUM_CARAPACE_1,
			eADDON.A_PLATINUM_CARAPACE_2,
			eADDON.A_ADAMANTIUM_PLATE_1,
			eADDON.A_ADAMANTIUM_PLATE_2,
			eADDON.A_VANGUARD_DEFENDER_1,
			eADDON.A_VANGUARD_DEFENDER_2,
			eADDON.A_VANGUARD_DEFENDER_3,
			eADDON.A_RUDRA_GUARD_1,
			eADDON.A_RUDRA_GUARD_2,
			eADDON.A_RUDRA_GUARD_3,
			eADDON.A_MAGNUS_AEGIS_1,
			eADDON.A_MAGNUS_AEGIS_2,
			eADDON.A_MAGNUS_AEGIS_3,
			eADDON.A_MAXIMILIAN_1,
			eADDON.A_MAXIMILIAN_2,
			eADDON.A_MAXIMILIAN_3,
			eADDON.A_MAXIMILIAN_4,
		},
		
		//////////////////////////////////////////////////////
		//				eADDONTYPE.TROPHY					//
		//////////////////////////////////////////////////////
		new eADDON[]
		{
			eADDON.T_CHEAP_AMULET_1,
			eADDON.T_SOLDIERS_BRAID_1,
			eADDON.T_GUARDS_BROOCH_1,
			eADDON.T_KNIGHTS_MOMENTO_1,
			eADDON.T_CHIEF_TALISMAN_1,
			eADDON.T_VETERANS_MEDALLION_1,
			eADDON.T_OCEAN_CREST_1,
			eADDON.T_OCEAN_CREST_2,
			eADDON.T_OCEAN_CREST_3,
			eADDON.T_STARFIRE_EMBLEM_1,
			eADDON.T_STARFIRE_EMBLEM_2,
			eADDON.T_STARFIRE_EMBLEM_3,
			eADDON.T_STORM_INSIGNIA_1,
			eADDON.T_STORM_INSIGNIA_2,
			eADDON.T_STORM_INSIGNIA_3,
			eADDON.T_KAISER_REGALIA_1,
			eADDON.T_KAISER_REGALIA_2,
			eADDON.T_KAISER_REGALIA_3,
			eADDON.T_KAISER_REGALIA_4,
		},
		
		//////////////////////////////////////////////////////
		//				eADDONTYPE.ROSARY					//
		//////////////////////////////////////////////////////
		new eADDON[]
		{
			eADDON.R_DUSTY_TOME_1,
			eADDON.R_OLD_REMNANT_1,
			eADDON.R_AGED_SHARD_1,
			eADDON.R_ANTIQUE_MEMOIR_1,
			eADDON.R_SACRED_TEXT_1,
			eADDON.R_ANCIENT_ORNAMENT_1,
			eADDON.R_BLESSED_SCRIPTURE_1,
			eADDON.R_BLESSED_SCRIPTURE_2,
			eADDON.R_BLESSED_SCRIPTURE_3,
			eADDON.R_HOLY_CHALICE_1,
			eADDON.R_HOLY_CHALICE_2,
			eADDON.R_HOLY_CHALICE_3,
			eADDON.R_DIVINE_GRAIL_1,
			eADDON.R_DIVINE_GRAIL_2,
			eADDON.R_DIVINE_GRAIL_3,
			eADDON.R_TEARS_OF_MERCY_1,
			eADDON.R_TEARS_OF_MERCY_2,
			eADDON.R_TEARS_OF_MERCY_3,
			eADDON.R_TEARS_OF_MERCY_4
		}
	};

	public static bool IsWeaponary(eADDON checkValue)
	{
		ZDebug.Assert((int)checkValue >= 0 && (int)checkValue < (int)eADDON.MAX);
		
		bool isWeaponary = false;
		
		// Values outside 0 to eADDON.MAX - 1 return false here instead of being searched; in-range
		// values are found by a linear scan of the weapon row.
		if((int)checkValue < 0 || (int)checkValue >= (int)eADDON.MAX)
		{
			return false;
		}

		eADDON[] typeList = ADDON_TYPE_INFO[(int)eADDONTYPE.WEAPON];
		for(int i = 0; i < typeList.Length; ++i)
		{
			if(checkValue == typeList[i])
			{
				isWeaponary = true;
				break;
			}
		}

		return isWeaponary;
	}
	
	public static eADDONTYPE GetAddonType(eADDON checkValue)
	{
		// MAX is returned when no row holds the value. The break leaves only the inner loop, so
		// the outer loop keeps scanning, and a value listed in several rows gets the last row's
		// type.
		eADDONTYPE type = eADDONTYPE.MAX;
		for(int i = 0; i < ADDON_TYPE_INFO.Length; ++i)
		{
			eADDON[] addonList = ADDON_TYPE_INFO[i];
			for(int j = 0; j < addonList.Length; ++j)
			{
				if(checkValue == addonList[j])
				{
					type = (eADDONTYPE)i;
					break;
				}
			}
		}

		return type;		
	}
	
	public static int AddonTypeCount(eADDONTYPE type)
	{
		// Indexes the table directly, so a type value with no row throws IndexOutOfRangeException.
		return ADDON_TYPE_INFO[(int)type].Length;
	}
	
	public static eADDON[] GetAddonTypeList(eADDONTYPE type)
	{ 
		// Returns the table's own row array, so any change a caller makes to it alters every later
		// lookup.
		return ADDON_TYPE_INFO[(int)type];
	}
	
	public static int GetAddonStar(eADDON checkValue)
	{
		string fullValueName = checkValue.ToString();
		// Only the last character is read. W_CHAOS_3 gives 3, while eADDON.MAX gives 0 because 'X'
		// fails int.TryParse, which then sets star to 0. A name ending in a two-digit number would
		// yield only its final digit.
		string starStr = fullValueName.Substring(fullValueName.Length - 1 , 1);

		int star = 0;
		int.TryParse(starStr, out star);
		return star;
	}
}
