using UnityEngine;

//##############################################################
//해당 스크립트는 카드 보상 연출에 쓰입니다.
//##############################################################
public class CardAnim : MonoBehaviour
{
	#region Field
	/// <summary> 애니메이션 카드 Start 클립 </summary>
	private const string STR_STARTCARDANIM = "StartCardAnim";
	/// <summary> 애니메이션 카드 부르르 클립 </summary>
	private const string STR_CARD_BRRR = "Card_brrr";
	/// <summary> 애니메이션 카드 보상 클립 </summary>
	private const string STR_REWARD_CARD = "Reward_Card";

	/// <summary> 카드 애니메이션 </summary>
	public Animation		cardAnim;
	/// <summary> 결과창 카드 버튼 </summary>
	public UIButton[]		cardButton;
	/// <summary> 결과창 스크립트 </summary>
	public Popup_battleResult_End	resultEnd;
	/// <summary> 버튼클릭 가능 플래그 </summary>
	private bool					buttonClickAbleFlag;
	#endregion

	private void ResetCard ()
	{
		resultEnd.lightEffect.SetActive (false);
	}

	#region StartCardAnim
	/// <summary>
	/// 카드가 분배되는 애니메이션을 실행합니다.
	/// </summary>
	public void StartCardAnim()
	{
		resultEnd		= transform.parent.GetComponent<Popup_battleResult_End>();
		SetUIEventListener ();
		// StartCardAnim must run before any click, since it fetches resultEnd from the parent and
		// wires the card buttons; OnButtonClick reads resultEnd without a null check.
		StartCardAnimNext ();
	}

	/// <summary>
	/// Plays the deal clip once from its start. Nothing shown here calls StartCardBrrrAnim, so
	/// clicks stay locked until something outside this class does.
	/// </summary>
	private void StartCardAnimNext()
	{
		cardAnim.clip		= cardAnim.GetClip(STR_STARTCARDANIM);
		cardAnim.wrapMode	= WrapMode.Once;
		cardAnim[STR_STARTCARDANIM].time	= 0.0f;
		cardAnim.Play();
	}
	#endregion

	#region StartCardBrrrAnim
	/// <summary>
	/// 카드중 하나를 고르라고 애니메이션 실행합니다.
	/// </summary>
	private void StartCardBrrrAnim()
	{
		resultEnd.spriteChoose.SetActive(true);	// 카드를 고르시오 스프라이트
		cardAnim.clip		= cardAnim.GetClip(STR_CARD_BRRR);
		// The shake loops until a card is picked, and only then are clicks unlocked.
		cardAnim.wrapMode	= WrapMode.Loop;
		cardAnim[STR_CARD_BRRR].time	= 0.0f;
		cardAnim.Play();
		buttonClickAbleFlag	= true;
	}
	#endregion

	#region OnButtonClick
	/// <summary>
	/// 버튼 클릭 이벤트입니다.
	/// </summary>
	/// <param name="senderObject">The sender object.</param>
	public void OnButtonClick(GameObject senderObject)
	{
		// The flag is cleared before anything else so a second tap, or taps on several cards in
		// one frame, picks only one card.
		if (!buttonClickAbleFlag) return;
		buttonClickAbleFlag		= false;

		cardAnim.Stop ();
		// The looping shake leaves the cards tilted, so every card is set back upright before the
		// chosen one is handed on.
		for (int i=0; i<cardButton.Length; ++i) {cardButton[i].transform.rotation = Quaternion.Euler(0,0,0); }
		resultEnd.CardClick(senderObject);
		GS.m.popup_battleResult.resultButton [0].SetActive (true);
		// The second tutorial state is checked only while the first one holds.
		if (GS.m.tutorialManager.CheckTutorialState (TutorialManager.eTUTORIAL_STATE.MENU_STAGE_01_SELECT_MAP) == true) {
			GS.m.tutorialManager.CheckTutorialState (TutorialManager.eTUTORIAL_STATE.MENU_STAGE_02_SELECT_MAP);
		}
	}
	#endregion

	#region SetUIEventListener
	/// <summary>
	/// UI이벤트리스너 설정 메서드
	/// </summary>
	private void SetUIEventListener()
	{
		if(cardButton != null)
		{
			for(int i=0 ; i < cardButton.Length ; ++i)
			{
				// Listeners are added with +=, so calling StartCardAnim twice fires OnButtonClick
				// twice per tap.
				UIEventListener.Get(cardButton[i].gameObject).onClick += this.OnButtonClick;
			}
		}
	}
	#endregion
}
