/*
 * Shows a short message that scales and fades through tweens and hides itself when the alpha tween
 * finishes. In the menu scene it registers itself as MSing's toast.
 */
using UnityEngine;

public class Popup_Toast : MonoBehaviour
{
	public UILabel toastLabel;
	public TweenAlpha tweenAlpha;
	public TweenScale tweenScale;

	public UIPanel uiPanel;

	private void Start()
	{
		if (Application.loadedLevelName.Contains("menu"))
		{
			MSing.m.popup_Toast = this;
		}
		
		EventDelegate.Add(tweenAlpha.onFinished, OnFinished);
	}

	public void SetToast(string str)
	{
		SetToast(Vector3.zero, str);
	}

	public void SetToast(Vector3 position, string str)
	{
		gameObject.SetActive(true);

		// Resetting both tweens first lets a new toast replay the animation even while one is
		// still showing.
		tweenScale.ResetToBeginning();
		tweenAlpha.ResetToBeginning();

		tweenScale.PlayForward();
		tweenAlpha.PlayForward();

		toastLabel.text = str;
	}

	private void OnFinished()
	{
		gameObject.SetActive(false);
	}
}
