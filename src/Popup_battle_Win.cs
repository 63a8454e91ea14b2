/*
 * Runs the victory popup: it stamps the earned stars one at a time, grants and saves the stage
 * rewards, counts the gold up on screen, and rolls and shows the loot. StartPopup resets the view,
 * shows the play time and starts StarAnim. StarAnimStart repeats every half second; after the last
 * star it pays gold and valor, starts CountTo and calls StartAnimLootItem, which also picks the
 * result buttons on the shared battle result popup. animTimes and animPlayedTimes carry the star
 * progress between the repeated calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Popup_battle_Win : MonoBehaviour {
	public Animation[] starAnimation =null;
	public UILabel goldLabel =null;
	public UILabel lbl_Exp =null;
	public UILabel playTimeLabel=null;
	public GameObject[] loot_Item =null;
	public UILabel[] lbl_LootItem_Count =null;
	public UILabel[] lbl_LootItem_Title =null;
	public GameObject valorPoint=null;
	public TweenScale tweenScale =null;
	
	int getGold=0;
	int animTimes=0;
	int animPlayedTimes=0;
	private enum eLOOTITEM_POSITION {
		LEFT,
		CENTER,
		RIGHT,
		MAX
	}
	public List<InventoryData> realRootItem = new List<InventoryData>();

	private Vector3 leftCenter = new Vector3(-60f, -130f, 0f);
	private Vector3 rightCenter = new Vector3(60f, -130f, 0f);

	/// <summary>
	/// Also restores Time.timeScale to 1 and replays the opening scale tween.
	/// </summary>
	void ResetPopup()
	{
		Time.timeScale= 1.0f;
		animTimes=0;
		animPlayedTimes=0;
		playTimeLabel.text="00:00";
		goldLabel.text= "0";
		lbl_Exp.text ="0";
		for(int i=0;i<loot_Item.Length;i++)
		{
			loot_Item[i].gameObject.SetActive(false);
		}
		for(int i=0;i<starAnimation.Length;i++)
		{
			starAnimation[i].gameObject.SetActive(false);
		}
		tweenScale.ResetToBeginning();
		tweenScale.PlayForward();

	}
	public void StartPopup()
	{
		ResetPopup();
		int totalSec = GS.m.gameLayer.playTime.GetTotalSec();
		// Play time is shown as minutes and seconds, e.g. 125 seconds gives 02:05.
		string minite = string.Format("{0:00}",(int)(totalSec/60));
		string second= string.Format("{0:00}",(totalSec%60));
		playTimeLabel.text = minite+ ":"+second;
		int getStar = GS.m.gameLayer.playTime.GetTotalSec();
		// Stars are 3 minus the win type's enum value, so a value of 0 means three stars.
		int winStarCount = 3- (int)ZCV.m.playStageInfo.GetWinType( getStar );
		StarAnim(winStarCount);

	}
	void StarAnim(int times)
	{
		// Cancelling first keeps a second call from running two repeating timers on the same
		// counters.
		if(IsInvoking("StarAnimStart") ) CancelInvoke("StarAnimStart");
		if(times>3 || times<1){
			Debug.LogError("Times over");
			animTimes=1;
		}

		animTimes = times;
		InvokeRepeating("StarAnimStart",0.5f,0.5f);
	}
	/// <summary>
	/// Called every 0.5 s; each call stamps one star and plays the stamp sound until the count
	/// reaches animTimes. The call after that pays out and stops the repeat instead of stamping.
	/// </summary>
	void StarAnimStart()
	{
		// While the popup is hidden the tick does nothing, and the repeat keeps running until it
		// is shown.
		if(gameObject.activeInHierarchy == false) return ;
		if(animTimes == animPlayedTimes){
			int totalSec =GS.m.gameLayer.playTime.GetTotalSec();
			eWINTYPE winType=eWINTYPE.STAR_1;
			int rewardTotalGold=5678;
			int rewardValor=ZCV.m.playStageInfo.valor;
			// If any read below throws, the error is only logged and gold keeps whatever value it
			// had reached, so the payout still runs.
			try {
				winType = ZCV.m.playStageInfo.GetWinType( totalSec );
				rewardTotalGold= ZCV.m.playStageInfo.GetRewardGold( totalSec );
				if(ZCV.m.shopItemManager.IsAbleGoldItem()){
					// The gold item doubles the payout; CountTo splits the doubling into a second
					// count.
					rewardTotalGold =rewardTotalGold * 2;
				}
				//튜토리얼
				if (ZCV.m.isTutorial) {
					rewardTotalGold = 0;
				}
				lbl_Exp.text= GS.m.expValue.ToString();
				if(rewardValor ==0){
					valorPoint.SetActive(false);
				}
				else
				{
					valorPoint.SetActive(true);
					valorPoint.GetComponentInChildren<UILabel>().text = rewardValor.ToString();
				}
			}
			catch{
				Debug.LogError("Null Except playStageInfo error");
			}
			ZCV.m.gameData.AddGold(rewardTotalGold);

			if(rewardValor != 0)
				ZCV.m.gameData.AddValor( rewardValor );

			// Gold and valor are saved before the count-up starts, so the on-screen count has no
			// effect on what is stored.
			ZCV.m.gameData.SaveData(null);

			CancelInvoke("StarAnimStart");

			StartCoroutine("CountTo",rewardTotalGold);
			StartAnimLootItem();
			
			return;
		}
		
		starAnimation[animPlayedTimes].gameObject.SetActive(true);		
		starAnimation[animPlayedTimes].Play();
		GS.m.soundManager.PlayEffectByType( SOUNDTYPE.RESULT_STARSTAMP );			
		animPlayedTimes++;
	}
	

	
	#region Add Gold
	/// <summary>
	/// With the gold item active, the doubled amount is first halved and counted up from 0 over
	/// about one second. The label holds for 0.5 s, then the amount is doubled back and counted
	/// again: 600 shows 0 to 300, then 0 to 600. The label flashes a random color each frame and
	/// returns to its own color at the end.
	/// </summary>
	IEnumerator CountTo(int gold) {
		
		Color defaultFontColor = goldLabel.color;
		if (ZCV.m.shopItemManager.IsAbleGoldItem()) {
			gold = (int)(gold * 0.5f);
		}
		
		float timer = 0;    
		while(timer < 1) {        
			float progress = timer / 1f;        
			getGold = (int)Mathf.Lerp (0,gold, progress);  
			goldLabel.color = new Color(Random.Range(0f,1f),Random.Range(0f,1f),Random.Range(0f,1f));
			goldLabel.text= getGold.ToString();
			yield return null;        
			timer += Time.deltaTime;    
		}
		
		goldLabel.color = defaultFontColor;
		goldLabel.text= gold.ToString(); 
		
		yield return new WaitForSeconds(0.5f);
		
		if (ZCV.m.shopItemManager.IsAbleGoldItem())
		{
			gold = (int)(gold * 2f);
			timer = 0;
			while (timer < 1)
			{
				float progress = timer / 1f;
				getGold = (int)Mathf.Lerp(0, gold, progress);
				goldLabel.color = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
				goldLabel.text = getGold.ToString();
				yield return null;
				timer += Time.deltaTime;
			}
		}
		
		goldLabel.color = defaultFontColor;
		goldLabel.text = gold.ToString();
	}
	#endregion
	
	#region LootItem
	void StartAnimLootItem()
	{
		//Random LootItem
		realRootItem.Clear();
		// PVP, tutorial and pirate stages roll no loot. Trans stages look up loot by
		// stageIndexFinal, and tower stages use the stage info's own list.
		if (!ZCV.m.isPVPStage && !ZCV.m.isTutorial && ZCV.m.stageType != eSTAGETYPE.pirate)
		{
			int stageId = ZCV.m.stageIndex;
			if(ZCV.m.stageType == eSTAGETYPE.trans){
				stageId= GS.m.gameManager.stageIndexFinal;
			}

			List<LootData> lootData =new List<LootData>();
			if(ZCV.m.stageType == eSTAGETYPE.tower){
				lootData =ZCV.m.playStageInfo.lootList;
			}else{
				lootData = GS.m.gameManager.stageInfoParser.GetLootList(stageId);
			}
			
			for(int i =0;i<lootData.Count;i++)
			{
				Debug.Log("lootData[i].itemType : "+lootData[i].itemType +" lootData[i].subType : "+lootData[i].subType);
				// Tower stages always roll with the first-drop chance; other stages use it only
				// when isFirstLoot is set.
				if(ZCV.m.isFirstLoot || ZCV.m.stageType == eSTAGETYPE.tower){	//타워는 매번고정
					if(ZUtil.IsRandSuccess(lootData[i].dropProbabilityFirst,100f)){
						realRootItem.Add(lootData[i]);
					}	
				}
				else{
					if(ZUtil.IsRandSuccess(lootData[i].dropProbabilityOther,100f)){
						realRootItem.Add(lootData[i]);
					}
				}
				
				
			}
			
			for(int i=0;i<realRootItem.Count;i++)
			{
				Debug.Log("realRootItem[i].itemType : "+realRootItem[i].itemType +" realRootItem[i].subType : "+realRootItem[i].subType);
				// Dropped items fill the loot slots in order, one slot each.
				loot_Item[i].gameObject.SetActive(true);
				
				UISprite item_Sprite=loot_Item[i].GetComponentInChildren<UISprite>();
				string key =InventoryData.GetItemKey(realRootItem[i]);
				// Items with no icon in the atlas show the dummy icon.
				if(item_Sprite.atlas.GetSprite(key) != null){
					item_Sprite.spriteName = key;
				}else{
					item_Sprite.spriteName = "DummyIcon128x128";
				}
				
				
				lbl_LootItem_Title[i].text =InventoryData.GetItemName(realRootItem[i]);
				lbl_LootItem_Count[i].text= realRootItem[i].count.ToString();
				
				ZCV.m.myInventoryData.AddItem(realRootItem[i]);
				
			}

			// The inventory is saved once, after all drops are added, and only if something
			// dropped.
			if(realRootItem.Count > 0)
			{
				ZCV.m.myInventoryData.SaveData(null);
			}


		}
		
		// True only for the stage type stage outside PVP and tutorial, which gets resultButton[1].
		// Pirate stages get the pirate win button at STAR_1 and resultButton[2] otherwise. Every
		// other case gets resultButton[2] restyled as Btn_Next.
		if (ZCV.m.stageType != eSTAGETYPE.trans && !ZCV.m.isPVPStage && !ZCV.m.isTutorial && ZCV.m.stageType == eSTAGETYPE.stage)
		{
			GS.m.popup_battleResult.resultButton[1].SetActive(true);
		}
		else if (ZCV.m.stageType == eSTAGETYPE.pirate)
		{
			int playTimeSec = GS.m.gameLayer.playTime.GetTotalSec();
			eWINTYPE winType = ZCV.m.playStageInfo.GetWinType(playTimeSec);
			if(winType == eWINTYPE.STAR_1){
				GS.m.popup_battleResult.btnPirate_Win.SetActive(true);
			}else{
				GS.m.popup_battleResult.resultButton[2].SetActive(true);
			}
		}
		else
		{
			GS.m.popup_battleResult.resultButton[2].SetActive(true);
			GS.m.popup_battleResult.resultButton[2].GetComponentInChildren<UIButton>().normalSprite = "Btn_Next";
			GS.m.popup_battleResult.resultButton[2].GetComponentInChildren<UISprite>().spriteName = "Btn_Next";
			GS.m.popup_battleResult.resultButton[2].GetComponentInChildren<UISprite>().MakePixelPerfect();
		}
	}	
	#endregion
}
