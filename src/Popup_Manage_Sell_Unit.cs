/*
 * Confirms and carries out the sale of one squad. SetUnit shows the sell text with the price for
 * the squad's type. Button_OK credits that price as gold, deletes the squad from saved data, and
 * refreshes the gold display and the squad list.
 */
using UnityEngine;

public class Popup_Manage_Sell_Unit : MonoBehaviour {

	private UIButton[] btnList;
	private const int POPUP_SORTING_ORDER = 115;
	public UILabel unitDesc;

	MySquadInfo mySquadInfo;

	public void SetUnit(MySquadInfo squadInfo)
	{
		this.mySquadInfo = squadInfo;
		int tempValue = ZUtil.SetValue(ZCV.m.xmlManager.GetSquadParser(this.mySquadInfo.squad.squadType).GetSellPrice());
		this.gameObject.SetActive(true);
		unitDesc.text = string.Format(Localization.Get("SELL_SQUAD"),Localization.Get( squadInfo.squad.squad.ToString()),ZUtil.GetValue(tempValue));
	}

	void Start()
	{
		if( this.btnList == null )
		{
			this.btnList = this.transform.GetComponentsInChildren<UIButton>() ;
			for( int i = 0 ; i < this.btnList.Length ; i++ ) 
			{
				UIEventListener.Get( this.btnList[i].gameObject ).onClick += this.OnButtonClick ;
			}
		}
		
		this.GetComponent<UIPanel>().sortingOrder = POPUP_SORTING_ORDER ;
	}

	private void OnButtonClick( GameObject senderObject )
	{
		UISoundSing.m.uiSoundManager.PlayEffectByType( UISOUND.BUTTON_CLICK ) ;
		Debug.Log(senderObject.name);
		if( senderObject.name == "Button_OK" )
		{
			int tempValue = ZUtil.SetValue(ZCV.m.xmlManager.GetSquadParser(this.mySquadInfo.squad.squadType).GetSellPrice());
			ZCV.m.gameData.AddGold(ZUtil.GetValue(tempValue));
			ZCV.m.gameData.SaveData(null);
			MSing.m.layerController.goldRubyRunLayer.UpdateValue();
			// Gold is added and saved before the squad is removed. After removal the manage squad
			// list is reloaded and the unit info popup is hidden, since its squad has been
			// deleted.
			ZCV.m.squadData.RemoveAt(this.mySquadInfo.index);
			ZCV.m.squadData.SaveData(null);
			MSing.m.popup_Toast.SetToast("SOLD");
			MyManageSquadController managesquadLayer = MSing.m.layerController.GetLayerRef(eLAYER.MANAGE_SQUAD_LIST) as MyManageSquadController ;
			managesquadLayer.Reload();

			MSing.m.myManageSquadController.popup_Manage_Unit_Info.gameObject.SetActive(false);
		}

		// Any button, OK or not, closes this popup.
		this.gameObject.SetActive( false ) ;
	}

}
