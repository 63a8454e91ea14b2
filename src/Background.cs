/*
 * Builds a stage's battlefield. It loads the background and top corner sprites for the stage type,
 * chapter and selected world, then instantiates each obstacle prefab listed for the stage under
 * this transform. Next it turns off the obstacles' walkable colliders and rescans the A* graph.
 * SetStage and SetStageFinal drive that sequence, then show the unit arrangement area with a
 * blinking lamp that StartGame hides again. Start must run first, because obstacle creation passes
 * the transform it caches; smaller helpers blink tutorial lamps and fade the skill effect
 * backdrop.
 */
using UnityEngine;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using System.Collections;
using System.Text;

public class Background : MonoBehaviour
{
    #region Static 문자열
    /// <summary>
    /// Entries are indexed by eOBSTACLE value, and {0:00} takes the two-digit chapter: chapter 1
    /// with index 3 gives "01_obstacle_rock".
    /// </summary>
    public static string[] STR_OBSTACLE = { "{0:00}_obstacle_lake", "{0:00}_obstacle_lakebig", "{0:00}_obstacle_lakebig_bridge",
                                            "{0:00}_obstacle_rock", "{0:00}_obstacle_bombtrap", "{0:00}_obstacle_bombtrap_tree",
                                            "{0:00}_obstacle_spike", "{0:00}_obstacle_bush", "{0:00}_obstacle_sandpit",
                                            "{0:00}_obstacle_LushGrass", "{0:00}_obstacle_Teleport"};

    public static string STR_BG_FORMAT = "bg/background_{0:00}";
    /// <summary>
    /// {1:0} receives the world enum name as a string, and a format spec on a string is ignored:
    /// chapter 3 in the NORMAL world gives "bg/background_03_NORMAL".
    /// </summary>
    public static string STR_STAGE_BG_FORMAT = "bg/background_{0:00}_{1:0}";
    public static string STR_TOP_L_FORMAT = "bg/bg_top_l_{0:00}_{1:0}";
    public static string STR_TOP_R_FORMAT = "bg/bg_top_r_{0:00}_{1:0}";


    /// <summary>
    /// The entry is chosen by the eBG_PIRATE value cast to int, and {0:00} takes the random index.
    /// </summary>
    public static string[] STR_BG_FORMAT_PIRATE = { "bg_pirate/bg_pirate_{0:00}", "bg_pirate/bg_bandit_{0:00}" };
    public static string[] STR_TOP_L_FORMAT_PIRATE = { "bg_pirate/bg_pirate_top_l_{0:00}", "bg_pirate/bg_bandit_top_l_{0:00}" };
    public static string[] STR_TOP_R_FORMAT_PIRATE = { "bg_pirate/bg_pirate_top_r_{0:00}", "bg_pirate/bg_bandit_top_r_{0:00}" };



    #endregion


    private Transform thisTransform;
    
    /// <summary>
    /// Obstacle components created by ParseObstacle; SetColor and SetEnableWalkableCollider act on
    /// each of them.
    /// </summary>
    private List<Obstacle> obstacles = new List<Obstacle>();

    public SpriteRenderer spriteBG;
    public SpriteRenderer spriteTop_L;
    public SpriteRenderer spriteTop_R;
    public GameObject unitArrange;
    public SpriteRenderer unitArrange_Lamp;
    public SpriteRenderer skillFxBG;

    public GameObject[] tutorialLamp;

    private eBACKGROUND myBG;

    private eSTAGETYPE myStageType;


    /// <summary>
    /// Per-chapter choice of pirate or bandit art for pirate stages; it is indexed by chapter, so
    /// only chapters 0 to 9 are covered.
    /// </summary>
    private static eBG_PIRATE[] BG_PIRATE = {eBG_PIRATE.PIRATE, eBG_PIRATE.PIRATE, eBG_PIRATE.BANDIT, eBG_PIRATE.BANDIT, eBG_PIRATE.PIRATE
                                            , eBG_PIRATE.PIRATE, eBG_PIRATE.BANDIT, eBG_PIRATE.PIRATE, eBG_PIRATE.BANDIT, eBG_PIRATE.BANDIT};






    #region Public메소드


    /*********************** static메소드 모음 ***********************/

