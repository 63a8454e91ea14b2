/*
 * Draws the header row placed before each group in the chart list. It extends ChartItemWrapper to
 * reuse spriteBG. Each Set method picks the background through SetTitle and an icon from a fixed
 * name array. The enum value must therefore fall within that array: six hero or squad types and
 * four addon types.
 */
using UnityEngine;

public class ChartTitleItem : ChartItemWrapper 
{
	public UISprite spriteIcon;
	public UISprite spriteIconBase;

	/// <summary>
	/// Indexed by eCHARTSCROLL: hero, squad, enemy, then addon.
	/// </summary>
	readonly string[] STR_SPRITE_TITLE = new string[]{
		@"TitleBase_Hero",
		@"TitleBase_Squad",
		@"TitleBase_Monster",
		@"TitleBase_Gear",
	};

	readonly string[] STR_ICON_HERO = new string[]{
		@"Title_Hero_Warrior",
		@"Title_Hero_Guard",
		@"Title_Hero_Rogue",
		@"Title_Hero_Hunter",
		@"Title_Hero_Mage",
		@"Title_Hero_Cleric",
	};
	
	readonly string[] STR_ICON_SQUAD = new string[]{
		@"Title_Squad_Warrior",
		@"Title_Squad_Guard",
		@"Title_Squad_Rogue",
		@"Title_Squad_Hunter",
		@"Title_Squad_Mage",
		@"Title_Squad_Cleric",
	};

	/// <summary>
	/// The "#0" format adds no padding, so chapterIndex 0 gives "Title_Monster_1". The row
	/// background uses two-digit padding instead.
	/// </summary>
	readonly string	STR_ICON_ENEMY	= @"Title_Monster_{0:#0}";

	readonly string[] STR_ICON_ADDON = new string[]{
		@"Title_Gear_Weapon",
		@"Title_Gear_Armor",
		@"Title_Gear_Trinket",
		@"Title_Gear_Relic",
	};

	public void SetHero(eSQUADTYPE type)
	{
		SetTitle(eCHARTSCROLL.HERO);
		spriteIconBase.gameObject.SetActive(false);
		spriteIcon.spriteName = STR_ICON_HERO[(int)type];
		spriteIcon.MakePixelPerfect();
	}

	public void SetSquad(eSQUADTYPE type)
	{
		SetTitle(eCHARTSCROLL.SQUAD);
		spriteIconBase.gameObject.SetActive(false);
		spriteIcon.spriteName = STR_ICON_SQUAD[(int)type];
		spriteIcon.MakePixelPerfect();
	}

	public void SetEnemy(int chapterIndex)
	{
		int currentChapter = chapterIndex + 1;
		SetTitle(eCHARTSCROLL.ENEMY);
		// The base icon sprite is shown only on enemy chapter titles.
		spriteIconBase.gameObject.SetActive(true);
		spriteIcon.spriteName = string.Format(STR_ICON_ENEMY, currentChapter);
		spriteIcon.MakePixelPerfect();
	}

	public void SetAddon(eADDONTYPE type)
	{
		SetTitle(eCHARTSCROLL.ADDON);
		spriteIconBase.gameObject.SetActive(false);
		spriteIcon.spriteName = STR_ICON_ADDON[(int)type];
		spriteIcon.MakePixelPerfect();
	}

	public void SetTitle(eCHARTSCROLL titleType)
	{
		// The assert checks the range before titleType is used as an array index.
		ZDebug.Assert((int)titleType >= 0 && (int)titleType < (int)eCHARTSCROLL.MAX);
		spriteBG.spriteName = STR_SPRITE_TITLE[(int)titleType];
	}
}
