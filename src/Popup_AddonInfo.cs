/*
 * Standalone addon info panel. Initialize shows the object and fills the title, description, sell
 * price and icon for one addon type, and the close button hides it again without going through
 * PopupManager.
 */
using UnityEngine;

public class Popup_AddonInfo : MonoBehaviour
{
	private UIButton[] btnList;

	public UILabel		lblTitle;
	public UILabel		lblDesc;
	public UILabel		lblSellprice;
	public UISprite		spriteIcon;

	void Start()
	{
		if(btnList == null)
		{
			btnList			= transform.GetComponentsInChildren<UIButton>();
			for(int i=0 ; i < btnList.Length ; ++i)
			{
				UIEventListener.Get(btnList[i].gameObject).onClick	+= this.OnButtonClick;
			}
		}
	}

	/// <summary>
	/// 창을 초기화시킵니다.
	/// </summary>
	/// <param name="type">Addon type.</param>
	public void Initialize(eADDON type)
	{
		gameObject.SetActive(true);
		lblTitle.text		= InventoryData.GetItemName(eITEM.ADDON, (int)type);
		lblDesc.text		= InventoryData.GetItemDesc(eITEM.ADDON, (int)type);
		int sellPrice		= ZCV.m.xmlManager.GetShopParser().GetSellPriceAt(eITEM.ADDON, (int)type);
		lblSellprice.text	= ZUtil.GetValue(sellPrice).ToString();
		string key			= InventoryData.GetItemKey(eITEM.ADDON, (int)type);
		// A sprite missing from the atlas falls back to a fixed placeholder icon name.
		if(spriteIcon.atlas.GetSprite(key) != null)
			spriteIcon.spriteName	= key;
		else
			spriteIcon.spriteName	= "DummyIcon128x128";
	}
	
	private void OnButtonClick(GameObject senderObject)
	{
		#region Sound
		// Every button plays the click sound; only the one named Button_Close hides the panel.
		UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BUTTON_CLICK);
		#endregion
		
		if(senderObject.gameObject.name.CompareTo("Button_Close") == 0)
		{
			gameObject.SetActive(false);
		}
	}
}
