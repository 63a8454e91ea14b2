/*
 * Shows a loading popup with a randomly chosen tip image, title and text, and hides it again while
 * freeing unused assets. SetEnable takes a given tip index or draws one by weight, loads the
 * matching sprites and localized text, and blocks the back button while the popup is shown.
 * isReady is false while SetEnable runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
public class Popup_loading : PopupBase
{
	public bool isReady = false;
	private int timeCount=0;
	StringBuilder strLoadingText = new StringBuilder();
	
	public UI2DSprite sprite_Main;
	public UI2DSprite sprite_Title;
	public UILabel lbl_TipDesc;
	
	List<int> loadingTipValue=new List<int>();
	/// <summary>
	/// These three values are the exclusive upper bounds of the tip index ranges SetEnable draws
	/// from.
	/// </summary>
	readonly int loadingIndex_Background=5;
	readonly int loadingIndex_Squad=14;
	readonly int loadingIndex_General=26;	
	readonly string STR_LOADING_TIP_DESC="TIP_DESC_{0:00}";
	readonly string STR_LOADING_MAIN="UI/Loading/Tip/Main_{0:00}";
	readonly string STR_LOADING_TITLE="UI/Loading/Tip/Title_{0:00}";

	public override void Start ()
	{
		base.Start ();
		isReady = true;
	}

	public void SetEnable(bool enable, int setLoadingIndex= -1)
	{
		// Enabling an already visible popup changes nothing, so the tip stays the same.
		if (enable && gameObject.activeInHierarchy)
		{
			return;
		}
		
		isReady = false;
		int randValue = 0;

		CancelInvoke ();
		
		//loading tip set
		if(loadingTipValue.Count ==0)
		{
			if(ZCV.m.xmlManager != null){
				loadingTipValue = ZCV.m.xmlManager.GetPlayInfo().loading_tip_value;
			}
			else{
				loadingTipValue.Add(10);
				loadingTipValue.Add(20);
				loadingTipValue.Add(70);
			}
		}
		
		if(enable == false){
			sprite_Main.sprite2D= null;
			sprite_Title.sprite2D=null;
			Resources.UnloadUnusedAssets();
			ZCV.m.disableBackbutton =false;
			gameObject.SetActive(false);
		}else{
			if(setLoadingIndex != -1)
			{
				randValue = setLoadingIndex;
			}
			else
			{
				// Draws one of the weight values, weighted by the values themselves, and maps it
				// to a range: with 10, 20, 70, drawing 10 gives 0 to 4, 20 gives 5 to 13, and 70
				// gives 14 to 25.
				int tempRand = ExtRandom<int>.WeightedChoice(loadingTipValue,loadingTipValue.ToArray());
				
				//Background
				if( tempRand <= loadingTipValue[0] )
				{
					randValue = Random.Range(0, loadingIndex_Background);
				}
				//General
				else if( tempRand <= loadingTipValue[1] )
				{
					randValue = Random.Range(loadingIndex_Background, loadingIndex_Squad);
				}
				//Squad
				else
				{
					randValue = Random.Range(loadingIndex_Squad, loadingIndex_General);
				}
			}
			
			ZCV.m.disableBackbutton = true;
			gameObject.SetActive(true);
			
			
			
			// Image paths are 1-based while the tip text key is not: index 4 loads Main_05 and
			// Title_05 with TIP_DESC_04. A missing sprite leaves the current one as it was.
			Sprite tempSprite = Resources.Load(string.Format(STR_LOADING_MAIN,randValue+1), typeof(Sprite)) as Sprite;
			if(tempSprite != null)
			{
				sprite_Main.sprite2D = tempSprite;
				sprite_Main.MakePixelPerfect();
			}
			
			tempSprite = Resources.Load(string.Format(STR_LOADING_TITLE,randValue+1), typeof(Sprite)) as Sprite;
			if(tempSprite != null)
			{
				sprite_Title.sprite2D = tempSprite;
				sprite_Title.MakePixelPerfect ();
			}
			string tipDescKey = string.Format(STR_LOADING_TIP_DESC,randValue);
			lbl_TipDesc.text = Localization.Get(tipDescKey);
			ZCV.m.lastLoadingTip = randValue;
		}
		
		isReady = true;
	}
	void UpdateLoading()
	{
		strLoadingText.Length = 0;
		strLoadingText.Append( "Loading" );
		// Appends timeCount dots, from 0 to 5, then wraps back to none.
		for( int i = 0; i < timeCount; i++ )
		{
			strLoadingText.Append( "." );
		}
		timeCount++;
		
		if( timeCount > 5 )
		{
			timeCount = 0;
		}
	}
}
