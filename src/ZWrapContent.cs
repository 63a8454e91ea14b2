/*
 * Extends NGUI's UIWrapContent so that the item count sets the index range and sizes a
 * ZWrapContentBounds widget. The parent panel's UIScrollView and its bounds child are looked up
 * and cached. SetTotalItemCount runs that lookup itself, so it also works before Start.
 */
using UnityEngine;

public class ZWrapContent : UIWrapContent
{
	public ZWrapContentBounds wrapContentBounds;
	private int totalItemCount = 0;
	private bool isCached = false;

	private Transform thisTrans;
	private UIPanel uiPanel;
	private UIScrollView uiScroll;
	private bool isHorizontal = false;

	public bool IsHorizontal
	{
		get{return isHorizontal;}
	}

	protected override void Start ()
	{		
		base.Start();
		ZCacheScrollView();
	}

	private void ZCacheScrollView()
	{
		if(isCached)
		{
			return;
		}

		thisTrans = transform;
		uiPanel = NGUITools.FindInParents<UIPanel>(gameObject);
		uiScroll = uiPanel.GetComponent<UIScrollView>();
		wrapContentBounds = uiScroll.GetComponentInChildren<ZWrapContentBounds>();
		
		if(uiScroll == null)
		{
			return;
		}

		if(uiScroll.movement == UIScrollView.Movement.Horizontal)
		{
			isHorizontal = true;
		}
		else if(uiScroll.movement == UIScrollView.Movement.Vertical)
		{
			isHorizontal = false;
		}
		else
		{
			return;
		}
		isCached = true;
	}

	public void SetTotalItemCount(int max)
	{
		ZCacheScrollView();
		totalItemCount = max;

		if(IsHorizontal)
		{
			minIndex = 0;
			maxIndex = max - 1;
		}
		else
		{
			// Vertical lists count downward, so 5 items give indices -4 to 0, while horizontal
			// lists give 0 to 4.
			minIndex = -(max - 1);
			maxIndex = 0;
		}
		wrapContentBounds.SetWrapContentBounds(this);
	}

	public int GetTotalItemCount()
	{
		return totalItemCount;
	}
}
