/*
 * Runs the on-screen hero active skill buttons. Each HeroActiveSkillButton is bound to one skill
 * and one SquadManager. It fires the skill through SquadManager.ActiveSkill on a click or on a
 * repeating auto-use timer, then runs a cooldown shown as a shrinking fill sprite and a
 * whole-second countdown label. HeroActiveSkillController owns the buttons, shows one button per
 * entry of a skill list, and forwards game start, auto-use, forced cooldown and enable calls to
 * the buttons active in the hierarchy. When a cooldown ends, a button re-enables itself only if
 * the matching controller's setEnableFlag (normal or PVP) is still set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeroActiveSkillButton : MonoBehaviour
{
    private readonly string BTN_EFFECT_ANIMCLIP_HERO = "SkillCool_Hero";

    /// <summary>
    /// MAX means no skill is bound. StartGame starts no cooldown while it stays MAX, and an
    /// out-of-range skill passed to SetSkill leaves it unchanged.
    /// </summary>
    private eHEROACTIVESKILL heroActiveSkill = eHEROACTIVESKILL.MAX;

    public UISprite spriteIcon;     // 동적 아이콘 변경
    public UIButton btnIcon;
    public UISprite cooltimeIcon;
    public UILabel lbl_Cooltime;
    public Animator btnEffect;
    public TweenAlpha tweenAlpha;
    public ParticleSystem bubbleParticle;

    private SquadManager heroSquadManager;

    /// <summary>
    /// Cooldown length in seconds, read in SetSkill. It sets both the fill speed in StartCooltime
    /// and the starting number in StartCooltimeLabel.
    /// </summary>
    private float coolTime;
    private Vector3 temp = new Vector3(1.3f, 1.3f, 1.0f);
    /// <summary>
    /// Color takes 0..1 components, so each byte value is divided by 255. This is the end colour of
    /// the flash in SetButtonEnabled_Tint.
    /// </summary>
    private Color tintColor = new Color(167.0f / 255.0f, 255.0f / 255.0f, 0.0f / 255.0f);
    /// <summary>
    /// Cached in Start. OnButtonClick reads it for the shake on a failed activation.
    /// </summary>
    private Transform thisTransform = null;

    // 스킬 순서대로 = eACTIVESKILL과 동일
    public static string[] STR_HEROSKILL_ICON = { "Lords_Tier1", "Lords_Tier2", "Lords_Tier3", "Crusader_Tier1", "Crusader_Tier2", "Crusader_Tier3", "Peaper_Tier1", "Peaper_Tier2", "Peaper_Tier3",
                                                  "Marksman_Tier1", "Marksman_Tier2", "Marksman_Tier3", "Arcanist_Tier1", "Arcanist_Tier2", "Arcanist_Tier3", "Prophet_Tier1", "Prophet_Tier2", "Prophet_Tier3" };
    /// <summary>
    /// Decides whether the skill message is shown after a successful activation, and which
    /// controller's setEnableFlag is checked when the cooldown ends.
    /// </summary>
    bool iamPVPHero = false;

    /// <summary>
    /// Set by SetCoolTime and cleared only when StartCooltime runs to its end. While set, clicks
    /// are ignored and further SetCoolTime calls do nothing.
    /// </summary>
    bool isCooltime = false;
    /// <summary>
    /// Gray tint plus a disabled NGUI button. The cooldown state is left as it is.
    /// </summary>
    public void SetEnable(bool enable)           // 동적 아이콘 변경
    {
        if (enable)
        {
            spriteIcon.color = Color.white;
        }
        else
        {
            spriteIcon.color = Color.gray;
        }
        btnIcon.isEnabled = enable;		// 동적 아이콘 변경
    }

    public void SetSkill(eHEROACTIVESKILL newSkill, SquadManager targetSquadManager, bool isPVPHero = false)	// 동적 아이콘 변경
    {
        // Reset on every call, so a button reused for a non-PVP hero does not keep an earlier PVP
        // setting.
        iamPVPHero = false;

        if (btnEffect != null)
            btnEffect.gameObject.SetActive(false);

        if (isPVPHero)
        {
            iamPVPHero = true;
        }

        // The enum value indexes the icon table. A value outside it, such as MAX, only disables
        // the button and keeps the previously bound skill and squad manager.
        if ((int)newSkill >= 0 && (int)newSkill < STR_HEROSKILL_ICON.Length)
        {
            heroSquadManager = targetSquadManager;

            heroActiveSkill = newSkill;
            // Every NGUI button state gets the same sprite, so the icon does not swap on hover,
            // press or disable.
            spriteIcon.spriteName = STR_HEROSKILL_ICON[(int)newSkill];		// 동적 아이콘 변경
            btnIcon.normalSprite = STR_HEROSKILL_ICON[(int)newSkill];		// 동적 아이콘 변경
            btnIcon.hoverSprite = STR_HEROSKILL_ICON[(int)newSkill];		// 동적 아이콘 변경
            btnIcon.pressedSprite = STR_HEROSKILL_ICON[(int)newSkill];	// 동적 아이콘 변경
            btnIcon.disabledSprite = STR_HEROSKILL_ICON[(int)newSkill];	// 동적 아이콘 변경
            // Cooldown comes from the XML skill parser entry at ZCV.MAIN_INDEX.
            coolTime = ZCV.m.xmlManager.GetHeroActiveSkillParser(newSkill).GetActiveSkill(ZCV.MAIN_INDEX).cooltime;
            isCooltime = false;
            cooltimeIcon.fillAmount = 0.0f;
        }
        else
        {
            SetEnable(false);
        }
    }

    /// <summary>
    /// Puts a freshly bound skill into cooldown at game start, so it cannot be used immediately.
    /// </summary>
    public void StartGame()
    {
        if (heroActiveSkill != eHEROACTIVESKILL.MAX)
            SetCoolTime();
    }

    public void AutoActiveSkill(bool isActive)
    {
        // Started and stopped by name, because StopCoroutine with a string only stops coroutines
        // that were started with that same string.
        if (isActive)
            StartCoroutine("StartAutoSkill");
        else
            StopCoroutine("StartAutoSkill");
    }

    IEnumerator StartAutoSkill()
    {
        yield return new WaitForSeconds(0.5f);

        while (true)
        {
            if (GS.m.isGameOver)
                yield break;

            // The button is disabled during a cooldown, so this check gates auto-use by the
            // cooldown. When ActiveSkill finds no target it returns false, and the loop simply
            // tries again a second later without starting a cooldown.
            if (btnIcon.isEnabled && heroSquadManager != null && heroSquadManager.ActiveSkill((int)heroActiveSkill, iamPVPHero))
            {
                GS.m.soundManager.PlayEffectByType(SOUNDTYPE.UI_SKILL_CLICK);

                // Both branches start the cooldown; only a non-PVP hero also shows the active
                // skill message.
                if (!iamPVPHero)
                {
                    SetCoolTime();
                    GS.m.gameLayer.activeSkillMessage.StartHeroActiveSKill(heroActiveSkill);
                }
                else
                {
                    SetCoolTime();
                }
            }

            yield return new WaitForSeconds(1.0f);
        }
    }

    void Start()
    {
        thisTransform = transform;

        if (btnIcon != null)
        {
            // NGUI click hook. It is added once in Start, so the handler is registered once per
            // button object.
            UIEventListener.Get(btnIcon.gameObject).onClick += OnButtonClick;
            btnIcon.isEnabled = true;
        }
    }

    // 플레이어 영웅 제어 부분
    public void OnButtonClick(GameObject senderObject)
    {
        if (isCooltime == true)
            return;

        // The bubble particle plays on every click that is not in cooldown, even when the skill
        // then finds no target.
        bubbleParticle.gameObject.layer = LayerMask.NameToLayer("ParticleAnim");
        bubbleParticle.Play();
        if (heroSquadManager.ActiveSkill((int)heroActiveSkill, iamPVPHero))
        {
            GS.m.soundManager.PlayEffectByType(SOUNDTYPE.UI_SKILL_CLICK);
            if (!iamPVPHero)
            {
                SetCoolTime();
                GS.m.gameLayer.activeSkillMessage.StartHeroActiveSKill(heroActiveSkill);
            }
            else
            {
                SetCoolTime();
            }

        }
        else
        {
            // Failure path: a plain click sound, a no-target message and a shake, with no cooldown
            // started, so the player can retry at once.
            GS.m.soundManager.PlayEffectByType(SOUNDTYPE.BUTTON_CLICK);
            GS.m.gameLayer.activeSkillMessage.StartNoTarget();

            // The shake is given a point 60 units further along x. For example, localPosition
            // (100, 20, 0) gives (160, 20, 0).
            Vector3 dest = new Vector3(thisTransform.localPosition.x + 60.0f, thisTransform.localPosition.y, thisTransform.localPosition.z);
            Holoville.HOTween.HOTween.Shake(thisTransform, 1.0f, "localPosition", dest, 0.1f, 0.12f);
        }
    }

    public bool IsCoolTiming()
    {
        bool coolTiming = true;

        if (!isCooltime)
            coolTiming = false;

        return coolTiming;
    }

    public void SetCoolTime()
    {
        // Without this guard, a second call during a cooldown would start a second pair of fill
        // and label coroutines.
        if (isCooltime || GS.m.isGameOver) // 쿨타임 중에는 추가 연산 안함.
            return;

        isCooltime = true;

        btnIcon.isEnabled = false;
        cooltimeIcon.fillAmount = 1.0f;
        // Both coroutines run from the same coolTime but separately: the fill advances every frame
        // and the label every second.
        StartCoroutine(StartCooltime(coolTime));
        StartCoroutine(StartCooltimeLabel(coolTime));
    }

    IEnumerator StartCooltimeLabel(float timeToMove)
    {
        // Truncated to whole seconds. For example, 7.8 seconds shows 7, 6, 5 … one second apart.
        int time = (int)timeToMove;
        lbl_Cooltime.text = time.ToString();

        // Counts down until the value equals ZCV.MAIN_INDEX, then clears the label.
        while (time != ZCV.MAIN_INDEX)
        {
            if (GS.m.isGameOver)
                yield break;

            lbl_Cooltime.text = time.ToString();
            yield return new WaitForSeconds(1.0f);
            time--;
        }

        lbl_Cooltime.text = string.Empty;
    }

    IEnumerator StartCooltime(float timeToMove)
    {
        float currentTime = 0.0f;

        while (currentTime < 1)
        {
            currentTime += Time.deltaTime / timeToMove;
            cooltimeIcon.fillAmount = 1.0f - currentTime;

            // On game over the coroutine exits and leaves isCooltime set and the button disabled.
            if (GS.m.isGameOver)
                yield break;

            yield return new WaitForEndOfFrame();
        }

        //게임오버 상황이면 쿨타임이 종료되도라도 처리가 필요 없다.
        if (GS.m.isGameOver)
            yield break;

        // Fades the button's alpha from 0.5 to 1 over 0.5 seconds to mark that the cooldown has
        // ended.
        tweenAlpha.ResetToBeginning();
        tweenAlpha.style = UITweener.Style.Once;
        tweenAlpha.from = 0.5f;
        tweenAlpha.to = 1.0f;
        tweenAlpha.duration = 0.5f;
        tweenAlpha.method = UITweener.Method.EaseInOut;
        tweenAlpha.PlayForward();

        cooltimeIcon.fillAmount = 0.0f;
        // Cleared before the enable check, so the button accepts clicks again once re-enabled, and
        // auto-use resumes then too.
        isCooltime = false;

        // If the controller was disabled while the cooldown ran, the button stays disabled even
        // though the cooldown is over.
        if (iamPVPHero == false)
        {
            if (GS.m.gameLayer.heroActiveSkillController.setEnableFlag)
            {
                btnIcon.isEnabled = true;
                StartCoroutine(SetButtonEnabled_Tint());
            }
        }
        else
        {
            if (GS.m.gameLayer.heroActiveSkillController_PVP.setEnableFlag)
            {
                btnIcon.isEnabled = true;
                StartCoroutine(SetButtonEnabled_Tint());
            }
        }
    }

    /// <summary>
    /// Shows the button effect animation while the icon colour moves from white to tintColor over
    /// 0.5 seconds, then hides the effect and snaps the icon back to white.
    /// </summary>
    IEnumerator SetButtonEnabled_Tint()
    {
        float currentTime = 0.0f;

        if (btnEffect != null)
        {
            btnEffect.gameObject.SetActive(true);
            btnEffect.Play(BTN_EFFECT_ANIMCLIP_HERO);
        }

        while (currentTime < 1)
        {
            // Dividing by 0.5 makes currentTime reach 1 after half a second.
            currentTime += Time.deltaTime / 0.5f;
            spriteIcon.color = Color.Lerp(Color.white, tintColor, currentTime);
            yield return null;
        }

        if (btnEffect != null)
            btnEffect.gameObject.SetActive(false);

        spriteIcon.color = Color.white;
    }

}





/// <summary>
/// Only buttons active in the hierarchy receive the forwarded calls, so buttons hidden by SetSkill
/// ignore them.
/// </summary>
public class HeroActiveSkillController : MonoBehaviour
{
    public HeroActiveSkillButton[] skillButtons;

    float startGap = 7.0f;
    float spawnGap = 7.0f;
    /// <summary>
    /// Read by each button when its cooldown ends, to decide whether it re-enables itself.
    /// </summary>
    public bool setEnableFlag = true;

    public void Initialize()
    {
        startGap = ZCV.m.xmlManager.GetPlayInfoParser().GetHeroActiveSkillStartGap();
        spawnGap = ZCV.m.xmlManager.GetPlayInfoParser().GetHeroActiveSkillSpawnGap();
    }

    public void StartGame()
    {
        // The buttons' activeInHierarchy depends on this object, so it is activated before the
        // loop checks them.
        if (gameObject.activeInHierarchy == false)
            gameObject.SetActive(true);

        for (int i = 0; i < skillButtons.Length; i++)
        {
            if (skillButtons[i].gameObject.activeInHierarchy)
                skillButtons[i].StartGame();
        }
    }

    public void AutoSkillUse(bool isActive)
    {
        for (int i = 0; i < skillButtons.Length; i++)
        {
            if (skillButtons[i].gameObject.activeInHierarchy)
                skillButtons[i].AutoActiveSkill(isActive);
        }
    }

    public void SkillCoolTime()
    {
        for (int i = 0; i < skillButtons.Length; i++)
        {
            if (skillButtons[i].gameObject.activeInHierarchy)
                skillButtons[i].SetCoolTime();
        }
    }

    public void SetEnable(bool enable)
    {
        for (int i = 0; i < skillButtons.Length; i++)
        {
            if (skillButtons[i].gameObject.activeInHierarchy)
                skillButtons[i].SetEnable(enable);
        }
        // Stored after the buttons are updated. It decides what happens to cooldowns that finish
        // later.
        setEnableFlag = enable;
    }

    /// <summary>
    /// Hides every button, then shows and binds one button per list entry in order. For example, 3
    /// skills and 4 buttons show buttons 0–2 and leave button 3 hidden.
    /// </summary>
    public void SetSkill(List<eHEROACTIVESKILL> skillList, SquadManager targetSquadManager, bool isPVPHero = false)
    {
        ZDebug.Assert(skillList.Count <= skillButtons.Length, null);

        for (int i = 0; i < skillButtons.Length; i++)
        {
            skillButtons[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < skillList.Count; i++)
        {
            skillButtons[i].gameObject.SetActive(true);

            skillButtons[i].SetSkill(skillList[i], targetSquadManager, isPVPHero);
            // Re-enabling clears any gray tint left by an earlier disable. setEnableFlag is left
            // unchanged.
            skillButtons[i].SetEnable(true);
        }
    }
}
