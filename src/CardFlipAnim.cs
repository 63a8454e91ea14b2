using UnityEngine;


//##############################################################
//해당 스크립트는 카드 보상 연출에 쓰입니다.
//##############################################################
public class CardFlipAnim : Popup_battleResult_End
{
	/// <summary> 카드 애니메이션 </summary>
	public Animation		inCardAnim;

	public void CardFlip()
	{
		// Hands its own game object to the base class flip routine.
		CardFlipSet (gameObject);
	}
}
