/*
 * Confirms buying one squad type. SetUnit stores the type and its price from the squad parser and
 * writes the prompt. OK pays with gold or rubies, adds the squad to the saved roster and opens the
 * finished popup. Every button press closes this popup.
 */
using UnityEngine;
using System.Text;

public class Popup_SquadStore_Confirm : MonoBehaviour
{
	private const int POPUP_SORTING_ORDER = 115;
	private UIButton[] btnList;
	public UILabel unitTitle;
	private eSQUADTYPE selectSquad;
	/// <summary>
	/// Price read once in SetUnit and passed by ref to gameData.BuyItem on OK. Its isGold flag also
	/// picks which not-enough message is shown.
	/// </summary>
	private sPrice myPriceInfo;

	public void SetUnit(eSQUADTYPE squadType)
	{
		gameObject.SetActive(true);
		selectSquad = squadType;
		myPriceInfo = ZCV.m.xmlManager.GetSquadParser(squadType).GetPrice();
		
		string strType = Localization.Get("RUBY");
		if(myPriceInfo.isGold)
		{
			strType = Localization.Get("GOLD");
		}

		StringBuilder sb = new StringBuilder();
		sb.Length = 0;
		// The count placeholder is always 1, since one squad is bought per confirm.
		sb.AppendFormat(Localization.Get("IAP_BUY_OTHER"), 
		                  1, 
		                  Localization.Get(squadType.ToString()), 
		         myPriceInfo.price, strType);
		unitTitle.text = sb.ToString();
	}

	void Start()
	{
		if (btnList == null)
		{
			btnList = transform.GetComponentsInChildren<UIButton>();
			for (int i = 0; i < btnList.Length; ++i)
			{
				UIEventListener.Get(btnList[i].gameObject).onClick += OnButtonClick;
			}
		}
		
		GetComponent<UIPanel>().sortingOrder = POPUP_SORTING_ORDER;
	}

	private void OnButtonClick(GameObject senderObject)
	{
		UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BUTTON_CLICK);
		Debug.Log (senderObject.name);
		
		if (senderObject.name == "Button_OK")
		{
			if (ZCV.m.gameData.BuyItem(ref myPriceInfo))
			{
				// The bought squad is appended to squadData. Popup_SquadStore_Finished's sell
				// button depends on this when it removes the last entry.
				SquadInfo buyInfo = ZCV.m.xmlManager.GetSquadParser(selectSquad).GetBuySquadInfo();
				ZCV.m.squadData.Add(buyInfo);
				ZCV.m.squadData.SaveData();
				ZCV.m.gameData.SaveData();
				MSing.m.layerController.goldRubyRunLayer.UpdateValue();
				MSing.m.squadStoreLayer.popup_SquadStore_Finished.SetProcess(buyInfo);
			}
			else
			{
				if (myPriceInfo.isGold)
				{
					MSing.m.popup_Toast.SetToast(Localization.Get("NEED_MORE_GOLD"));
				}
				else
				{
					MSing.m.popup_Toast.SetToast(Localization.Get("NEED_MORE_GEM"));
				}
			}
		}
		
		gameObject.SetActive(false);
	}
}