    /// <summary>
    /// 장애물 타입 반환하기.
    /// </summary>
    /// <param name="strValue"></param>
    /// <returns></returns>
    public static eOBSTACLE GetObstacleEnum(string strValue)
    {
        // Drops the first two characters of the input: "03_obstacle_lakebig" becomes
        // "_obstacle_lakebig".
        string compareVlaue = strValue.Substring(2);

        for (int i = STR_OBSTACLE.Length - 1; i >= 0; i--)
        {
            // Drops the six-character "{0:00}" placeholder, leaving a name such as
            // "_obstacle_lakebig"; the Contains match is case-sensitive.
            string value = STR_OBSTACLE[i].Substring(6);

            // Contains, scanned from the end: "lakebig" contains "lake", so longer names placed
            // after their shorter prefixes are tried first. Keep that order when adding names.
            if (compareVlaue.Contains(value) == true)
            {
                return (eOBSTACLE)i;
            }
        }

        // No entry matched, so the caller receives eOBSTACLE.MAX.
        ZDebug.Assert(false, "Check Data");

        return eOBSTACLE.MAX;
    }

    

    /// <summary>
    /// 해당 챕터의 배경 1장 반환
    /// </summary>
    /// <param name="stageType"></param>
    /// <param name="chapter"></param>
    /// <param name="randIndex"></param>
    /// <returns></returns>
    public static Sprite GetResourceBG(eSTAGETYPE stageType, int chapter, int randIndex = 0, eWORLD worldType = eWORLD.NORMAL)
    {
        Sprite spriteSource = null;

        // Pirate stages pick their art through BG_PIRATE and use randIndex, and tower stages
        // always load chapter 9. Every other type uses the chapter and the world name. A missing
        // resource yields null.
        switch (stageType)
        {
            case eSTAGETYPE.pirate:
                eBG_PIRATE bgType = BG_PIRATE[chapter];
                spriteSource = Resources.Load(string.Format(STR_BG_FORMAT_PIRATE[(int)bgType], randIndex), typeof(Sprite)) as Sprite;
                break;

            case eSTAGETYPE.tower:
                chapter = 9;
                spriteSource = Resources.Load(string.Format(STR_STAGE_BG_FORMAT, chapter, worldType.ToString()), typeof(Sprite)) as Sprite;
                break;

            default:
                spriteSource = Resources.Load(string.Format(STR_STAGE_BG_FORMAT, chapter, worldType.ToString()), typeof(Sprite)) as Sprite;
                break;
        }
        
        return spriteSource;
    }

    /// <summary>
    /// 해당 챕터의 좌상단 배경 1장 반환  
    /// </summary>
    /// <param name="stageType"></param>
    /// <param name="chapter"></param>
    /// <param name="randIndex"></param>
    /// <returns></returns>
    public Sprite GetResourceBGTop_L(eSTAGETYPE stageType, int chapter, int randIndex = 0, eWORLD worldType = eWORLD.NORMAL)
    {
        Sprite spriteSource = null;
        
        // Same selection as GetResourceBG, using the top-left formats.
        switch (stageType)
        {
            case eSTAGETYPE.pirate:
                eBG_PIRATE bgType = BG_PIRATE[chapter];
                spriteSource = Resources.Load(string.Format(STR_TOP_L_FORMAT_PIRATE[(int)bgType], randIndex), typeof(Sprite)) as Sprite;
                break;

            case eSTAGETYPE.tower:
                chapter = 9;
                spriteSource = Resources.Load(string.Format(STR_TOP_L_FORMAT, chapter, worldType.ToString()), typeof(Sprite)) as Sprite;
                break;

            default:
                spriteSource = Resources.Load(string.Format(STR_TOP_L_FORMAT, chapter, worldType.ToString()), typeof(Sprite)) as Sprite;
                break;
        }

        return spriteSource;
    }

    /// <summary>
    /// 해당 챕터의 우상단 배경 1장 반환
    /// </summary>
    /// <param name="stageType"></param>
    /// <param name="chapter"></param>
    /// <param name="randIndex"></param>
    /// 랜덤배경으로 처리되는 부분 항상 0으로 고정
    /// <returns></returns>
    public Sprite GetResourceBGTop_R(eSTAGETYPE stageType, int chapter, int randIndex = 0, eWORLD worldType = eWORLD.NORMAL)
    {
        Sprite spriteSource = null;
        
        // Same selection as GetResourceBG, using the top-right formats.
        switch (stageType)
        {
            case eSTAGETYPE.pirate:
                eBG_PIRATE bgType = BG_PIRATE[chapter];
                spriteSource = Resources.Load(string.Format(STR_TOP_R_FORMAT_PIRATE[(int)bgType], randIndex), typeof(Sprite)) as Sprite;
                break;

            case eSTAGETYPE.tower:
                chapter = 9;
                spriteSource = Resources.Load(string.Format(STR_TOP_R_FORMAT, chapter, worldType.ToString()), typeof(Sprite)) as Sprite;
                break;

            default:
                spriteSource = Resources.Load(string.Format(STR_TOP_R_FORMAT, chapter, worldType.ToString()), typeof(Sprite)) as Sprite;
                break;
        }

        return spriteSource;
    }
    #endregion

