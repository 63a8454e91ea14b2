/*
 * Gladiator variant of the pawn: its active skill picks at most MAX_ACTIVE_TARGET living enemy
 * leaders and strikes with 0.2 seconds between hits. A lone target is struck up to
 * MAX_ACTIVE_TARGET times; several targets are each struck once, in order. ActiveSkill first stops
 * any coroutine started under the name SkillAttack, so that attack does not run alongside the
 * skill.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Unit_W3_GLADIATOR : Unit_W1_PAWN
{
    protected override void UpdateActiveSkillEnemy(float radius)
    {
        _targetEnemyList.Clear();
        int overlapCount = Physics2D.OverlapCircleNonAlloc(unitLeader.GetPosition(), radius, _targetHits, myEnemyLayerMask);

        if (overlapCount > 0)
        {
            for (int i = 0; i < overlapCount; i++)
            {
                Unit tempUnit = _targetHits[i].GetComponent<Unit>().GetLeader();

                if (_targetEnemyList.Contains(tempUnit) == false && tempUnit.IsAlive())
                {
                    _targetEnemyList.Add(tempUnit);

                    if (_targetEnemyList.Count >= MAX_ACTIVE_TARGET)
                        break;
                }
            }
        }
    }

    protected override IEnumerator ActiveSkill_Start()
    {
        yield return StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));

        GS.m.fxManager.Spawn(GetLeaderPosition(), FX.WARRIOR_03, 0.0f, (mySquad.GetLeader().IsLeft()));
        GS.m.soundManager.PlayEffectByTypeOnce(SOUNDTYPE.ACTIVE_WARRIOR_03);

        // With a cap of 3 and one target: hits at 0, 0.2 and 0.4 seconds, and it stops early if
        // the target dies.
        if (activeTargets.Count == 1)
        {
            for (int i = 0; i < MAX_ACTIVE_TARGET; i++)
            {
                // activeTargets is refilled by each ActiveSkill call, so it is checked again after
                // every wait.
                if (activeTargets.Count <= 0)
                    break;

                if (activeTargets[0].IsAlive() == false)
                    break;

                activeTargets[0].AddHP(-mySquad.squadInfo.GetTotalPercentDamage(mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].value), isLeader, true, LabelManager.eFONTCOLOR.SKILLDAMAGE);

                yield return new WaitForSeconds(0.2f);

            }
        }
        else
        {
            for (int i = 0; i < activeTargets.Count; i++)
            {
                // A dead target is passed over, so later targets are still struck.
                if (activeTargets[i].IsAlive() == false)
                    continue;

                activeTargets[i].AddHP(-mySquad.squadInfo.GetTotalPercentDamage(mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].value), isLeader, true, LabelManager.eFONTCOLOR.SKILLDAMAGE);

                yield return new WaitForSeconds(0.2f);
            }
        }

        // Reached only after the last wait, so the camera is turned off once all hits are done.
        if (!mySquad.IamEnemy())
            GS.m.gameManager.DisableActionCamera(0.0f);
    }

    public override bool ActiveSkill(bool isPVPEnemy)
    {
        bool isAttack = false;
        
        // Only stops a coroutine that was started by this same string name.
        base.StopCoroutine("SkillAttack");
        
        useActiveSkill = true;
        UpdateActiveSkillEnemy(vision);

        if (_targetEnemyList.Count <= 0)
        {
            // Cleared on both return paths, so the flag does not stay set after this call.
            useActiveSkill = false;
            return isAttack;
        }

        activeTargets.Clear();
        for (int i = 0; i < _targetEnemyList.Count; i++)
        {
            activeTargets.Add(_targetEnemyList[i].mySquad);
        }

        if (isPVPEnemy == false)
        {
            GS.m.gameManager.EnableActionCamera(mySquad, activeTargets, -1.0f);
        }

        StartCoroutine("ActiveSkill_Start");
        isAttack = true;

        useActiveSkill = false;
        return isAttack;
    }
}
