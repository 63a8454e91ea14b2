/*
 * Runs a sequence of dialog lines, each with a character portrait. StartDialog loads a list of
 * entries from the script parser, shows the panel and plays a frame scale tween. When that tween
 * finishes, StartTextTween fills in the portrait and text for the current entry and advances
 * scriptIndex. Button clicks either complete the typewriter, move to the next entry through
 * ResetTween, or close through EndProcess, which hides the panel and calls onFinished. Initialize
 * must run before StartDialog, because it sets the parser, the click handlers and the blank
 * sprite. A read-progress number kept in PlayerPrefs decides whether stage dialogs can be skipped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class DialogManager : MonoBehaviour
{
    public delegate void DialogFinished();
    public UIButton btnSkip;
    public UIButton btnNext;
    public TweenScale frameTweenScale;
    public TypewriterEffect dialogEffect;
    public UILabel dialogText;
    public UI2DSprite sprite_Face_L;
    public UI2DSprite sprite_Face_R;
    public UI2DSprite frameSprite;
    public Sprite sprite_None;
#region private 변수
    ScriptParser scriptParser;
    List<ScriptInfo> scriptInfo;
    /// <summary>
    /// Index of the next entry StartTextTween will show. After entry n is shown it holds n+1, so
    /// OnButtonClick compares it with Count to tell whether entries remain.
    /// </summary>
    int scriptIndex = 0;

    /// <summary>
    /// Highest stage counted as read. It is only ever raised, through SetDialogReadNum.
    /// </summary>
    int dialogReadNum;

    Sprite charSprite;

    StringBuilder strPrefab = new StringBuilder();
    StringBuilder strScriptLine = new StringBuilder();

    /// <summary>
    /// Stage indices at or above this value bypass the read-progress rule in StartDialog and the
    /// passed-stage check in CheckNextStageDialog.
    /// </summary>
    readonly int TUTORIAL_DIALOG_INDEX = 999;
#endregion
    public DialogFinished onFinished;

#region 치환 기능
    /// <summary>
    /// One-shot substitution: when subIndex matches the entry being shown, strSubsText is formatted
    /// into that entry's text, then all three fields are cleared.
    /// </summary>
    public bool hasSubstitute;
    public int subIndex = -1;
    public string strSubsText;
#endregion

#region Life Cycle
	public void Initialize ()
    {
        if (!PlayerPrefs.HasKey("DIALOG_READ_NUM"))
        {
            SetDialogReadNum(ZCV.m.gameData.GetStage(eWORLD.NORMAL));
        }
        else
        {
            dialogReadNum = PlayerPrefs.GetInt("DIALOG_READ_NUM", ZCV.m.gameData.GetStage(eWORLD.NORMAL));
        }

        scriptParser = ZCV.m.xmlManager.GetScriptParser();
        UIEventListener.Get(btnSkip.gameObject).onClick = OnButtonClick;
        UIEventListener.Get(btnNext.gameObject).onClick = OnButtonClick;

        // strPrefab is reused as a path buffer, so its Length is cleared before each build.
        strPrefab.Length = 0;
        strPrefab.Append(ZCV.STR_BASE_LOCATION_DIALOG_SPRITE);
        strPrefab.Append("none");
		sprite_None = Resources.Load (strPrefab.ToString (), typeof(Sprite)) as Sprite;
	}
#endregion

#region Button Click
    /// <summary>
    /// Checks run in this order: skip closes at once; otherwise a running typewriter is completed
    /// rather than advanced, so the first click reveals the full line; then the next entry plays;
    /// after the last entry the dialog closes.
    /// </summary>
    void OnButtonClick(GameObject senderObject)
    {
        if (senderObject.name == "Button_skip")
        {
            EndProcess();
        }
        else if (dialogEffect.isActive)
        {
            dialogEffect.Finish();
        }
        else if(scriptIndex < scriptInfo.Count)
        {
            ResetTween();
        }
		else 
		{
			EndProcess();
		}
    }
#endregion

#region interface 함수
    //단계별 시작 부분에서 끝난 스테이지를 알려주어야 한다.
    public void SetDialogReadNum(int number)
    {
        // Only moves upward. For example, with 5 stored, a call with 3 changes nothing.
        if (dialogReadNum < number)
        {
            dialogReadNum = number;
            PlayerPrefs.SetInt("DIALOG_READ_NUM", dialogReadNum);
            PlayerPrefs.Save();
        }
    }

    //월드맵에서 나온 대화 내용을 확인하려면 스테이지를 1 더해주어야 한다.
    public bool CheckNextStageDialog(eWORLD world, int stageIndex)
    {
        bool ret = false;
       

        // An input of 4 checks stage 5's dialog. The method returns false when that stage is below
        // 999 and below GetStage(world).
        stageIndex++;
        if(stageIndex < TUTORIAL_DIALOG_INDEX && stageIndex < ZCV.m.gameData.GetStage(world))
        {
            return false;
        }

        scriptInfo = null;
        scriptInfo = scriptParser.GetStageScript(world, eSTAGETYPE.stage, stageIndex, ScriptParser.eSCRIPTLAYER.WORLDMAP);

        if (scriptInfo != null)
        {
            ret = true;
        }
        

        return ret;
    }

    //스크립트를 가져온다.
    public string GetScript(eWORLD world, eSTAGETYPE stageType, int stageIndex, ScriptParser.eSCRIPTLAYER layer)
    {
        scriptInfo = scriptParser.GetStageScript(world, stageType, stageIndex, layer);
        return scriptInfo[0].script;
    }

    public bool StartDialog(eWORLD world, eSTAGETYPE stageType, int stageIndex, 
                            ScriptParser.eSCRIPTLAYER layer, DialogFinished endProcess = null, bool skipAble = true)
    {
        Debug.Log("stageIndex : " + stageIndex + "ZCV.m.gameData.GetStage(world) : " + ZCV.m.gameData.GetStage(world));
        // For normal stages below 999, the caller's skipAble is overridden. For example, with
        // dialogReadNum 7, stage 7 is skippable and stage 8 is not.
        if (stageType == eSTAGETYPE.stage && stageIndex < TUTORIAL_DIALOG_INDEX)
        {
            if (stageIndex <= dialogReadNum)
            {
                skipAble = true;
            }
            else
            {
                skipAble = false;
            }
        }

        if (skipAble)
        {
            btnSkip.gameObject.SetActive(true);
        }
        else
        {
            btnSkip.gameObject.SetActive(false);
        }
        

        bool ret = false;
        btnNext.isEnabled = false;
        sprite_Face_L.sprite2D = sprite_None;
        sprite_Face_R.sprite2D = sprite_None;
        
        

        onFinished = endProcess;
        scriptInfo = null;
		scriptInfo = scriptParser.GetStageScript(world, stageType, stageIndex, layer);
        

        // When no script is found, the panel stays inactive, Next stays disabled and onFinished is
        // not called.
        if(scriptInfo != null)
        {
            this.gameObject.SetActive(true);
            scriptIndex = 0;
            
            ResetTween();
            btnNext.isEnabled = true;
            ret = true;
            ZCV.m.disableBackbutton = true;
        }

        return ret;
    }
#endregion
#region Tween 관련 함수
    void ResetTween()
    {
        // Text stays hidden at alpha 0, and the portrait waits, until the frame tween ends and
        // runs StartTextTween.
        frameTweenScale.AddOnFinished(StartTextTween);
        dialogText.alpha = 0;
        dialogEffect.Finish();
        frameTweenScale.ResetToBeginning();
        frameTweenScale.Play();
    }
    void StartTextTween()
    {
        if (scriptInfo != null && scriptIndex < scriptInfo.Count)
        {
            if(scriptInfo[scriptIndex].character == "none")
            {
                charSprite = sprite_None;
            }
            else
            {
                strPrefab.Length = 0;
                strPrefab.Append(ZCV.STR_BASE_LOCATION_DIALOG_SPRITE);
                strPrefab.Append(scriptInfo[scriptIndex].character);
                charSprite = Resources.Load(strPrefab.ToString(), typeof(Sprite)) as Sprite;
            }
            
            if(scriptInfo[scriptIndex].isLeft)
            {
                sprite_Face_L.sprite2D = charSprite;
                sprite_Face_R.sprite2D = sprite_None;
            }
            else
            {
                sprite_Face_L.sprite2D = sprite_None;
                sprite_Face_R.sprite2D = charSprite;
            }
            
            sprite_Face_L.MakePixelPerfect();
            sprite_Face_R.MakePixelPerfect();

            dialogEffect.onFinished.Clear();
            dialogEffect.ResetToBeginning();
            // The entry's script acts as a format string. For example, "{0} found" with
            // strSubsText "key" shows "key found".
            if (hasSubstitute && subIndex == scriptIndex)
            {
                StringBuilder strTmp = new StringBuilder();
                strTmp.Length = 0;
                strTmp.AppendFormat(scriptInfo[scriptIndex].script, strSubsText);
                dialogText.text = strTmp.ToString();
                hasSubstitute = false;
                subIndex = -1;
                strSubsText = null;
            }
            else
            {
                dialogText.text = scriptInfo[scriptIndex].script;
            }
						


			// Alpha returns to 1 only after a 0.2 second delay.
			StartCoroutine(TextTweenAlpha());


            // The index is advanced after display, so it points at the entry the next click will
            // show.
            scriptIndex++;
        }
    }
#endregion
#region 실제 훙행
    void EndProcess()
    {
        btnNext.isEnabled = false;
        this.gameObject.SetActive(false);
        ZCV.m.disableBackbutton = false;
        // onFinished runs only after the panel is hidden and the back button flag is cleared.
        if (onFinished != null)
        {
            onFinished();
        }
    }
#endregion

    IEnumerator TextTweenAlpha()
    {
        yield return new WaitForSeconds(0.2f);
        dialogText.alpha = 1;
    }
    

}
