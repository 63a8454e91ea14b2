/*
 * Shows up to two squad cells side by side, each created from a prefab as a child of this object.
 * A cell's x position is its slot index times the cell width. SetItem reuses the cell already in a
 * slot or creates one, then fills it from the shared squad data. MakeUnit_SquadStore hides the
 * slot's old cell and always creates a new one for a squad type. Every method indexes
 * squadItemList directly, so a slot index outside 0 and 1 throws.
 */
using UnityEngine;

public class MyManageSquadItemWrapper : ZItem
{
	/// <summary>
	/// Horizontal spacing between slots in local units, so slot 0 sits at x = 0 and slot 1 at x =
	/// 225.
	/// </summary>
	private const float CELL_WIDTH = 225f;
	public const int MAX_ITEM = 2;

	/// <summary>
	/// One cell per slot. A slot stays null until it is first filled.
	/// </summary>
	public MyManageSquadItem[] squadItemList = new MyManageSquadItem[MAX_ITEM];

	private static readonly string STR_PREFAB_SQUAD = "prefab_menu/MyManageSquadItem";

	public MyManageSquadItem GetItemAt(int index)
	{
		return squadItemList[index];
	}

	/// <summary>
	/// Destroys the cell at once but leaves the reference in the array. Unity's null comparison
	/// treats a destroyed object as null, so a later SetItem builds a new cell for that slot.
	/// </summary>
	public void DestoryItem(int index)
	{
		if(squadItemList[index] != null)
		{
			GameObject.DestroyImmediate(squadItemList[index].gameObject);
		}
	}

	/// <summary>
	/// Only hides the cell, so a later SetItem can reactivate it and use it again.
	/// </summary>
	public void RemoveItem(int index)
	{
		if(squadItemList[index] != null)
		{
            squadItemList[index].gameObject.SetActive(false);
		}
	}

	public void SetItem(int index, int squadIndex, MySquadInfo mySquadInfo, bool isSelected)
	{
		MyManageSquadItem squadItemObject = null;

		// The prefab is loaded and instantiated only when the slot has no live cell.
		if (squadItemList[index] == null)
		{
			GameObject squadPrefab = (GameObject)Resources.Load(STR_PREFAB_SQUAD, typeof(GameObject));
			GameObject newSquadItemObject = NGUITools.AddChild(gameObject, squadPrefab);
			squadItemObject = newSquadItemObject.GetComponent<MyManageSquadItem>();
		}
		else
		{
			squadItemObject = squadItemList[index];
		}
        // The cell is reactivated here because RemoveItem may have hidden it.
        squadItemObject.gameObject.SetActive(true);
		squadItemObject.Reset();
		squadItemObject.index = squadIndex;
		// Unit content and selection both come from the shared squad data, looked up by
		// squadIndex.
		squadItemObject.MakeUnit(ZCV.m.squadData.GetMySquadInfo(squadIndex), 1);
		squadItemObject.SetSelect(ZCV.m.squadData.GetSelect(squadIndex));

		// The position comes from the slot index, not the squad index. For example, slot 1 is
		// placed at (225, 0, 0).
		Vector3 vec3 = new Vector3(index * CELL_WIDTH, 0f, 0f);
		squadItemObject.transform.localPosition = vec3;
		squadItemList[index] = squadItemObject;
	}

	public void MakeUnit_SquadStore(int index, eSQUADTYPE squadType)
	{
		// The old cell is only hidden. Its array entry is then replaced by the new instance, which
		// stays as another child.
		RemoveItem(index);

		GameObject squadPrefab = (GameObject)Resources.Load(STR_PREFAB_SQUAD, typeof(GameObject));
		GameObject newSquadItemObject = NGUITools.AddChild(gameObject, squadPrefab);
		MyManageSquadItem squadItemObject = newSquadItemObject.GetComponent<MyManageSquadItem>();
		// Here index holds the squad type's enum value rather than a position in the squad list.
		squadItemObject.index = (int)squadType;

		squadItemObject.MakeUnit_SquadStore(squadType);

		Vector3 vec3 = new Vector3(index * CELL_WIDTH, 0f, 0f);
		squadItemObject.transform.localPosition = vec3;
		squadItemList[index] = squadItemObject;
	}

	public void SetBGSelect(int index, bool isSelected)
	{
		if (squadItemList[index] != null) {
			squadItemList[index].SetBGSelect(isSelected);
		}
	}
}
