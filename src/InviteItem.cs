/*
 * Wrap-content row that stores its index and shows that index as the user label.
 */
using UnityEngine;

public class InviteItem : ZItem
{
	public UI2DSprite sprite_userPic;
	public UILabel lbl_userID;

	private int realIndex;
		
	//wrapContent initialize function
	public void SetItem(int index)
	{
		realIndex = index;
		lbl_userID.text = index.ToString();
	}
}
