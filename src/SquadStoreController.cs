/*
 * Builds the squad picker. On the first Initialize, it creates one item per squad type in the
 * grid, hooks its clicks and selects WARRIOR. Selecting a squad highlights its item and shows that
 * squad's level-1 HP and power, taken from the XML manager's parser for the squad.
 */
using UnityEngine;
using System.Collections.Generic;

public class SquadStoreController : MonoBehaviour
{
    private static readonly string STR_PREFAB_SQUAD = "prefab_menu/SquadStoreItem";    // 히어로 선택창에서 사용

    public UILabel lblHP;
    public UILabel lblPower;

    private UIGrid myGrid;
    /// <summary>
    /// isReady keeps the grid from being rebuilt, whether Initialize is called externally or from
    /// Start.
    /// </summary>
    private bool isReady = false;

    /// <summary>
    /// Items are added in enum order, so each list index equals its squad type value.
    /// </summary>
    private List<SquadStoreItem> itemList = new List<SquadStoreItem>();

    /// <summary>
    /// The value -1 means that no squad is selected yet.
    /// </summary>
    public eSQUADTYPE currentSquad = (eSQUADTYPE)(-1);

    void Start()
    {
        Initialize();
    }

    public void Initialize()
    {
        gameObject.SetActive(true);

        if (myGrid == null)
        {
            myGrid = GetComponentInChildren<UIGrid>();
        }

        if (isReady == false)
        {
            Reload();
            isReady = true;
        }
    }

    private void RemoveAll()
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            DestroyImmediate(itemList[i].gameObject);
        }

        itemList.Clear();
    }

    private void Reload()
    {
        RemoveAll();

        GameObject temp = (GameObject)Resources.Load(STR_PREFAB_SQUAD, typeof(GameObject));
        // The loaded prefab is activated so the clones made from it start active.
        temp.SetActive(true);

        for (int i = 0; i < (int)eSQUADTYPE.MAX; i++)
        {
            SquadStoreItem item = NGUITools.AddChild(myGrid.gameObject, temp).GetComponent<SquadStoreItem>();
            item.index = i;

            item.SetData((eSQUADTYPE)i);
            
            UIEventListener.Get(item.gameObject).onClick += OnButtonClick_Item;
            itemList.Add(item);
        }

        myGrid.Reposition();

        SetSelectedSquad(eSQUADTYPE.WARRIOR);
    }

    private void OnButtonClick_Item(GameObject senderObject)
    {
        SquadStoreItem item = senderObject.GetComponent<SquadStoreItem>();
        Debug.Log(gameObject.name + " OnButtonClick_Item: " + senderObject.name + ": " + item.index);

        SetSelectedSquad((eSQUADTYPE)item.index);
    }

    private void SetSelectedSquad(eSQUADTYPE newSquad)
    {
        if (currentSquad != newSquad)
        {
            // The -1 check skips deselecting on the first selection.
            if ((int)currentSquad > -1 )
            {
                itemList[(int)currentSquad].SetSelect(false);
            }

            currentSquad = newSquad;
            itemList[(int)currentSquad].SetSelect(true);

            // Both labels use level 1 when they ask the parser for HP and power.
            lblHP.text = ZCV.m.xmlManager.GetSquadParser(currentSquad).GetHP(1).ToString();
            lblPower.text = ZCV.m.xmlManager.GetSquadParser(currentSquad).GetPower(1).ToString();
        }
    }
}
