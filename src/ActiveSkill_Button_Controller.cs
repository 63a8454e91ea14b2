/*
 * Drives one squad's active-skill button. Initialize binds a squad and reads its skill icon, class
 * icon and cooldown. StartGame runs the opening cooldown and a once-per-second death check. A tap
 * or the auto-skill loop then fires the skill through the squad. Two cooldowns can overlap: the
 * button's own, and a global one requested from GS.m.gameLayer.activeSkillManager. Each runs in
 * its own coroutine with its own flag, and whichever finishes second re-enables the button and
 * plays the ready flash; when the squad dies, RefreshSkill stops both and greys the button.
 */
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

public class ActiveSkill_Button_Controller : MonoBehaviour
{
    public int buttonIndex;

    public Squad squadUnit;

    public ParticleSystem bubbleParticle;

    public UISprite spriteClass;
    public UISprite spriteCooltime;    //개별쿨타임 sprite
    public UISprite spriteGlobalCooltime; //전체 쿨타임 sprite

    public UILabel lbl_CoolTime;

    public UIButton uiButton;
    private UISprite buttonSprite;

    public Animator btnEffect;
    private readonly string BTN_EFFECT_ANIMCLIP = "SkillCool_Squad";

    /// <summary>
    /// Indexed by squadInfo.squadType cast to int in Initialize.
    /// </summary>
    public static string[] STR_CLASSICON = {"ClassIcon_Warrior", "ClassIcon_Guard", "ClassIcon_Rogue",
                                           "ClassIcon_Hunter", "ClassIcon_Mage", "ClassIcon_Cleric"};
    /// <summary>
    /// Indexed directly by the eACTIVESKILL value cast to int; thirty entries, five per class, with
    /// the classes in the same order as STR_CLASSICON.
    /// </summary>
    public static string[] STR_ACTIVE_ICON = {"ActiveSkill_Warrior_01", "ActiveSkill_Warrior_02", "ActiveSkill_Warrior_03","ActiveSkill_Warrior_04","ActiveSkill_Warrior_05",
                                             "ActiveSkill_Guard_01", "ActiveSkill_Guard_02", "ActiveSkill_Guard_03","ActiveSkill_Guard_04","ActiveSkill_Guard_05",
                                             "ActiveSkill_Rogue_01", "ActiveSkill_Rogue_02", "ActiveSkill_Rogue_03","ActiveSkill_Rogue_04","ActiveSkill_Rogue_05",
                                             "ActiveSkill_Hunter_01", "ActiveSkill_Hunter_02", "ActiveSkill_Hunter_03","ActiveSkill_Hunter_04","ActiveSkill_Hunter_05",
                                             "ActiveSkill_Mage_01", "ActiveSkill_Mage_02", "ActiveSkill_Mage_03","ActiveSkill_Mage_04","ActiveSkill_Mage_05",
                                             "ActiveSkill_Cleric_01", "ActiveSkill_Cleric_02", "ActiveSkill_Cleric_03","ActiveSkill_Cleric_04","ActiveSkill_Cleric_05"};
    
    /// <summary>
    /// Colour the button sprite lerps toward from white during the half-second ready flash in
    /// SetButtonEnabled_Tint.
    /// </summary>
    private Color tintColor = new Color((float)167/(float)255, (float)255/(float)255, (float)0/(float)255);
                                                
    private Transform thisTransform;

    private bool isPress;
    private float skillCoolTime;

    private eACTIVESKILL myActiveSkill;

    /// <summary>
    /// Raised while the button's own cooldown coroutine runs; together with isGlobalCooltiming it
    /// decides which finishing coroutine re-enables the button.
    /// </summary>
    private bool isCooltiming;
    private bool isGlobalCooltiming;

    /// <summary>
    /// True for buttons bound to the PVP opponent's squads; it is passed to the squad's ActiveSkill
    /// and to the global cooldown request, and it suppresses the camera zoom, skill message and
    /// glow on a successful cast.
    /// </summary>
    public bool iamPVPEnemy;

    /// <summary>
    /// Guards ShakeEffect so a new shake cannot start until the previous 0.5 second wait has ended.
    /// </summary>
    private bool shakeEffectFlag;

