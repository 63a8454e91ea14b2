/*
 * Shows a sliding banner for an active skill. Each public entry point sets the label text, the
 * label offset and which icon is visible, then restarts the SartAction coroutine. SartAction
 * slides the banner in, holds it for two seconds and slides it out. Start must run first because
 * it caches the transforms the entry points use.
 */
using UnityEngine;
using System.Collections;

public class ActiveSkillMessage : MonoBehaviour
{
	private Transform lblTitleTransform;
	public UILabel lblTitle;
	public UISprite spriteIcon;			
	public UISprite spriteIconHero;
	
	public TweenPosition tweenPosition;
	
	Transform thisTransform;
	
	Vector3 hidePosition = new Vector3(-515, 192, 0);
	Vector3 showPosition = new Vector3(0, 192, 0);
	
	/// <summary>
	/// The label sits at x 120 when an icon is shown and at x 20 when no icon is shown, which keeps
	/// the text clear of the icon slot.
	/// </summary>
	Vector3 yesTargetPosition = new Vector3(120, 0, 0);
	Vector3 noTargetPosition  = new Vector3(20, 0, 0);
	
    void Start()
    {
		thisTransform = transform;
		lblTitleTransform = lblTitle.transform;
	}
	
	public void StartNoTarget()
	{
		lblTitleTransform.localPosition = noTargetPosition;
		lblTitle.text = Localization.Get("ACTIVE_SKILL_NO_TARGET");
		spriteIcon.gameObject.SetActive(false);
		spriteIconHero.gameObject.SetActive(false);
		// Stopping first means a call made while a banner is still on screen restarts the slide
		// from the hidden position, so two timelines never drive the one tween.
		StopAllCoroutines();
		StartCoroutine("SartAction");
	}
	public void StartActiveSKill(eACTIVESKILL skill)
	{
		lblTitleTransform.localPosition = yesTargetPosition;
		lblTitle.text = Localization.Get(DataInfo.GetActiveSkillStr(skill));
		spriteIcon.spriteName  = ActiveSkill_Button_Controller.STR_ACTIVE_ICON[(int)skill];
		spriteIcon.gameObject.SetActive(true);
		spriteIconHero.gameObject.SetActive(false);
		StopAllCoroutines();
		StartCoroutine("SartAction");
	}
	public void StartHeroActiveSKill(eHEROACTIVESKILL skill)
	{
		lblTitleTransform.localPosition = yesTargetPosition;
		lblTitle.text = Localization.Get(DataInfo.GetHeroActiveSkillStr(skill));
		spriteIcon.gameObject.SetActive(false);
		spriteIconHero.gameObject.SetActive(true);
		spriteIconHero.spriteName  = HeroActiveSkillButton.STR_HEROSKILL_ICON[(int)skill];
		StopAllCoroutines();
		StartCoroutine("SartAction");
	}
	
    IEnumerator SartAction()
    {        
        thisTransform.position = hidePosition;
        // Both legs reuse one TweenPosition: from and to are swapped and ResetToBeginning rewinds
        // it before each PlayForward.
        tweenPosition.from = hidePosition;
        tweenPosition.to = showPosition;
        tweenPosition.ResetToBeginning();
        tweenPosition.PlayForward();
        yield return new WaitForSeconds(2);
        tweenPosition.from = showPosition;
        tweenPosition.to = hidePosition;
        tweenPosition.ResetToBeginning();
        tweenPosition.PlayForward();
    }
}
