/*
 * Drives one stage button's visuals: SetItem shows or hides the loot panel with a localized item
 * name and an atlas icon, falling back to a placeholder sprite when the atlas lacks it, while
 * TurnOnStar and SetStar toggle the clear star or pick its sprite.
 */
using UnityEngine;

public class StageButton : MonoBehaviour {
	
	public UIButton btnStage;
	public int stageIndex;
	public UI2DSprite btnLine;
	public UISprite stageIndexSprite;
	
	public UI2DSprite stageItemInfo;
	public UILabel lbl_itemInfo;
	public UISprite itemSprite;
	
	public UISprite clearStar;
	/// <summary>
	/// Indexed by SetStar's argument: 0 selects "Star3", 1 selects "Star2" and 2 selects "Star1".
	/// </summary>
	private readonly string[] STR_STAR_SPRITE = {"Star3", "Star2","Star1"};
	
	public GameObject	pirateEffect;
	public Animator		pirateAnim;
	
	public void SetItem(LootData lootData)
	{
		if (lootData != null)
		{
			stageItemInfo.gameObject.SetActive(true);
			
			lbl_itemInfo.text = Localization.Get(lootData.itemType.ToString());
			
			// Only Korean centers the label; other languages keep whatever pivot the widget
			// already has.
			if (Localization.GetSelectedLanguage() == SystemLanguage.Korean)
			{
				lbl_itemInfo.pivot = UIWidget.Pivot.Center;
			}
			
			string strSpriteName = InventoryData.GetItemKey(lootData);
			if (itemSprite.atlas.GetSprite(strSpriteName) != null)
			{
				itemSprite.spriteName = strSpriteName;
			}
			else
			{
				itemSprite.spriteName = "DummyIcon128x128";
			}
		}
		else
		{
			stageItemInfo.gameObject.SetActive(false);
		}
	}
	
	public void TurnOnStar(bool isAble)
	{
		if(isAble)
		{
			clearStar.gameObject.SetActive(true);
		}
		else
		{
			clearStar.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// A value of 3 hides the star, and 0 to 2 choose its sprite; any other value is outside
	/// STR_STAR_SPRITE and throws.
	/// </summary>
	public void SetStar(int starIndex)
	{
		if(starIndex == 3)
		{
			clearStar.gameObject.SetActive(false);
		}
		else
		{
			clearStar.gameObject.SetActive(true);
			clearStar.spriteName = STR_STAR_SPRITE[starIndex];
		}
	}
	
}
