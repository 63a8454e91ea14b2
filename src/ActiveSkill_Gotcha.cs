/*
 * Sets up and coordinates the active-skill buttons for both sides of a battle. Initialize reads
 * the opening and global cooldown gaps, refreshes the lists of living ally and PVP enemy squads,
 * and binds one button per living squad, with allies ordered by class. StartGame, auto-skill
 * toggles, death refreshes and global cooldowns are then passed to the bound buttons of the
 * requested side. Enemy buttons are bound and started only on a PVP stage.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActiveSkill_Gotcha : MonoBehaviour
{
    public ActiveSkill_Button_Controller[] controllerObject;
    public ActiveSkill_Button_Controller[] pvp_controllerObject; //pvp 버튼
    private GameObject skillPrefab;

    public bool isGameOver;

    /// <summary>
    /// Buttons bound to living allies, in controllerObject order; every method that passes calls on
    /// to the ally side iterates this list.
    /// </summary>
    private List<ActiveSkill_Button_Controller> realActiveSkill = new List<ActiveSkill_Button_Controller>();
    /// <summary>
    /// Buttons bound to the PVP opponent's squads, rebuilt only when InitActiveSkill runs on a PVP
    /// stage.
    /// </summary>
    public List<ActiveSkill_Button_Controller> enemyPVPActiveSkill = new List<ActiveSkill_Button_Controller>();

    private float startGap = 7.0f;
    /// <summary>
    /// Seconds of global cooldown given to each button of a side after one of its skills fires;
    /// overwritten from play info in Initialize.
    /// </summary>
    private float globalCooltimeGap = 3.5f;
    
    private List<Squad> allyLiveList = new List<Squad>();
    private List<Squad> enemyPVPLiveList = new List<Squad>();

    public void Initialize()
    {
        startGap = ZCV.m.xmlManager.GetPlayInfoParser().GetActiveSkillStartGap();
        globalCooltimeGap = ZCV.m.xmlManager.GetPlayInfoParser().GetActiveSkillCooltimeGap();

        //리더 리스트 획득
        GS.m.gameManager.RefreshLiveUnit(false);
        // Both lists are refreshed before being read so the buttons match the squads alive at this
        // moment.
        GS.m.gameManager.RefreshLiveEnemyPVPUnit(false);

        allyLiveList = GS.m.gameManager.GetLiveUnitList();
        enemyPVPLiveList = GS.m.gameManager.GetLiveEnemyPVPUnitList();
        
        //프로세스 진행.
        InitActiveSkill();
    }

    /// <summary>
    /// Runs each bound button's death check for one side; buttons of living squads are left
    /// unchanged.
    /// </summary>
    public void RefreshSkillStatus(bool isPVPEnemy = false)
    {
        if (isPVPEnemy == false)
        {
            for (int i = 0; i < realActiveSkill.Count; i++)
            {
                realActiveSkill[i].RefreshSkill();
            }
        }
        else
        {
            for (int i = 0; i < enemyPVPActiveSkill.Count; i++)
            {
                enemyPVPActiveSkill[i].RefreshSkill();
            }
        }

    }
    

    #region 게임시작


    /// <summary>
    /// 게임 시작해 주기
    /// </summary>
    public void StartGame()
    {
        for (int i = 0; i < realActiveSkill.Count; i++)
        {
            realActiveSkill[i].StartGame();
        }
        // Enemy buttons start their cooldowns only on a PVP stage.
        if (ZCV.m.isPVPStage == true)
        {
            for (int i = 0; i < enemyPVPActiveSkill.Count; i++)
            {
                enemyPVPActiveSkill[i].StartGame();
            }
        }
    }
    #endregion

    /// <summary>
    /// 오토스킬 사용
    /// </summary>
    /// <param name="isActive"></param>
    public void AutoSkillUse(bool isActive)
    {
        for (int i = 0; i < realActiveSkill.Count; i++)
        {
            realActiveSkill[i].AutoActiveSkill(isActive);
        }

    }
    /// <summary>
    /// pvp 자동 발동 스킬 사용
    /// </summary>
    /// <param name="isActive"></param>
    public void PVPAutoSkillUse(bool isActive)
    {
        for (int i = 0; i < enemyPVPActiveSkill.Count; i++)
        {
            enemyPVPActiveSkill[i].AutoActiveSkill(isActive);
        }

    }

    #region 초기화용 메소드


    /// <summary>
    /// Deactivates every controller, then reactivates the first N, where N is the number of living
    /// allies: with 3 allies and 4 controllers, controllers 0 to 2 are used. Allies beyond the
    /// controller count get no button.
    /// </summary>
    private void InitActiveSkill()
    {
        //리더 클래스 순서대로 배치
        realActiveSkill.Clear();
        for (int i = 0; i < controllerObject.Length; i++)
        {
            controllerObject[i].gameObject.SetActive(false);
            
            if (i < allyLiveList.Count)
            {
                controllerObject[i].gameObject.SetActive(true);
                realActiveSkill.Add(controllerObject[i]);
            }
            
        }


        //배치해준 버튼 초기화
        allyLiveList.Sort((x, y) => {
            // Sorts allyLiveList in place by the class rank from SortSkillList, lowest rank first.
            int normalX = SortSkillList(x.GetSquadType());
            int normalY = SortSkillList(y.GetSquadType());

            if (normalX > normalY) return 1;
            if (normalX < normalY) return -1;
            return 0;
        });
        

        // Button i is bound to the i-th ally after sorting, so buttons run Guard, Warrior, Cleric,
        // Hunter, Mage, Rogue. List.Sort is unstable, so two squads of the same class may swap
        // places.
        for (int i = 0; i < realActiveSkill.Count; i++)
        {
            realActiveSkill[i].Initialize(allyLiveList[i]);
        }


        if (ZCV.m.isPVPStage == true)
        {
            enemyPVPActiveSkill.Clear();
            //pvp버튼 초기화
            for (int i = 0; i < pvp_controllerObject.Length; i++)
            {
                pvp_controllerObject[i].gameObject.SetActive(false);
                if (i < enemyPVPLiveList.Count)
                {
                    pvp_controllerObject[i].gameObject.SetActive(true);
                    enemyPVPActiveSkill.Add(pvp_controllerObject[i]);
                }
            }

            //배치해준 버튼 초기화
            for (int i = 0; i < enemyPVPActiveSkill.Count; i++)
            {
                // Enemy buttons follow the enemy list order without sorting and are flagged as PVP
                // enemies.
                enemyPVPActiveSkill[i].Initialize(enemyPVPLiveList[i], true);
            }
        }
        else
        {
            // Outside PVP every enemy button stays hidden.
            for (int i = 0; i < pvp_controllerObject.Length; i++)
            {
                pvp_controllerObject[i].gameObject.SetActive(false);
            }
        }
    }
    
    /// <summary>
    /// 순서 바꾸기
    /// </summary>
    /// <param name="squadType"></param>
    /// <returns></returns>
    private int SortSkillList(eSQUADTYPE squadType)
    {
        // Maps a squad class to its button rank, from 1 for GUARD up to 6 for ROGUE. Any other
        // type gives 0, trips the assert and sorts ahead of all others.
        int retValue = 0;

        switch (squadType) {

            case eSQUADTYPE.GUARD:
                retValue = 1;
                break;
            case eSQUADTYPE.WARRIOR:
                retValue = 2;
                break;
            case eSQUADTYPE.CLERIC:
                retValue = 3;
                break;
            case eSQUADTYPE.HUNTER:
                retValue = 4;
                break;
            case eSQUADTYPE.MAGE:
                retValue = 5;
                break;
            case eSQUADTYPE.ROGUE:
                retValue = 6;
                break;

            default:
                retValue = 0;
                break;
        }

        ZDebug.Assert(retValue != 0, "SortSkillList retValue == 0 ERROR");

        return retValue;
    }
    #endregion

    public void Reset()
    {

    }

    /// <summary>
    /// 전체 스킬에 공캐스팅 누더기 쿨타임을 먹인다
    /// </summary>
    public void SetGlobalCoolTime(bool isPVP = false)
    {
        // Gives globalCooltimeGap to each bound button of one side; buttons whose squad is dead
        // ignore it inside SetGlobalCoolTime.
        if (isPVP == false)
        {
            for (int i = 0; i < realActiveSkill.Count; i++)
            {
                realActiveSkill[i].SetGlobalCoolTime(globalCooltimeGap);
            }
        }
        else
        {
            for (int i = 0; i < enemyPVPActiveSkill.Count; i++)
            {
                enemyPVPActiveSkill[i].SetGlobalCoolTime(globalCooltimeGap);
            }
        }
    }
}
