/*
 * Hero skill that pulls a group of enemies together and hits them at once. The search finds the
 * farthest living enemy within LONG_DISTANCE, then gathers the living enemy units within the
 * skill's range around it. ActiveSkill_Start drags each gathered leader toward the first gathered
 * squad. ActiveFxFinalize stops the pull after one second, deals damage once per squad and
 * releases the action camera; skillEndFlag is the stop signal these coroutines share.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeroActive_GravityBullet : ActiveSkill
{
    private bool skillEndFlag = false;

    /// <summary>
    /// Kept in a field because the camera is released in a coroutine that runs after ActivateSkill
    /// has returned.
    /// </summary>
    private bool iamPVPEnemy = false;

    public override void Awake()
    {
        base.Awake();

        skillIndex = 11;
    }

    protected override void UpdateActiveSkillEnemy(Vector3 center, float radius)
    {
        // The first query uses LONG_DISTANCE and ignores radius; radius only sets the size of the
        // second query, around the farthest enemy.
        _targetEnemyList.Clear();

        //일단 LONG_DISTANCE 거리 안에 유닛이 있는지 체크
        int tempCount = Physics2D.OverlapCircleNonAlloc(center, Unit.LONG_DISTANCE, _targetHits, myUnit.myEnemyLayerMask);

        if (tempCount > 0)
        {
            //유닛이 있으면 공격할 타겟 리스트에 넣어둔다.
            for (int i = 0; i < tempCount; i++)
            {
                Unit tempUnit = _targetHits[i].GetComponent<Unit>().GetLeader();

                if (_targetEnemyList.Contains(tempUnit) == false)
                {
                    if (tempUnit.IsAlive() == true)
                    {
                        _targetEnemyList.Add(tempUnit);
                    }
                }
            }

            //가장 먼 순서대로 정렬
            _targetEnemyList.Sort(delegate (Unit x, Unit y)
            {
                // Sorts descending by distance from center: distances 6 and 3 return -1, so the
                // enemy at 6 becomes index 0.
                float xDist = Vector3.Distance(center, x.GetPosition());
                float yDist = Vector3.Distance(center, y.GetPosition());

                if (xDist < yDist) return 1;
                if (xDist > yDist) return -1;
                else return 0;
            });            

            //정렬된 가장 먼 유닛기준으로 다 당기는 범위를 다시 체크해서 다시 타겟리스트에 넣은 후 모아서 공격한다.
            if (_targetEnemyList.Count > 0)
            {   
                // This second pass keeps units rather than leaders, so one squad can appear
                // several times; if it finds nothing, the sorted leaders from the first pass stay
                // in the list.
                tempCount = Physics2D.OverlapCircleNonAlloc(_targetEnemyList[0].GetPosition(), radius, _targetHits, myUnit.myEnemyLayerMask);                

                if (tempCount > 0)
                {
                    _targetEnemyList.Clear();

                    for (int i = 0; i < tempCount; i++)
                    {
                        Unit tempUnit = _targetHits[i].GetComponent<Unit>();

                        if (_targetEnemyList.Contains(tempUnit) == false)
                        {
                            if (tempUnit.IsAlive() == true)
                            {
                                _targetEnemyList.Add(tempUnit);
                            }
                        }
                    }                    
                }
            }            
        }
    }

    protected override IEnumerator ActiveSkill_Start()
    {
        yield return StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));

        PlayActiveAnimation();

        GS.m.gameLayer.activeSkillGlow.Spawn(mySquad.GetLeaderPosition(), eSPAWNTYPE.DEFAULT, null);

        GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ACTIVE_HERO_HUNTER_05_C);    

        if (activeTargets.Count > 0)
        {
            // activeTargets[0] is the squad of the first unit from the second, unsorted query, so
            // it is not always the farthest one.
            GS.m.fxManager.Spawn(activeTargets[0].GetLeaderPosition(), FX.HERO_ARCHER_03_01, 1.2f, false);

            // Reset before the pulls start, because a flag still true from the last cast would end
            // each new pull before its first frame.
            skillEndFlag = false;
            for (int i = 0; i < activeTargets.Count; i++)
            {
                // Every pull aims at one point read now, so the destination does not follow the
                // first squad if it moves.
                StartCoroutine(MoveToPosition(activeTargets[i].GetLeader(), activeTargets[0].GetLeaderPosition(), 0.5f));
            }
            StartCoroutine(ActiveFxFinalize());            
        }        
    }

    public override bool ActivateSkill(bool isPVPEnemy)
    {
        bool result = false;
        iamPVPEnemy = isPVPEnemy;

        UpdateActiveSkillEnemy(mySquad.GetLeaderPosition(), activeSkillData.range);                

        if (_targetEnemyList.Count > 0)
        {            
            activeTargets.Clear();
            for (int i = 0; i < _targetEnemyList.Count; i++)
            {
                // One entry per gathered unit, so a squad with three units caught is listed three
                // times.
                activeTargets.Add(_targetEnemyList[i].mySquad);
            }

            if (isPVPEnemy == false)
            {
                GS.m.gameManager.EnableActionCamera(mySquad, activeTargets, 1.5f);
            }
            StartCoroutine("ActiveSkill_Start");

            result = true;
        }

        return result;
    }

    IEnumerator MoveToPosition(Unit target, Vector3 to, float timeToMove)
    {
        float time = 0f;

        while (skillEndFlag == false)
        {
            // The start point is the leader's current position each frame, so the leader eases in.
            // Once time passes 1, after timeToMove seconds, Lerp clamps and holds the leader on
            // the point until the flag is set.
            time += Time.deltaTime / timeToMove;
            target.SetPosition(Vector3.Lerp(target.mySquad.GetLeaderPosition(), to, time));
            yield return null;
        }        
    }

    IEnumerator ActiveFxFinalize()
    {
        // The one-second wait outlasts the 0.5-second pulls, so the targets are already gathered
        // when the hit lands.
        yield return new WaitForSeconds(1f);
        
        skillEndFlag = true;

        if (_targetEnemyList.Count > 0)
        {
            GS.m.fxManager.Spawn(_targetEnemyList[0].GetLeaderPosition(), FX.HERO_ARCHER_03_02, 0, false);

            yield return new WaitForSeconds(0.2f);
            // hitLeaders is created fresh here, so the once-per-squad rule applies within a single
            // cast only.
            List<Unit> hitLeaders = new List<Unit>();
            for (int i = 0; i < _targetEnemyList.Count; i++ )
            {
                // Each squad is hit once by its leader, even when several of its units were gathered.
                Unit tempLeader = _targetEnemyList[i].GetLeader();
                if(hitLeaders.Contains(tempLeader) == false)
                {
                    hitLeaders.Add(tempLeader);
                    _targetEnemyList[i].mySquad.AddHP(-mySquad.squadInfo.GetTotalPercentDamage(activeSkillData.damage), true, true, LabelManager.eFONTCOLOR.SKILLDAMAGE);
                }                
            }                        
        }

        // The camera is released only by the side that enabled it in ActivateSkill.
        if (iamPVPEnemy == false)
        {
            GS.m.gameManager.DisableActionCamera(0.5f);
        }
    }
}
