/*
 * Hero skill that moves this squad's leader to the nearby living ally squad with the lowest HP
 * share, then heals this squad over time. ActivateSkill gathers and sorts the allies.
 * ActiveSkill_Start waits out the pause and moves only when the target is hurt. MoveFinished plays
 * the effects and starts RegenHP, which spreads the heal over one tick per second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeroActive_CONVALESCENCE : ActiveSkill
{   
    public List<Unit> allyList = new List<Unit>();

    public override void Awake()
    {
        base.Awake();

        skillIndex = 4;
    }

    protected void UpdateActiveSkillAlly()
    {
        allyList.Clear();

        // Collects the leaders of living ally units within LONG_DISTANCE of this hero's leader,
        // one per squad, leaving out this hero's own leader.
        int tempCount = Physics2D.OverlapCircleNonAlloc(myUnit.GetLeaderPosition(), Unit.LONG_DISTANCE, _targetHits, myUnit.myAllyLayerMask);

        if (tempCount > 0)
        {
            for (int i = 0; i < tempCount; i++)
            {
                Unit tempUnit = _targetHits[i].GetComponent<Unit>().GetLeader();

                if (allyList.Contains(tempUnit) == false)
                {
                    if (tempUnit != myUnit.GetLeader() && tempUnit.IsAlive() == true)
                    {
                        allyList.Add(tempUnit);
                    }
                }
            }
        }

        //hp 낮은 순서대로 정렬
        allyList.Sort(delegate (Unit x, Unit y)
        {
            // Sorts ascending by HP share, so allyList[0] is the ally with the lowest share.
            if (x.GetPercentHP() > y.GetPercentHP()) return 1;
            if (x.GetPercentHP() < y.GetPercentHP()) return -1;
            else return 0;
        });
    }

    protected override IEnumerator ActiveSkill_Start()
    {
        yield return StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));

        PlayActiveAnimation();

        GS.m.gameLayer.activeSkillGlow.Spawn(mySquad.GetLeaderPosition(), eSPAWNTYPE.DEFAULT, null);

        if (activeTargets.Count > 0)
        {
            // Below full HP, the leader walks to the target first; at full HP, the heal starts at
            // once.
            if (activeTargets[0].GetPercentHP() < 1.0f)
            {
                myUnit.mySquad.GetLeader().MoveIgnoreUnit(activeTargets[0].GetLeaderPosition(), MoveFinished, false);

                myUnit.mySquad.SetColor(new Color(0f, 1f, 0.54f));
            }
            else
            {
                MoveFinished();
            }
        }
    }

    public override bool ActivateSkill(bool isPVPEnemy)
    {   
        bool result = false;

        UpdateActiveSkillAlly();

        if (allyList.Count > 0)
        {
            activeTargets.Clear();
            activeTargets.Add(allyList[0].mySquad);

            if (isPVPEnemy == false)
            {
                GS.m.gameManager.EnableActionCamera(mySquad, activeTargets);
            }

            StartCoroutine("ActiveSkill_Start");

            result = true;
        }
        else

        {
            if (isPVPEnemy == false)
            {
                GS.m.gameManager.EnableActionCamera(mySquad, activeTargets);
            }

            // With no ally in range, the skill still reports success and heals this squad at once.
            result = true;
            MoveFinished();
        }

        return result;
    }

    private void MoveFinished()
    {
        mySquad.SetColor(Color.white);

        GS.m.soundManager.PlayEffectByTypeOnce(SOUNDTYPE.ACTIVE_HERO_GUARD_B);

        GS.m.fxManager.Spawn(myUnit.GetLeaderPosition(), FX.HERO_GUARD_02, 0, mySquad.GetLeader().IsLeft());

        // sec is cut to a whole number before use, so 3.7 gives three ticks.
        StartCoroutine(RegenHP(activeSkillData.value, (int)activeSkillData.sec));
    }

    IEnumerator RegenHP(float percent, float sec)
    {
        if (myUnit != null)
        {
            // Splits the total heal evenly across the ticks: if GetPercentHP yields 300 and sec is
            // 3, each second adds 100.
            float regenHP = mySquad.squadInfo.GetPercentHP(percent, false) / sec;

            for (int i = 0; i < sec; i++)
            {
                // Healing stops at the first tick after this hero dies; ticks already given stay
                // applied.
                if (myUnit.IsAlive() == false)
                {
                    yield break;
                }

                myUnit.mySquad.AddHP(regenHP, true, true, LabelManager.eFONTCOLOR.HEAL);
                yield return new WaitForSeconds(1);
            }
        }
    }
}
