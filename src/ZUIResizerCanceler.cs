/*
 * Scales this object uniformly once, at Start, by the 16:9 ratio over the screen aspect, the same
 * ratio ZUIResizer gives the camera.
 */
using UnityEngine;

public class ZUIResizerCanceler : MonoBehaviour {
	
	void Start () {
		float camWidthStd = 16;
		float camHeightStd = 9;
		float aspectStd = camWidthStd / camHeightStd;
	
		float curWidth = Screen.width;
		float curHeight = Screen.height;    
		float aspect = (float)curWidth/curHeight;
	
		float scale = aspectStd/aspect;
		
		this.transform.localScale = new Vector3(scale, scale, scale);
	}
}