    public static string[] STR_PASSIVE_ICON = {"Passive_Warrior", "Passive_Guard", "Passive_Rogue",
                                                "Passive_Hunter", "Passive_Mage", "Passive_Cleric",
                                                    //영웅 버전(v2) 통합본 리소스
                                                    "Passive_Warrior_Hero", "Passive_Guard_Hero", "Passive_Rogue_Hero",
                                                "Passive_Hunter_Hero", "Passive_Mage_Hero", "Passive_Cleric_Hero"};


    /// <summary>
    /// 액티브 버튼 초기화
    /// </summary>
    /// <param name="Unit"></param>
    public void Initialize(Squad Unit, bool isPVPEnemy = false)
    {
        // Cleared first so a repeated Initialize without the PVP argument does not keep the flag
        // from an earlier call.
        iamPVPEnemy = false;

        if (btnEffect != null)
        {
            btnEffect.gameObject.SetActive(false);
        }

        if (isPVPEnemy)
        {
            iamPVPEnemy = true;
        }

        squadUnit = Unit;
        skillCoolTime = 0.0f;

        // Without a class sprite or a squad nothing is read, skillCoolTime stays 0 and the assert
        // below fires.
        if (spriteClass != null && squadUnit != null)
        {
            //액티브 인덱스로 변환시키기
            myActiveSkill = (eACTIVESKILL)(squadUnit.mySquadInfo.activeSkillDataList[ZCV.MAIN_INDEX].skillIndex);
            // The skill data entry at ZCV.MAIN_INDEX supplies both this icon and the cooldown read
            // below.
            uiButton.normalSprite = STR_ACTIVE_ICON[(int)myActiveSkill];
            
            //열심히 초기화
            lbl_CoolTime.text = string.Empty;

            // For a living squad this only sets uiButton.isEnabled; the sprite colour is left as
            // it was.
            SetButtonEnabled(true);

            //클래스 마크도 바꿔준다.
            spriteClass.spriteName = STR_CLASSICON[(int)squadUnit.squadInfo.squadType];

            skillCoolTime = squadUnit.mySquadInfo.activeSkillDataList[ZCV.MAIN_INDEX].cooltime;
        }

        ZDebug.Assert(skillCoolTime != 0.0f, "SKILL COOLTIME ERROR");
    }

    private void Start()
    {

        // thisTransform is used by the shake, and buttonSprite is read by SetButtonEnabled and the
        // tint coroutine, so any call that greys or tints the sprite needs Start to have run.
        thisTransform = transform;

        buttonSprite = GetComponent<UISprite>();
    }

    /// <summary>
    /// True while either the own or the global cooldown runs; false only when both flags are clear.
    /// </summary>
    public bool IsCooltime()
    {
        bool retValue = true;

        if (isCooltiming == false && isGlobalCooltiming == false)
        {
            retValue = false;
        }

        return retValue;
    }
            
    /// <summary>
    /// 게임 스타트
    /// </summary>
    public void StartGame()
    {
        //시작처리.
        SetCoolTime(skillCoolTime);

        //방어??
        InvokeRepeating("RefreshSkill", 0.0f, 1.0f);
    }

    /// <summary>
    /// 쿨타임 동작.
    /// </summary>
    /// <param name="time"></param>
    private void SetCoolTime(float time) {
        // Started by name so RefreshSkill can stop it with StopCoroutine("StartCooltime"); the
        // coroutine's first frame, which disables the button, runs before the flag is raised.
        StartCoroutine("StartCooltime", time);

        isCooltiming = true;
    }
    
    /// <summary>
    /// 쿨 돈다 쿨돈다 쿠러쿠러쿨돈다
    /// </summary>
    /// <param name="timeToMove"></param>
    /// <returns></returns>
    private IEnumerator StartCooltime(float timeToMove) {
        // Progress from 0 to 1; each frame adds deltaTime divided by the total, so the loop lasts
        // about timeToMove seconds.
        float time = 0.0f;
        SetButtonEnabled(false);

        while(time < 1.0f) {
            time += Time.deltaTime / (timeToMove) ;

            // Shows remaining whole seconds plus one: with timeToMove 10 and progress 0.25, 10 -
            // 2.5 = 7.5 truncates to 7 and the label shows 8; just before the end it shows 1.
            lbl_CoolTime.text = ((int)(timeToMove - (time * timeToMove)) + 1).ToString();
            spriteCooltime.fillAmount = 1.0f - time;

            yield return null;
        }

        // After a game over or the squad's death, the button stays disabled and isCooltiming stays
        // true.
        if (GS.m.isGameOver == false && squadUnit.IsAlive() == true)
        {
            spriteGlobalCooltime.fillAmount = 0.0f;

            // If the global cooldown is still running, StartGlobalCooltime re-enables the button
            // when it ends instead.
            if (isGlobalCooltiming == false)
            {
                SetButtonEnabled(true);
                StartCoroutine(SetButtonEnabled_Tint());
            }

            isCooltiming = false;
        }
        lbl_CoolTime.text = string.Empty;
    }

