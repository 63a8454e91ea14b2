/*
 * Represents one shop entry. SetItem stores the data, sets the localized name and picks the icon
 * from the item type's atlas, falling back to a dummy icon. OnClick passes the item and this cell
 * to the shop layer of the menu scene, or to the rebirth popup's shop layer in any other scene.
 */
using UnityEngine;

public class ShopItem : MonoBehaviour
{
    public UILabel lblName;
    public UISprite spriteItem;
    public GameObject selectFrame;
    public int itemPrice;

    private ShopItemData myData;

    public void OnClick()
    {
        // myData is set only by SetItem, which must run before a click.
        Debug.Log(gameObject.name + ": " + myData.itemType + ", " + myData.subType);

        if (Application.loadedLevelName.Contains("menu"))
        {
            MSing.m.shopLayer.SetItem(myData, this);
            // The selection frame is shown only in the menu scene.
            selectFrame.SetActive(true);
        }
        else
        {
            GS.m.popup_Rebirth.shopLayer.SetItem(myData, this);
        }
    }

    public void FrameOff()
    {
        selectFrame.SetActive(false);
    }

    public void SetItem(ShopItemData itemData)
    {
        myData = itemData;

        // The same key serves as both the localization key and the sprite name.
        string keyName = InventoryData.GetItemKey(itemData);

        lblName.text = Localization.Get(keyName);

        spriteItem.atlas = InventoryItem.GetAtlas(itemData.itemType);

        if (spriteItem.atlas.GetSprite(keyName) != null)
        {
            spriteItem.spriteName = keyName;
        }
        else
        {
            spriteItem.spriteName = "DummyIcon128x128";
        }

    }
}
