/*
 * Shows three heroes for hire, a countdown to the next free refresh, and paid refresh and hire
 * buttons. The next refresh moment is kept as an absolute time in PlayerPrefs; CalcTimer turns it
 * into remaining seconds in calcTime, and RefreshTime counts that down each second, refreshing the
 * heroes and scheduling the next time at zero. Paid refreshes and hiring both spend through the
 * currency layer's BuyProcess after a yes/no popup, with refreshType and refreshPrice carrying the
 * choice from the click to the popup callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using SimpleJson;

public class HeroZoneLayer : ZLayer
{
    /// <summary>
    /// The order matches BUTTON_STR, and the first three entries also index lbl_price, so
    /// reordering shifts both.
    /// </summary>
    private enum eHEROZONE_BUTTON
    {
        RUBY,
        FAME,
        GOLD,
        BUY,
        LEFT,
        CENTER,
        RIGHT,
        MAX
    }

    /// <summary>
    /// Slot index passed to Popup_InfoSet for the three hero positions.
    /// </summary>
    public enum eHEROZONE_POSITION
    {
        LEFT,
        CENTER,
        RIGHT,
        MAX
    }

    public HerozoneController herozoneController;
    public UILabel lblRefrashTime;

    public GameObject refreshEffect;
    public Animator refreshEffect_Anim;

    readonly string[] BUTTON_STR = { "Button_Upgrade_00_RUBY", "Button_Upgrade_01_FAME", "Button_Upgrade_02_GOLD", "Button_Buy", 
                                       "Button_Position_00", "Button_Position_01", "Button_Position_02" };

    readonly string[] REFRESH_EFFECT_STR = { "Refresh_Hero", "Refresh_Hero_End" };

    /// <summary>
    /// Absolute time of the next free refresh as given by the time controller, or -1 when none is
    /// stored; RefreshTime does nothing while it stays -1.
    /// </summary>
    int refreshTime = -1;
    readonly string STR_REFRESH_TIME = "hero_refresh_time";

    public UILabel[] lbl_price;     // 0 : Ruby, 1 : fame , 2 : gold

    public int totalPrice;

    int price_ruby;
    int price_fame;
    int price_gold;

    /// <summary>
    /// Seconds left until the free refresh; RefreshTime decrements it once per second.
    /// </summary>
    int calcTime;

    int mm;
    int ss;

    int refreshPrice;

    /// <summary>
    /// MAX means no paid refresh is pending; it is reset after every popup close.
    /// </summary>
    eNET_GAMEDATA refreshType = eNET_GAMEDATA.MAX;

    public override void Initialize()
    {
        base.Initialize();

        MSing.m.herozoneLayer = this;
        _layerController.RemoveCoLayer(eLAYER.HUD);

        herozoneController.heroSkillInfo.gameObject.SetActive(false);

        herozoneController.heroHireFinished.gameObject.SetActive(false);

        refreshEffect.SetActive(false);

        refreshTime = PlayerPrefs.GetInt(STR_REFRESH_TIME, -1);
        
        // When the stored time has already passed, the heroes refresh with true as the second
        // argument, otherwise with false.
        if (CalcTimer())
        {
            herozoneController.RefreshHero(false, true);
        }
        else
        {
            herozoneController.RefreshHero(false, false);
        }

        price_ruby = ZCV.m.xmlManager.GetPlayInfoParser().GetHerozoneRefresh_Ruby();
        price_fame = ZCV.m.xmlManager.GetPlayInfoParser().GetHerozoneRefresh_Fame();
        price_gold = ZCV.m.xmlManager.GetPlayInfoParser().GetHerozoneRefresh_Gold();

        // Labels show ZUtil.GetValue of each price, while the raw values are kept and converted
        // again when spent.
        lbl_price[(int)eHEROZONE_BUTTON.RUBY].text = ZUtil.GetValue(price_ruby).ToString();
        lbl_price[(int)eHEROZONE_BUTTON.FAME].text = ZUtil.GetValue(price_fame).ToString();
        lbl_price[(int)eHEROZONE_BUTTON.GOLD].text = ZUtil.GetValue(price_gold).ToString();

        RefreshTime();

        // Called once right away, so the label doesn't stay empty for the first second.
        InvokeRepeating("RefreshTime", 1f, 1f);
    }

    /// <summary>
    /// Sets calcTime to the seconds until the next refresh and returns true if the stored time has
    /// already passed. With a 30-minute period (1800 s), a time 500 s ahead gives 500 and false. A
    /// time 2000 s in the past gives 2000 % 1800 = 200, so 1800 - 200 = 1600 s remain, that new
    /// time is saved, and true is returned; a stored -1 also counts as passed.
    /// </summary>
    bool CalcTimer()
    {
        bool returnBool = false;
        int currentTime = ZCV.m.timeController.GetStandardTime_EX() + 1;

        calcTime = refreshTime - currentTime;

        int refreshOver = ZCV.m.xmlManager.GetPlayInfoParser().GetHerozoneRefresh_Min() * 60;
        int refreshRemain = calcTime % refreshOver;

        if (calcTime < 0)
        {
            Debug.LogError("REFRESH NEW HERO");

            returnBool = true;
            calcTime = Mathf.Abs(calcTime);

            refreshRemain = refreshOver - (calcTime % refreshOver);
            refreshTime = ZCV.m.timeController.GetAddTimeValue(refreshRemain);
            PlayerPrefs.SetInt(STR_REFRESH_TIME, refreshTime);
            PlayerPrefs.Save();
        }

        calcTime = refreshRemain;
        return returnBool;
    }

    void RefreshTime()
    {
        if (refreshTime != -1)
        {
            // Shows the remaining time, then decrements it. At zero the heroes refresh, a full
            // period is scheduled and saved only when the new time is not 0, and the label shows
            // 00:00 for that tick.
            int remainTime = calcTime;
            if (remainTime > 0)
            {
                mm = remainTime / 60;
                ss = remainTime % 60;

                calcTime--;
            }
            else
            {
                herozoneController.RefreshHero(false, true);

                refreshTime = ZCV.m.timeController.GetAddTimeValue_Minute(ZCV.m.xmlManager.GetPlayInfoParser().GetHerozoneRefresh_Min());

                CalcTimer();

                if (refreshTime != 0)
                {
                    PlayerPrefs.SetInt(STR_REFRESH_TIME, refreshTime);
                    PlayerPrefs.Save();
                }
                mm = 0;
                ss = 0;
            }

            lblRefrashTime.text = string.Format(Localization.Get("HERO_REFRESH_TIME"), mm, ss);
        }
    }

    /// <summary>
    /// Any positive closeData counts as yes. A successful spend restarts the free timer for a full
    /// period, adds an achievement for a ruby refresh, and runs the effect coroutine that refreshes
    /// the heroes. A failed spend changes nothing here.
    /// </summary>
    void PopupCloseDelegate_Refresh(GameObject go, int closeData)
    {
        Debug.Log(go.name + " PopupCloseDelegate_Refresh: " + closeData);

        if (closeData > 0)
        {            
            if (MSing.m.layerController.goldRubyRunLayer.BuyProcess(refreshType, ZUtil.GetValue(refreshPrice)))
            {
                UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.RANKUP_HERORENEW);

                refreshTime = ZCV.m.timeController.GetAddTimeValue_Minute(ZCV.m.xmlManager.GetPlayInfoParser().GetHerozoneRefresh_Min());
                PlayerPrefs.SetInt(STR_REFRESH_TIME, refreshTime);
                PlayerPrefs.Save();

                CalcTimer();

                if (refreshType == eNET_GAMEDATA.RUBY)
                {
                    ZCV.m.questManager.AddAchieve(eQUEST.HERO_HIRE_3_STAR, 1, 0, 0);
                    ZCV.m.questManager.SaveData();
                }

                StartCoroutine(RefreshEffectEnd(refreshType));
            }
        }

        refreshType = eNET_GAMEDATA.MAX;
    }

    /// <summary>
    /// Plays the start animation, refreshes the heroes after 0.3 s with a first argument of true
    /// for any type but gold, waits for isReady, then plays the end animation and hides the effect,
    /// so it takes at least 0.8 s.
    /// </summary>
    IEnumerator RefreshEffectEnd(eNET_GAMEDATA refreshType)
    {
        refreshEffect.SetActive(true);
        refreshEffect_Anim.Play(REFRESH_EFFECT_STR[0]);
        yield return new WaitForSeconds(0.3f);
        
        herozoneController.RefreshHero(!(refreshType == eNET_GAMEDATA.GOLD), true);

        while (herozoneController.isReady == false)
        {
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForSeconds(0.2f);

        refreshEffect_Anim.Play(REFRESH_EFFECT_STR[1]);
        yield return new WaitForSeconds(0.3f);

        if (refreshEffect.activeInHierarchy)
        {
            refreshEffect.SetActive(false);
        }
    }

    /// <summary>
    /// Override 버튼 대리자 OnButtonClick
    /// </summary>
    public override void OnButtonClick(GameObject senderObject)
    {
        // The base handler runs before the name matching below.
        UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BUTTON_CLICK);
        base.OnButtonClick(senderObject);

        if (senderObject.name == BUTTON_STR[(int)eHEROZONE_BUTTON.RUBY])
        {
            refreshType = eNET_GAMEDATA.RUBY;
            refreshPrice = price_ruby;

            StringBuilder strTemp = new StringBuilder();
            strTemp.Length = 0;
            strTemp.AppendFormat(Localization.Get("HEROZONE_REFRESH"),
                                                    ZUtil.GetValue(refreshPrice),
                                                    Localization.Get(refreshType.ToString()));

            MSing.m.popupManager.AddPopupButton(PopupManager.BUTTON.NO_YES, strTemp.ToString(), PopupCloseDelegate_Refresh);
        }
        else if (senderObject.name == BUTTON_STR[(int)eHEROZONE_BUTTON.FAME])
        {
            refreshType = eNET_GAMEDATA.VALOR;
            refreshPrice = price_fame;

            StringBuilder strTemp = new StringBuilder();
            strTemp.Length = 0;
            strTemp.AppendFormat(Localization.Get("HEROZONE_REFRESH"),
                                                    ZUtil.GetValue(refreshPrice),
                                                    Localization.Get(refreshType.ToString()));

            MSing.m.popupManager.AddPopupButton(PopupManager.BUTTON.NO_YES, strTemp.ToString(), PopupCloseDelegate_Refresh);
        }
        else if (senderObject.name == BUTTON_STR[(int)eHEROZONE_BUTTON.GOLD])
        {
            refreshType = eNET_GAMEDATA.GOLD;
            refreshPrice = price_gold;

            StringBuilder strTemp = new StringBuilder();
            strTemp.Length = 0;
            strTemp.AppendFormat(Localization.Get("HEROZONE_REFRESH"),
                                                    ZUtil.GetValue(refreshPrice),
                                                    Localization.Get(refreshType.ToString()));

            MSing.m.popupManager.AddPopupButton(PopupManager.BUTTON.NO_YES, strTemp.ToString(), PopupCloseDelegate_Refresh);
        }
        else if (senderObject.name == BUTTON_STR[(int)eHEROZONE_BUTTON.LEFT])
        {
            herozoneController.Popup_InfoSet(eHEROZONE_POSITION.LEFT);
        }
        else if (senderObject.name == BUTTON_STR[(int)eHEROZONE_BUTTON.CENTER])
        {
            herozoneController.Popup_InfoSet(eHEROZONE_POSITION.CENTER);
        }
        else if (senderObject.name == BUTTON_STR[(int)eHEROZONE_BUTTON.RIGHT])
        {
            herozoneController.Popup_InfoSet(eHEROZONE_POSITION.RIGHT);
        }
        else if (senderObject.name == BUTTON_STR[(int)eHEROZONE_BUTTON.BUY])
        {
            // Hiring is offered only while the hero count is below the configured maximum;
            // otherwise a toast is shown.
            if (ZCV.m.heroData.Count < ZCV.m.xmlManager.GetPlayInfoParser().GetMaxHeroCount())
            {
                string str = string.Format(Localization.Get("HERO_HIRE"), ZUtil.GetValue(totalPrice), Localization.Get(eNET_GAMEDATA.GOLD.ToString()));

                MSing.m.popupManager.AddPopupButton(PopupManager.BUTTON.NO_YES, str, BuyProcess);
            }
            else
            {
                MSing.m.popup_Toast.SetToast(Localization.Get("HERO_MAX_COUNT"));
            }
        }
    }

    /// <summary>
    /// Goes on only when close exceeds ZCV.MAIN_INDEX. Because &amp;&amp; short-circuits, gold is
    /// spent only if IsHireable returns true, so an unhireable state spends nothing.
    /// </summary>
    void BuyProcess(GameObject go, int close)
    {
        if (close > ZCV.MAIN_INDEX)
        {
            if (herozoneController.IsHireable() && MSing.m.layerController.goldRubyRunLayer.BuyProcess(eNET_GAMEDATA.GOLD, ZUtil.GetValue(totalPrice)))
            {
                herozoneController.BuyFinished();
            }
        }
    }
}