    #region MonoBehaviour함수들
    private void Start()
    {
        thisTransform = transform;
        

        // Only the array is null-checked; each element must be assigned.
        if(tutorialLamp != null)
        {
            for (int i = 0; i < tutorialLamp.Length; i++)
            {
                tutorialLamp[i].gameObject.SetActive(false);
            }
        }

        // In a tutorial the arrangement lamp starts hidden, and SetStageFinal does not light it.
        if(ZCV.m.isTutorial) {
            unitArrange_Lamp.gameObject.SetActive(false);
        }
    }
    #endregion

    /*****************************************************************
    * 아래는 자잘자잘한 함수들이구만
    * 호출시점과 충분히 직관적인 함수들은 주석이 필요없다고 봅니다! 
    *****************************************************************/
    #region 자잘 메소드..!
    public void SetSkillFx(bool enable)
    {
        skillFxBG.gameObject.SetActive(enable);
    }

    /// <summary>
    /// Applies one colour to the background sprite and to every obstacle created so far.
    /// </summary>
    private void SetColor(Color color)
    {
        spriteBG.color = color;

        for (int i = 0; i < obstacles.Count; i++)
        {
            obstacles[i].SetColor(color);
        }
    }

    /// <summary>
    /// 해당 인덱스를 가진 스테이지를 파싱해서 읽어 사용한다!!
    /// </summary>
    /// <param name="stageIndex"></param>
    private void ParseObstacle(int stageIndex) {
        ChapterObstacleParser parser = GS.m.gameManager.stageInfoParser;
        // Integer division: stageIndex 11 gives chapter 1 and stageIndex 5 gives chapter 0.
        int chapter = stageIndex / 10;  //1은 1챕터, 11은 2챕터입니다..!
        if(ZCV.m.stageType == eSTAGETYPE.trans) {
            //3챕터 이상으로 넘어가면 이미지 어그레시브 하지 않은 챕터로 넘어간다.
            chapter = (chapter / 2) * 2;
        }

        List<ObstacleInfo> tempObstacleList = parser.GetStageObstacleList(stageIndex);
        StringBuilder path = new StringBuilder();   //리소스 패스 때문에 string을 생성해 대입해 주기 싫었음..!

        for (int i = 0; i < tempObstacleList.Count; i++)
        {
            ObstacleInfo info = tempObstacleList[i];
            eWORLD worldType = ZCV.m.gameData.GetSelectWorld();

            // Setting Length to 0 empties the builder, so one instance serves every obstacle.
            path.Length = 0;
            path.Append(StaticString.STR_KEY_OBSTACLE);
            path.Append("/");
            path.AppendFormat(STR_OBSTACLE[(int)info.obstacle], chapter);

            // 이름 맞는 월드 리소스가 있는지 확인한다.
            if (worldType != eWORLD.NORMAL)
            {
                // MASTER appends "_mast" and HELLKEEPER appends "_hell"; any other non-NORMAL
                // world adds nothing.
                if (worldType == eWORLD.MASTER)
                {
                    path.AppendFormat ("_mast");
                }
                else if(worldType == eWORLD.HELLKEEPER)
                {
                    path.AppendFormat("_hell");
                }
            }
            GameObject obj = ZUtil.MakePrefabObject_Ex(path.ToString(), thisTransform);

            // 월드에 맞는 리소스가 없을 경우 normal을 읽도록 한다.
            if( obj == null )
            {
                //원래 녀석을 읽어 준다.!!
                info = tempObstacleList[i];
                // A null result means no world variant was loaded, so the path is rebuilt without
                // the suffix and the plain prefab is loaded.
                path.Length = 0;
                path.Append(StaticString.STR_KEY_OBSTACLE);
                path.Append("/");
                path.AppendFormat(STR_OBSTACLE[(int)info.obstacle], chapter);

                obj = ZUtil.MakePrefabObject_Ex(path.ToString(), thisTransform);
            }


            // Used without a null check, so the plain prefab is required for every listed
            // obstacle.
            Transform myTransform = obj.transform;
            Obstacle obstacle = obj.GetComponent<Obstacle>();

            ZDebug.Assert(obstacle != null, null);


            // Teleport obstacles keep the parent at the origin and place their first two
            // ObstacleTeleportChild components at position and subPosition, so the prefab needs at
            // least two such children; other obstacles move as a whole to position.
            if (obstacle.obstacleType == eOBSTACLE.TELEPORT )
            {
                // 포탈일때 처리 
                myTransform.localPosition = Vector3.zero;
                ObstacleTeleportChild[] childs = obstacle.GetComponentsInChildren<ObstacleTeleportChild>();
                childs[0].transform.localPosition = info.position;
                childs[1].transform.localPosition = info.subPosition;
            }
            else
            {
                //장애물일때 처리 
                myTransform.localPosition = info.position;
            }
            // Scale is applied to the parent in both cases, so teleport children are scaled too.
            myTransform.localScale = info.scale;

            obstacles.Add(obstacle);
        }

        FinalizeSetStage(); //여기는 왜 넘어왔는지 모르겠습니다!
    }



