/*
 * Renders one inbox row from InboxData: the sender name, the localized message, and either a view
 * button for notices or a collect button with the reward's icon plus its count, or its star and
 * level for addons. The row keeps its data and list index for the list controller's button
 * handlers.
 */
using UnityEngine;
using System;

public class InBoxItem : ZItem {
	public UI2DSprite sprite_UserImage;
	public UILabel lbl_userID;
	public Sprite[] sprite_System;
	
	public UILabel lbl_inboxDESC;
	
	public UIButton btn_inboxType;
	public UIButton btn_delete;
	
	public UISprite sprite_Item;
	
	public UILabel lbl_itemCount;
	
	public GameObject itemObject;
	
	public UISprite spriteStar;
	public GameObject sprite_Level;
	public UILabel lbl_Level;

	public UIAtlas defaultAtlas;
	
	private InboxData myData;

	private int inboxIndex;

		
	public InboxData GetInboxData () {
		return myData;
	}
	
	public int GetInboxIndex() {
		return inboxIndex;
	}
	
	public void SetItem(InboxData inboxData, int index) {
		// Rows are reused, so their state is reset first; a call with null data leaves the row in
		// this reset state.
		spriteStar.cachedGameObject.SetActive(false);
		sprite_Level.gameObject.SetActive(false);

		btn_inboxType.isEnabled = true;
		
		myData = inboxData;
		inboxIndex = index;

		sprite_Item.atlas = defaultAtlas;
		
		if (myData == null)
			return;

		//userID
		if (string.IsNullOrEmpty(myData.senderInfo.username))
		{
			lbl_userID.text = myData.senderInfo.uid;
		}
		else
		{
			lbl_userID.text = myData.senderInfo.username;
		}
		
		//SetmyMessage
		string retMessage = Localization.Get(myData.strMessage);
		
		// Strips the black NGUI color tag so the gold [ffba00] prefix sets the text color.
		if (!string.IsNullOrEmpty(retMessage) && retMessage.Contains("[000000]")) {
			retMessage = retMessage.Replace("[000000]", string.Empty);
		}
		
		if (!string.IsNullOrEmpty(retMessage)) {
			lbl_inboxDESC.text = "[ffba00]"+retMessage;
		} else {
			lbl_inboxDESC.text = null;
		}
		
		
		// Notices use the view button and system image 1, and hide the reward block.
		if (inboxData.inboxType == eINBOX.NOITCE ) {
			btn_inboxType.normalSprite = "InBox_ViewBtn";
			btn_inboxType.GetComponent<UISprite>().spriteName = "InBox_ViewBtn";
			sprite_UserImage.sprite2D = sprite_System[1];
			itemObject.SetActive(false);
			
			sprite_UserImage.width = 74;
			sprite_UserImage.height = 74;
		} else {
			btn_inboxType.normalSprite = "InBox_CollectBtn";
			btn_inboxType.GetComponent<UISprite>().spriteName = "InBox_CollectBtn";
			
			sprite_UserImage.sprite2D = sprite_System[0];

			// Currency icons use fixed sub-keys (1 for run and gold, 2 for ruby). Heroes use the
			// hero chart atlas and a name built from the prefab enum, and other items use their
			// own subtype.
			if (myData.reward.itemType == eITEM.RUN) {
				sprite_Item.spriteName = InventoryData.GetItemKey(myData.reward.itemType, 1);
			} else if (myData.reward.itemType == eITEM.RUBY) {
				sprite_Item.spriteName = InventoryData.GetItemKey(myData.reward.itemType, 2);
			} else if (myData.reward.itemType == eITEM.GOLD) {
				sprite_Item.spriteName = InventoryData.GetItemKey(myData.reward.itemType, 1);
			} else if (myData.reward.itemType == eITEM.HERO) {
				sprite_Item.atlas = ChartItem.GetAtlas (eCHARTSCROLL.HERO);
				sprite_Item.spriteName = "HERO_"+((eHEROPREFAB)myData.reward.subType).ToString();
			} else {
				sprite_Item.spriteName = InventoryData.GetItemKey(myData.reward.itemType, myData.reward.subType);
			}

			//star display
			if (myData.reward.itemType == eITEM.ADDON) {
				spriteStar.cachedGameObject.SetActive(true);
				sprite_Level.gameObject.SetActive(true);
				lbl_itemCount.text = string.Empty;

				lbl_Level.text = ZCV.m.xmlManager.GetAddonParser((eADDON)myData.reward.subType).GetLevel((eADDON)myData.reward.subType).ToString();
				SetStar((eADDON)myData.reward.subType);
			} else {
				lbl_itemCount.text = ZUtil.GetValue(myData.reward.count).ToString();
			}

			
			// The reward block is switched on when the reward count is positive.
			if (ZUtil.GetValue(myData.reward.count) > 0) {
				itemObject.SetActive(true);
			}
			
			sprite_UserImage.width = 74;
			sprite_UserImage.height = 74;
		}
	}
	
	private void SetStar(eADDON type) {
		int startString = AddonInfo.GetAddonStar(type);
		// Stars count from 1 and the atlas sprite list from 0: a 3-star addon uses sprite index 2,
		// relying on the atlas listing its star sprites in order.
		startString--;
		
		BetterList<string> stars = spriteStar.atlas.GetListOfSprites();
		
		spriteStar.spriteName = stars[startString];
	}

	public override void Start() {

	}
}
