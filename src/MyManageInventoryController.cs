/*
 * Drives an inventory tab bar with a side row and a top row of buttons. Start wires every button
 * under each row to a click handler and hides the top row. A button's pressed state is shown by
 * swapping "Nor" and "Down" in its normal sprite name, while tempSideButton and tempTopButton
 * remember the pressed button of each row. Clicking the side armor button resets the top row to
 * its first button and shows it; any other side button hides that row.
 */
using System;
using UnityEngine;

public class MyManageInventoryController : MonoBehaviour
{
    public GameObject inventory_Top_Button;
    public GameObject inventory_Side_Button;
    UIButton[] btnSideList;
    UIButton[] btnTopList;

    UIButton tempSideButton;
    UIButton tempTopButton;

	// Use this for initialization
	void Start () {
        if (btnSideList == null)
        {
            btnSideList = inventory_Side_Button.transform.GetComponentsInChildren<UIButton>();
            for (int i = 0 ; i < btnSideList.Length ; i++ )
            {
                // A duration of 0 makes the button's state tween finish at once.
                btnSideList[i].duration = 0f;
                UIEventListener.Get(btnSideList[i].gameObject).onClick += new UIEventListener.VoidDelegate(OnButtonClick_Side);
            }
        }

        if (btnTopList == null)
        {
            btnTopList = inventory_Top_Button.transform.GetComponentsInChildren<UIButton>();
            for (int i = 0; i < btnTopList.Length ; i++)
            {
                btnTopList[i].duration = 0f;
                UIEventListener.Get(btnTopList[i].gameObject).onClick += new UIEventListener.VoidDelegate(OnButtonClick_Top);
            }

        }


        // Each row must have at least one button, or these lines throw. The first button of each
        // row starts as the pressed one.
        tempSideButton = btnSideList[0];
        tempTopButton = btnTopList[0];

        

        inventory_Top_Button.SetActive(false);


	}

    void SetSideDownSprite(GameObject senderObject)
    {
        UIButton button = senderObject.GetComponent<UIButton>();
        // Replace swaps every occurrence, so a sprite named "Tab_Down" becomes "Tab_Nor" and back.
        // Names without these words are left unchanged.
        tempSideButton.normalSprite = tempSideButton.normalSprite.Replace("Down","Nor");
        button.normalSprite =button.normalSprite.Replace("Nor","Down");
        tempSideButton = button;
    }

    void SetTopDownSprite(GameObject senderObject, bool firstClick = false)
    {
        tempTopButton.normalSprite = tempTopButton.normalSprite.Replace("Down", "Nor");

        // On the first click the sender is ignored: every top button is reset and the first one is
        // pressed.
        if (firstClick)
        {
            for (int i = 0; i < btnTopList.Length; i++)
            {
                btnTopList[i].normalSprite = btnTopList[i].normalSprite.Replace("Down", "Nor");
            }
            btnTopList[0].normalSprite = btnTopList[0].normalSprite.Replace("Nor", "Down");
            tempTopButton = btnTopList[0];
        }
        else
        {
            UIButton button = senderObject.GetComponent<UIButton>();
            button.normalSprite = button.normalSprite.Replace("Nor", "Down");
            tempTopButton = button;
        }
    }

    

    void OnButtonClick_Side(GameObject senderObject)
    {
        if (inventory_Top_Button.activeInHierarchy)
        {
            inventory_Top_Button.SetActive(false);
        }

        SetSideDownSprite(senderObject);

        // The armor button is matched by its GameObject name, so renaming it stops the top row
        // from appearing.
        if (senderObject.name == "Button_List_Side_Armor")
        {
            SetTopDownSprite(senderObject,true);
            inventory_Top_Button.SetActive(true);
        }

    }

    void OnButtonClick_Top(GameObject senderObject)
    {
        SetTopDownSprite(senderObject);
    }
}
