/*
 * Shows a text panel for a skill description that closes on any button press.
 */
using UnityEngine;

public class Popup_Skill_DESC : ZItem
{
	public GameObject touchBackground;
	public GameObject spriteFrame;
	public UILabel skillLabel;

	public override void Initialize ()
	{
		base.Initialize ();
	}

	public void SetDescLabel(eSQUADTYPE squadType)
	{
		SetDescLabel(squadType.ToString());
	}

	public void SetDescLabel(string skillDesc)
	{
		gameObject.SetActive(true);
		skillLabel.text = skillDesc;
		// Re-collects the buttons, inactive ones included, each time the panel is shown.
		btnList = GetComponentsInChildren<UIButton>(true);
	}

	public override void OnButtonClick (GameObject senderObject)
	{
		UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BUTTON_CLICK);
		gameObject.SetActive(false);
	}
}
