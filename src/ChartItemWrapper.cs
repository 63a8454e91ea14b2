/*
 * Represents one row of the chart grid holding ChartItem cells, at most MAX_ITEM_COUNT per row.
 * Each Set method gives the cell the controller, sets the row background, then fills the cell.
 * index must be within itemList.
 */
using UnityEngine;

public class ChartItemWrapper : ZItem 
{
	const float CELL_WIDTH = 120f;
	public const int MAX_ITEM_COUNT = 8; 
	public ChartListController myController;
	public UISprite spriteBG;
	public ChartItem[] itemList;

	static readonly string STR_BASE_ENEMY = "Monster_CH{0:00}";
	static readonly string STR_BASE_EMPTY = "ClassIcon_Dummy";

	public ChartItem GetItemAt(int index)
	{
		return itemList[index];
	}

	public void SetClear(int index)
	{
		itemList[index].SetClear();
	}

	public void SetHero(int index, eHEROPREFAB type)
	{
		// The cell needs the controller before it can be clicked, because its popups are cached
		// there.
		itemList[index].myController = myController;
		spriteBG.spriteName = STR_BASE_EMPTY;

		itemList[index].SetHero(type);
	}

	public void SetSquad(int index, eUNITPREFAB type)
	{
		itemList[index].myController = myController;
		spriteBG.spriteName = STR_BASE_EMPTY;

		itemList[index].SetSquad(type);
	}

	public void SetEnemy(int index, eENEMY type, int chapter)
	{
		// The chapter is stored on the cell before SetEnemy so that a later click opens the popup
		// for that chapter.
		itemList[index].chapter = chapter;
		itemList[index].myController = myController;
		// chapter is zero-based and the format pads to two digits, so chapter 0 gives
		// "Monster_CH01".
		spriteBG.spriteName = string.Format(STR_BASE_ENEMY, (chapter+1));

		itemList[index].SetEnemy(type);
	}

	public void SetAddon(int index, eADDON type)
	{
		itemList[index].myController = myController;
		spriteBG.spriteName = STR_BASE_EMPTY;
		
		itemList[index].SetAddon(type);
	}
}