    /// <summary>
    /// 해당 인덱스로 스테이지 배경 생성 
    /// </summary>
    /// <param name="stageType"></param>
    /// <param name="stageIndex"></param>
    /// 배경에 장애물 배치 
    public void SetStage(eSTAGETYPE stageType, int stageIndex)
    {

        int chapter = stageIndex / 10;  //1은 1챕터, 11은 2챕터입니다..!

        SetStageFinal(stageType, chapter, stageIndex); // 이럴꺼면 그냥 stageIndex/10을 인자로 넣지, 내부에서 쓰는 것도 아니고 기저 함수에서 기저함수를 호출한다.
    }


    /// <summary>
    /// 배경에 새로운 배경을 입히고 거기에 장애물을 뿌린다.
    /// </summary>
    /// <param name="stageType"></param>
    /// <param name="chapter"></param>
    /// <param name="stageIndex"></param>
    public void SetStageFinal(eSTAGETYPE stageType, int chapter, int stageIndex)
    {
        //처리할 항목.
        //배경 BG 그리기
        SetBG(stageType, chapter);

        //배경 장애물 그리기
        ParseObstacle(stageIndex); // 92ms, 모바일에서 6 frame 가량 소모하는 곳.

        //유닛 위치 잡아주기
        unitArrange.SetActive(true);
        // In a tutorial the arrangement area is shown without the blinking lamp.
        if(ZCV.m.isTutorial == false)
        {
            unitArrange_Lamp.gameObject.SetActive(true);
            SetLampStart(true);
        }
        
    }

    /// <summary>
    /// 최종 맵 초기화 하고 보듬어~ 주도록~
    /// </summary>
    private void FinalizeSetStage()
    {
        SetEnableWalkableCollider(false); // 이건 뭐하는 건지 잘 모르겠다. 하지만 그냥 실행해줬다.

        AstarPath.active.Scan(); // 여기서 매 스테이지의 지면에 대한 AStar 그래프를 그려준다.
    }


    /// <summary>
    /// Shows or hides the arrangement area and its lamp together; true starts the blink by name so
    /// that false can stop it.
    /// </summary>
    public void SetLampStart(bool isAble)
    {
        unitArrange.SetActive(isAble);
        unitArrange_Lamp.gameObject.SetActive(isAble);

        if (isAble == true)
        {
            // 0.5 seconds per fade direction gives one blink per second.
            StartCoroutine("LampStart", 0.5f);
        }
        else
        {
            StopCoroutine("LampStart");
        }
        
    }

    /// <summary>
    /// 튜토리얼 전용 램프 열 번 깨지는 것보다 메소드 하나 추가하는 게 나을 것 같아서 만들었다.
    /// </summary>
    /// <param name="index"></param>
    public void SetTutorialLamp(int index)
    {

        StopCoroutine("TutorialLampStart");

        //튜토리얼 램프값 끄기.
        for (int i = 0; i < tutorialLamp.Length; i++)
        {
            tutorialLamp[i].gameObject.SetActive(false);
        }

        // -1 leaves every tutorial lamp off; any other value must be a valid index into
        // tutorialLamp.
        if (index != -1)
        {
            StartCoroutine(TutorialLampStart(0.5f, index));
        }
    }

