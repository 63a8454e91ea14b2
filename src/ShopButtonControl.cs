/*
 * Runs the shop's tab strip. Initialize maps the starting item to a tab, finds the ShopLayer on
 * the parent, collects the child buttons once and hooks their clicks, then shows the chosen tab's
 * own icon and a shared placeholder icon on every other button. OnButtonClick resets the
 * previously highlighted button, highlights the clicked one, switches the ShopLayer tab and
 * selects its first item.
 */
using UnityEngine;

public class ShopButtonControl : MonoBehaviour
{
    private ShopLayer shopLayer;

    private enum eSHOPBUTTON
    {
        GENERAL = 0,
        COMMANDER_SKILL,
        LICENSE,
        MATERIAL,
        GOLD,
        RUN,
        RUBY,

        MAX,
    }

    /// <summary>
    /// Holds one icon per tab in enum order, plus the placeholder at index MAX. Its eight entries
    /// limit btnList to eight buttons.
    /// </summary>
    private string[] STR_SHOP_BUTTON_ICON = new string[(int)eSHOPBUTTON.MAX + 1] 
        { "TabBtn_General", "TabBtn_CommandSkill", "TabBtn_Manual", "TabBtn_Material", "TabBtn_Gold", "TabBtn_Run", "TabBtn_Ruby", "ClassIcon_Dummy" };

    /// <summary>
    /// The buttons are found in hierarchy order, and each index is assumed to equal its eSHOPBUTTON
    /// value.
    /// </summary>
    private UIButton[] btnList;
    /// <summary>
    /// Holds the button currently showing its highlighted icon, which the next click resets.
    /// </summary>
    private UIButton exUIButton;

    public void Initialize(eITEM startItem)
    {
        eSHOPBUTTON defaultButton = eSHOPBUTTON.GENERAL;

        switch (startItem)
        {
            case eITEM.GOLD:
                defaultButton = eSHOPBUTTON.GOLD;
                break;
            case eITEM.RUBY:
                defaultButton = eSHOPBUTTON.RUBY;
                break;
            case eITEM.RUN:
                defaultButton = eSHOPBUTTON.RUN;
                break;
            // Every other item type, MATERIAL and LICENSE included, opens on the general tab.
            default:
                defaultButton = eSHOPBUTTON.GENERAL;
                break;
        }

        if (shopLayer == null)
        {
            shopLayer = transform.parent.gameObject.GetComponent<ShopLayer>();
        }

        // The null check makes the click handlers attach only once, so repeated Initialize calls
        // do not fire OnButtonClick multiple times per click.
        if (btnList == null)
        {
            btnList = GetComponentsInChildren<UIButton>(true);

            for (int i = 0; i < btnList.Length; i++)
            {
                UIEventListener.Get(btnList[i].gameObject).onClick += OnButtonClick;
            }
        }

        for (int i = 0; i < btnList.Length; i++)
        {
            if (i == (int)defaultButton)
            {
                btnList[i].normalSprite = STR_SHOP_BUTTON_ICON[i];
                btnList[i].GetComponent<UISprite>().spriteName = STR_SHOP_BUTTON_ICON[i];
            }
            else
            {
                btnList[i].normalSprite = STR_SHOP_BUTTON_ICON[(int)eSHOPBUTTON.MAX];
                btnList[i].GetComponent<UISprite>().spriteName = STR_SHOP_BUTTON_ICON[(int)eSHOPBUTTON.MAX];
            }
        }

        exUIButton = btnList[(int)defaultButton];
    }

    private void OnButtonClick(GameObject senderObject)
    {
        // Resets the previously highlighted button before the sender is matched.
        exUIButton.normalSprite = STR_SHOP_BUTTON_ICON[(int)eSHOPBUTTON.MAX];
        exUIButton.GetComponent<UISprite>().spriteName = STR_SHOP_BUTTON_ICON[(int)eSHOPBUTTON.MAX];

        Debug.Log(gameObject.name + " OnButtonClick: " + senderObject.name);

        // The sender is matched by comparing it with the GameObject at each tab's index. If no tab
        // matches, exUIButton stays on the button that was just reset.
        if (senderObject == btnList[(int)eSHOPBUTTON.GENERAL].gameObject)
        {
            Debug.Log(senderObject.name);
            exUIButton = btnList[(int)eSHOPBUTTON.GENERAL];
            exUIButton.normalSprite = STR_SHOP_BUTTON_ICON[(int)eSHOPBUTTON.GENERAL];
            shopLayer.SetTab(eITEM.GENERAL, false);
        }
        else if (senderObject == btnList[(int)eSHOPBUTTON.COMMANDER_SKILL].gameObject)
        {
            Debug.Log(senderObject.name);
            exUIButton = btnList[(int)eSHOPBUTTON.COMMANDER_SKILL];
            exUIButton.normalSprite = STR_SHOP_BUTTON_ICON[(int)eSHOPBUTTON.COMMANDER_SKILL];
            shopLayer.SetTab(eITEM.COMMANDER_SKILL, false);
        }
        else if (senderObject == btnList[(int)eSHOPBUTTON.LICENSE].gameObject)
        {
            Debug.Log(senderObject.name);
            exUIButton = btnList[(int)eSHOPBUTTON.LICENSE];
            exUIButton.normalSprite = STR_SHOP_BUTTON_ICON[(int)eSHOPBUTTON.LICENSE];
            shopLayer.SetTab(eITEM.LICENSE, false);
        }
        else if (senderObject == btnList[(int)eSHOPBUTTON.MATERIAL].gameObject)
        {
            Debug.Log(senderObject.name);
            exUIButton = btnList[(int)eSHOPBUTTON.MATERIAL];
            exUIButton.normalSprite = STR_SHOP_BUTTON_ICON[(int)eSHOPBUTTON.MATERIAL];
            shopLayer.SetTab(eITEM.MATERIAL, false);
        }
        else if (senderObject == btnList[(int)eSHOPBUTTON.GOLD].gameObject)
        {
            Debug.Log(senderObject.name);
            exUIButton = btnList[(int)eSHOPBUTTON.GOLD];
            exUIButton.normalSprite = STR_SHOP_BUTTON_ICON[(int)eSHOPBUTTON.GOLD];
            shopLayer.SetTab(eITEM.GOLD, false);
        }
        else if (senderObject == btnList[(int)eSHOPBUTTON.RUBY].gameObject)
        {
            Debug.Log(senderObject.name);
            exUIButton = btnList[(int)eSHOPBUTTON.RUBY];
            exUIButton.normalSprite = STR_SHOP_BUTTON_ICON[(int)eSHOPBUTTON.RUBY];
            shopLayer.SetTab(eITEM.RUBY, false);
        }
        else if (senderObject == btnList[(int)eSHOPBUTTON.RUN].gameObject)
        {
            Debug.Log(senderObject.name);
            exUIButton = btnList[(int)eSHOPBUTTON.RUN];
            exUIButton.normalSprite = STR_SHOP_BUTTON_ICON[(int)eSHOPBUTTON.RUN];
            shopLayer.SetTab(eITEM.RUN, false);
        }

        // The branches above change only normalSprite, so this copies the choice into the visible
        // sprite.
        exUIButton.GetComponent<UISprite>().spriteName = exUIButton.normalSprite;

        shopLayer.FirstItemClick();
    }
}