    public void SetGlobalCoolTime(float time)
    {
        // A dead squad gets no global cooldown, and its flag is not raised.
        if (squadUnit.IsAlive() == true)
        {
            // Started by name so RefreshSkill can stop it with
            // StopCoroutine("StartGlobalCooltime").
            StartCoroutine("StartGlobalCooltime", time);

           isGlobalCooltiming = true;
        }
    }

    private IEnumerator StartGlobalCooltime(float timeToMove)
    {
        float time = 0.0f;
        SetButtonEnabled(false);
        
        while(time < 1.0f) {
            time += Time.deltaTime / (timeToMove);

            spriteGlobalCooltime.fillAmount = 1.0f - time;
            yield return null;
        }

        if (squadUnit.IsAlive() == true)
        {

            spriteGlobalCooltime.fillAmount = 0.0f;

            // If the button's own cooldown is still running, StartCooltime re-enables the button
            // when it finishes.
            if (isCooltiming == false)
            {
                SetButtonEnabled(true);
                StartCoroutine(SetButtonEnabled_Tint());
            }

            isGlobalCooltiming = false;

        }
        lbl_CoolTime.text = string.Empty;
    }

    /// <summary>
    /// Called every second through InvokeRepeating from StartGame, and from
    /// ActiveSkill_Gotcha.RefreshSkillStatus. It does nothing while the squad lives. On death it
    /// stops both cooldown coroutines and the repeat, clears flags, fills and label, and greys the
    /// button.
    /// </summary>
    public void RefreshSkill()
    {
        if (squadUnit.IsAlive() == false)
        {
            StopCoroutine("StartGlobalCooltime");
            StopCoroutine("StartCooltime");

            CancelInvoke("RefreshSkill");

            spriteGlobalCooltime.fillAmount = 0.0f;
            isGlobalCooltiming = false;

            spriteCooltime.fillAmount = 0.0f;
            isCooltiming = false;

            lbl_CoolTime.text = string.Empty;

            SetButtonEnabled(false);
        }
    }

    /// <summary>
    /// A dead squad always ends disabled and grey, whatever isEnabled says. A living one is greyed
    /// only when disabled, and enabling leaves the grey for SetButtonEnabled_Tint to clear.
    /// </summary>
    private void SetButtonEnabled(bool isEnabled)
    {
        if (squadUnit.IsAlive() == true)
        {
            uiButton.isEnabled = isEnabled;

            if (isEnabled == false)
            {
                buttonSprite.color = Color.grey;
            }
        }
        else
        {
            uiButton.isEnabled = false;
            buttonSprite.color = Color.grey;
        }
    }

    /// <summary>
    /// Ready flash: shows and plays the effect clip, lerps the sprite from white toward tintColor
    /// over 0.5 seconds, then hides the effect and sets the sprite back to white.
    /// </summary>
    private IEnumerator SetButtonEnabled_Tint()
    {
        float time = 0.0f;

        if (btnEffect != null)
        {
            btnEffect.gameObject.SetActive(true);
            btnEffect.Play(BTN_EFFECT_ANIMCLIP);
        }

        while (time < 1.0f)
        {
            // Dividing by 0.5 makes progress reach 1 after half a second.
            time += Time.deltaTime / 0.5f;

            buttonSprite.color = Color.Lerp(Color.white, tintColor, time);

            yield return null;
        }

        if (btnEffect != null)
        {
            btnEffect.gameObject.SetActive(false);
        }

        buttonSprite.color = Color.white;

    }

    #region Auto Skill
    /// <summary>
    /// The loop is started by name so that passing false can stop it with StopCoroutine.
    /// </summary>
    public void AutoActiveSkill(bool isActive)
    {
        if (isActive == true)
        {
            StartCoroutine("StartAutoSkill");
        }
        else
        {
            StopCoroutine("StartAutoSkill");
        }
    }