    /// <summary>
    /// Blinks every SpriteRenderer under the chosen lamp, inactive ones included, until stopped. It
    /// uses the arrangement lamp's RGB, with alpha rising from 0 to 0.5 over timeToMove and falling
    /// back.
    /// </summary>
    private IEnumerator TutorialLampStart(float timeToMove, int index)
    {

        Color tempColor = unitArrange_Lamp.color;

        //튜토리얼 램프값 켜기
        tutorialLamp[index].SetActive(true);
        SpriteRenderer[] lampSprite = tutorialLamp[index].GetComponentsInChildren<SpriteRenderer>(true);

        while (true)
        {
            float time = 0.0f;

            while (time < 1.0f)
            {
                time += Time.deltaTime / timeToMove;
                tempColor.a = time * 0.5f;

                for(int i = 0; i < lampSprite.Length; i++)
                {
                    lampSprite[i].color = tempColor;
                }

                yield return null;
            }

            time = 0.0f;
            while (time < 1.0f)
            {
                time += Time.deltaTime / timeToMove;
                tempColor.a = (1.0f - time) * 0.5f;

                for (int i = 0; i < lampSprite.Length; i++)
                {
                    lampSprite[i].color = tempColor;
                }


                yield return null;
            }
        }        

    }

    /// <summary>
    /// Loops until stopped, fading the arrangement lamp's alpha from 0 up to 0.2 over timeToMove
    /// and back down.
    /// </summary>
    private IEnumerator LampStart(float timeToMove)
    {
        Color tempColor = unitArrange_Lamp.color;
        
        while (true)
        {
            float time = 0.0f;

            while(time < 1.0f)
            {
                time += Time.deltaTime / timeToMove;
                tempColor.a = time * 0.2f;
                unitArrange_Lamp.color = tempColor;

                yield return null;
            }

            time = 0.0f;

            while (time < 1.0f)
            {
                time += Time.deltaTime / timeToMove;
                tempColor.a = (1.0f - time) * 0.2f;
                unitArrange_Lamp.color = tempColor;

                yield return null;
            }
        }


    }


    /// <summary>
    /// 배경의 Start
    /// </summary>
    public void StartGame()
    {
        // Hides the arrangement area and its lamp, and stops the blink, when the battle begins.
        SetLampStart(false);
    }
    

    /// <summary>
    /// 배경 종류 읽기
    /// </summary>
    /// <returns></returns>
    public eBACKGROUND GetBG()
    {
        return myBG;
    }


    /// <summary>
    /// 배경 그리기
    /// </summary>
    /// <param name="chapter"></param>
    public void SetBG(eSTAGETYPE stageType, int chapter)
    {

        // Records the stage type; all three sprites use randIndex 0 and the world selected in game
        // data.
        myStageType = stageType;

        spriteBG.sprite = GetResourceBG(stageType, chapter, 0 ,ZCV.m.gameData.GetSelectWorld());
        spriteTop_L.sprite = GetResourceBGTop_L(stageType, chapter, 0, ZCV.m.gameData.GetSelectWorld());
        spriteTop_R.sprite = GetResourceBGTop_R(stageType, chapter, 0, ZCV.m.gameData.GetSelectWorld());
    }

    /// <summary>
    /// 배경 파싱한 장애물 초기화
    /// </summary>
    /// <param name="enable"></param>
    public void SetEnableWalkableCollider(bool enable)
    {
        for (int i = 0; i < obstacles.Count; i++)
        {
            obstacles[i].SetEnableWalkableCollider(enable);
        }
    }

    /// <summary>
    /// Dims the skill effect backdrop from alpha 0.7 to 0 over the given seconds, then raises it
    /// back, so the whole tween takes twice that long.
    /// </summary>
    public void SkillFxBGAlpha(float time)
    {
        StartCoroutine(SkillFxBGAlphaStart(time));
    }

    private IEnumerator SkillFxBGAlphaStart(float tweenTime)
    {
        float time = 0.0f;
        Color tempColor = skillFxBG.color;

        while(time < 1.0f)
        {
            time += Time.deltaTime/ tweenTime;
            tempColor.a = (1.0f - time) * 0.7f;
            skillFxBG.color = tempColor;
            // Advances once per frame, after rendering.
            yield return new WaitForEndOfFrame();
        }

        time = 0.0f;
        while (time < 1.0f)
        {
            time += Time.deltaTime / tweenTime;
            tempColor.a = time * 0.7f;
            skillFxBG.color = tempColor;
            yield return new WaitForEndOfFrame();
        }

        // The last step can overshoot, since progress 1.03 gives alpha 0.721, so the end value is
        // set exactly.
        tempColor.a = 0.7f;
        skillFxBG.color = tempColor;

    }


    #endregion


}
