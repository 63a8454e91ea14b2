using UnityEngine;

/// <summary>
/// 일반적으로 popup바시기준으로 사용하는 버튼이지만,팝업 태그에 추가정보도 있음.
/// 둘중 하나만 사용해도 괜찮다
/// </summary>
public class PopupButton : MonoBehaviour
{
	/// <summary>
	/// These values are the closeData codes that PopupBase sends to the close delegate.
	/// </summary>
	public enum TYPE
	{
		/// <summary> 아니요 </summary>
		NO		= 0,
		/// <summary> 예 </summary>
		YES		= 1,
		/// <summary> 최대 </summary>
		MAX		= 2,
	}

	public UILabel		lblMainButton;
	/// <summary> 버튼 타입 </summary>
	public TYPE			btnType;
	/// <summary> 판매타입 </summary>
	public int			nBtnType = -1;
}
