/*
 * Keeps up to two prisoner entries laid out in a row under this object. SetItem creates an entry
 * from the prefab on first use of a slot and reuses it afterwards; RemoveItem only hides an entry,
 * while DestoryItem destroys it.
 */
using UnityEngine;

public class PrisonItemWrapper : ZItem
{
    private static readonly string STR_PREFAB_SQUAD = "prefab_menu/MyPrisonerItem";    // 감옥에 사용

    private const float CELL_WIDTH = 225.0f;

    public const int MAX_ITEM = 2;

    /// <summary>
    /// Valid indices are 0 and 1. Every method indexes this array directly, so any other index
    /// throws.
    /// </summary>
    public MyPrisonerItem[] prisonItemList = new MyPrisonerItem[MAX_ITEM];

    public MyPrisonerItem GetItemAt(int index)
    {
        return prisonItemList[index];
    }

    public void DestoryItem(int index)
    {
        if (prisonItemList[index] != null)
        {
            // Unity's overloaded equality makes the destroyed entry compare equal to null, so the
            // next SetItem for this slot loads a fresh prefab.
            DestroyImmediate(prisonItemList[index].gameObject);
        }
    }

    public void RemoveItem(int index)
    {
        if (prisonItemList[index] != null)
        {
            prisonItemList[index].gameObject.SetActive(false);
        }
    }

    public void SetItem(int index, int squadIndex)
    {
        MyPrisonerItem item;
        if (prisonItemList[index] == null)
        {
            GameObject temp = (GameObject)Resources.Load(STR_PREFAB_SQUAD, typeof(GameObject));
            item = NGUITools.AddChild(gameObject, temp).GetComponent<MyPrisonerItem>();
        }
        else
        {
            item = prisonItemList[index];
        }

        item.gameObject.SetActive(true);
        item.Reset();
        item.SetData(squadIndex, ZCV.m.myPrisonerDataController.GetData(squadIndex));

        // Slot 0 sits at x = 0 and slot 1 at x = 225.
        Vector3 newPos = new Vector3(index * PrisonItemWrapper.CELL_WIDTH, 0, 0);
        item.transform.localPosition = newPos;
        prisonItemList[index] = item;
    }

    public void SetSelect(bool isSelected)
    {

    }

    public void SetMindControlSelect(bool isSelected)
    {

    }
}
