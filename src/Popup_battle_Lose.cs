/*
 * Shows the battle-loss popup. StartPopup first runs ResetPopup, which sets rebirth button
 * visibility, fills the labels with initial text and replays the scale tween. It then restores
 * normal time scale and writes the play time as MM:SS from the game layer's total seconds.
 */
using UnityEngine;

public class Popup_battle_Lose : MonoBehaviour
{
    //- public
    public UILabel goldLabel;
    public UILabel playTimeLabel;

    public TweenScale tweenScale;
    public GameObject btn_Rebirth;

    //----------------------------------------------------------------- private
    void ResetPopup()
    {
        // The rebirth button appears only on non-PVP stages of type stage; every other case hides
        // it.
        if(ZCV.m.stageType == eSTAGETYPE.stage && !ZCV.m.isPVPStage)
        {
            btn_Rebirth.gameObject.SetActive(true);
        }
        else
        {
            btn_Rebirth.gameObject.SetActive(false);
        }
        

        playTimeLabel.text = "00:00";

        goldLabel.text = "7";

        tweenScale.ResetToBeginning();
        tweenScale.PlayForward();

    }
    
    //--------------------------------------------------------------------- public
    public void StartPopup()
    {
        ResetPopup();

        Time.timeScale = 1.0f;
        
        int totalSec = GS.m.gameLayer.playTime.GetTotalSec();
        // Integer division and remainder split the seconds, so 125 seconds gives "02" and "05",
        // shown as 02:05.
        string StringMin = string.Format("{0:00}", totalSec / 60);
        string StringSec = string.Format("{0:00}", totalSec % 60);

        playTimeLabel.text = StringMin + ":" + StringSec;

        // Overwrites the text ResetPopup put in the gold label, leaving it empty.
        goldLabel.text = string.Empty;
    }
}
