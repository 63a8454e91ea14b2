/*
 * Sizes a UIWidget to span all items along the scroll axis, using the ZScrollView's content pivot
 * and an offset of half an item. For example, itemSize 100 with 5 items gives width 500 at x -50,
 * or height 500 at y 50.
 */
using UnityEngine;

public class ZWrapContentBounds : MonoBehaviour {
	ZScrollView zScrollView;
	
	public void SetWrapContentBounds(ZWrapContent wrapContent)
	{
		zScrollView = NGUITools.FindInParents<ZScrollView>(gameObject);
		 
		UIWidget uiWidget = gameObject.GetComponent<UIWidget>();
		if(uiWidget == null)
		{
			uiWidget = gameObject.AddComponent<UIWidget>();
		}
		
		uiWidget.pivot = zScrollView.contentPivot;
		
	    if(wrapContent.IsHorizontal)
		{
			uiWidget.width = wrapContent.itemSize * wrapContent.GetTotalItemCount(); 
			transform.localPosition = new Vector3(wrapContent.itemSize * -0.5f, 0, 0);
		}
		else
		{
			uiWidget.height = wrapContent.itemSize * wrapContent.GetTotalItemCount(); 
			transform.localPosition = new Vector3(0, wrapContent.itemSize * 0.5f, 0);
		}
	}
}
