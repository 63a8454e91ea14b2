/*
 * Hero skill that strikes the farthest living enemy squad within LONG_DISTANCE of this squad's
 * leader. ActivateSkill picks the target and starts ActiveSkill_Start. After the pause, that
 * coroutine deals damage and hands over to ActiveCondition, which puts two timed conditions on the
 * same squad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeroActive_CounterShot : ActiveSkill
{
    private SkillData mainSkill = null;

    public override void Awake()
    {
        base.Awake();

        skillIndex = 9;
    }

    protected override void UpdateActiveSkillEnemy(Vector3 center, float radius)
    {
        _targetEnemyList.Clear();

        int tempCount = Physics2D.OverlapCircleNonAlloc(center, radius, _targetHits, myUnit.myEnemyLayerMask);

        if (tempCount > 0)
        {
            for (int i = 0; i < tempCount; i++)
            {
                // Each hit collider is reduced to its squad leader and kept once, and only while
                // alive.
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
                // Sorts descending by distance from center, so index 0 is the farthest: distances
                // 5 and 2 return -1, and the unit at 5 sorts first.
                float xDist = Vector3.Distance(center, x.GetPosition());
                float yDist = Vector3.Distance(center, y.GetPosition());

                if (xDist < yDist) return 1;
                if (xDist > yDist) return -1;
                else return 0;
            });
        }
    }

    public override bool ActivateSkill(bool isPVPEnemy)
    {
        bool result = false;

        UpdateActiveSkillEnemy(mySquad.GetLeaderPosition(), Unit.LONG_DISTANCE);

        // Without a target, nothing starts and the skill reports that it was not used.
        if (_targetEnemyList.Count > 0)
        {
            // Loaded once and kept for ActiveCondition, which reads mainSkill.condition.
            if (mainSkill == null)
            {
                mainSkill = ZCV.m.xmlManager.GetHeroActiveSkillParser(eHEROACTIVESKILL.COUNTER_SHOT).GetMainSkill();
            }

            activeTargets.Clear();
            activeTargets.Add(_targetEnemyList[0].mySquad);

            if (isPVPEnemy == false)
            {
                GS.m.gameManager.EnableActionCamera(mySquad, activeTargets);
            }

            StartCoroutine("ActiveSkill_Start");

            result = true;
        }        

        return result;
    }

    protected override IEnumerator ActiveSkill_Start()
    {
        yield return StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));              

        PlayActiveAnimation();

        GS.m.gameLayer.activeSkillGlow.Spawn(mySquad.GetLeaderPosition(), eSPAWNTYPE.DEFAULT, null);

        GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ACTIVE_HERO_HUNTER_05_A);        

        if (activeTargets.Count > 0)
        {
            GS.m.fxManager.Spawn(activeTargets[0].GetLeaderPosition(), FX.HERO_ARCHER_01_01, 0, mySquad.GetLeader().IsLeft());

            // The damage is computed from this squad's total damage and the skill's damage value,
            // then applied as negative HP.
            activeTargets[0].AddHP(-mySquad.squadInfo.GetTotalPercentDamage(activeSkillData.damage), false, true, LabelManager.eFONTCOLOR.SKILLDAMAGE);
                        
            StartCoroutine(ActiveCondition());
        }
    }

    IEnumerator ActiveCondition()
    {
        Squad tempSquad = null;

        if (activeTargets.Count > 0)
        {
            tempSquad = activeTargets[0];
            // activeSkillData.value is both this condition's parameter and the number of seconds
            // waited before the second condition below.
            activeTargets[0].SetCondition(mainSkill.condition, activeSkillData.value);

            yield return new WaitForSeconds(0.5f);

            if(activeTargets[0] != null)
            {
                GS.m.fxManager.Spawn(activeTargets[0].GetLeaderPosition(), FX.HERO_ARCHER_01_02, 0, mySquad.GetLeader().IsLeft());
            }
        }

        yield return new WaitForSeconds(activeSkillData.value);

        // The second condition goes on only if activeTargets still holds the same squad first, so
        // a later activation that replaced the target skips it.
        if (activeTargets.Count > 0 && tempSquad != null && tempSquad == activeTargets[0])
        {
            activeTargets[0].SetCondition((eCONDITION)activeSkillData.condition, activeSkillData.sec);
        }
    }
}
