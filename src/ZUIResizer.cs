/*
 * Sets the UI camera's orthographic size once, at Start, to the 16:9 ratio divided by the screen
 * aspect, giving 1 on 16:9 and about 1.33 on 4:3.
 */
using UnityEngine;

public class ZUIResizer : MonoBehaviour {
	public Camera uiCamera;
	
	void Start () {
		if(uiCamera == null)
		{
			uiCamera = GameObject.Find("2D Camera").GetComponent<Camera>();
		}
		float camWidthStd = 16;
		float camHeightStd = 9;
		float aspectStd = camWidthStd / camHeightStd;
		
		float curWidth = Screen.width;
		float curHeight = Screen.height;    
		float aspect = (float)curWidth/curHeight;
		
		float camHeightCur = aspectStd/aspect;
		
		uiCamera.orthographicSize = camHeightCur;
	}
}