    /// <summary>
    /// Waits 0.5 seconds, then once a second tries the skill while the button is enabled, with the
    /// same sound and cooldowns as OnClick; it ends by itself once the game is over.
    /// </summary>
    private IEnumerator StartAutoSkill()
    {

        yield return new WaitForSeconds(0.5f);

        while (true)
        {
            if (GS.m.isGameOver == true)
            {
                yield break;
            }

            // The button is disabled during either cooldown and after death, so this check alone
            // gates the automatic cast.
            if (uiButton.isEnabled == true)
            {
                if (ClickedButton() == true)
                {
                    GS.m.soundManager.PlayEffectByType(SOUNDTYPE.UI_SKILL_CLICK);

                    SetCoolTime(skillCoolTime);
                    GS.m.gameLayer.activeSkillManager.SetGlobalCoolTime(iamPVPEnemy);
                }
            }

            yield return new WaitForSeconds(1.0f);
        }

    }
    #endregion

    /// <summary>
    /// The bubble particle plays on every tap. A failed cast plays the plain click sound, shows the
    /// no-target message and shakes the button without starting any cooldown.
    /// </summary>
    public void OnClick()
    {
        bubbleParticle.gameObject.layer = LayerMask.NameToLayer("ParticleAnim");
        bubbleParticle.Play();

        if (ClickedButton() == true)
        {
            GS.m.soundManager.PlayEffectByType(SOUNDTYPE.UI_SKILL_CLICK);

            SetCoolTime(skillCoolTime);
            // iamPVPEnemy is passed so the global cooldown is requested for this button's side.
            GS.m.gameLayer.activeSkillManager.SetGlobalCoolTime(iamPVPEnemy);
        }
        else
        {
            GS.m.soundManager.PlayEffectByType(SOUNDTYPE.BUTTON_CLICK);
            GS.m.gameLayer.activeSkillMessage.StartNoTarget();

            ShakeEffect();
        }
    }

    private void ShakeEffect()
    {
        if(shakeEffectFlag == false)
        {
            shakeEffectFlag = true;
            // StartShakeEffect clears the flag after 0.5 seconds, so taps in between do not stack
            // shakes.
            StartCoroutine(StartShakeEffect(0.5f));
        }
    }

    private IEnumerator StartShakeEffect(float time)
    {
        // The shake target is 60 units right of the current local position, applied to the
        // transform cached in Start.
        Vector3 shakePosition = new Vector3(thisTransform.localPosition.x + 60, thisTransform.localPosition.y, thisTransform.localPosition.z);
        HOTween.Shake(thisTransform, 1, "localPosition", shakePosition, 0.10f , 0.12f);
        
        yield return new WaitForSeconds(time);

        shakeEffectFlag = false;
    }


    #region 스케일 효과
    /// <summary>
    /// 스케일 조절 함수 시킬꺼
    /// </summary>
    /// <param name="isPressed"></param>
    private void OnPress(bool isPressed)
    {
        // On press the squad takes pressedColor and its progress bar gets ScaleClassIcon_Once with
        // 0.2; on release the colour is reset and the call uses 1.
        if (squadUnit != null)
        {
            if (isPressed == true)
            {
                squadUnit.SetColor(pressedColor);
                squadUnit.GetProgressBar().ScaleClassIcon_Once(0.2f, 3f, false);
                
            }
            else
            {
                squadUnit.ResetColor();
                squadUnit.GetProgressBar().ScaleClassIcon_Once(1f, 3f, true);


            }
        }
    }
    private Color pressedColor = new Color((float)0/(float)255, (float)244/(float)255, (float)255/(float)255);

    #endregion

    /// <summary>
    /// Returns whether squadUnit.ActiveSkill accepted the cast, and a null squad counts as a
    /// failure. Only casts on the player's side also trigger the camera zoom, the skill message and
    /// the glow at the leader's position.
    /// </summary>
    private bool ClickedButton()
    {
        bool retValue = false;

        //액티브 스킬 사용 가능한가.
        if (squadUnit != null && squadUnit.ActiveSkill(iamPVPEnemy) == true)
        {
            retValue = true;

            if(iamPVPEnemy == false)
            {
                GS.m.gameManager.ActiveSkill_CameraZoom();
                GS.m.gameLayer.activeSkillMessage.StartActiveSKill(myActiveSkill);

                //Fx 효과 스폰
                GS.m.gameLayer.activeSkillGlow.Spawn(squadUnit.GetLeaderPosition(), eSPAWNTYPE.DEFAULT);
            }
        }

        return retValue;
    }
}
