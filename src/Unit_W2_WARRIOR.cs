/*
 * Warrior variant of the pawn: it keeps the pawn's targeting and passive, but its active skill
 * hits at most MAX_ACTIVE_TARGET enemy squads, in overlap order, with its own effect, sound and
 * camera time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Unit_W2_WARRIOR : Unit_W1_PAWN
{
    /// <summary>
    /// Checks that the leader itself is alive, not its squad. It stops once the cap is reached:
    /// five overlapping live leaders with a cap of 3 give the first three found.
    /// </summary>
    protected override void UpdateActiveSkillEnemy(float radius)
    {
        _targetEnemyList.Clear();
        int overlapCount = Physics2D.OverlapCircleNonAlloc(unitLeader.GetPosition(), radius, _targetHits, myEnemyLayerMask);

        if (overlapCount > 0)
        {
            for (int i = 0; i < overlapCount;i++)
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

        GS.m.soundManager.PlayEffectByTypeOnce(SOUNDTYPE.ACTIVE_WARRIOR_02);

        if (activeTargets.Count > 0)
            GS.m.fxManager.Spawn(activeTargets[0].GetLeaderPosition(), FX.WARRIOR_02, 0.0f, (mySquad.GetLeader().IsLeft()));

        for (int i = 0; i < activeTargets.Count; i++)
        {
            // Passes isLeader as AddHP's second argument where the pawn passes true; the damage
            // value is the same.
            activeTargets[i].AddHP(-mySquad.squadInfo.GetTotalPercentDamage(mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].value), isLeader, true, LabelManager.eFONTCOLOR.SKILLDAMAGE);
        }
    }

    public override bool ActiveSkill(bool isPVPEnemy)
    {
        bool isAttack = false;

        UpdateActiveSkillEnemy(vision);

        if (_targetEnemyList.Count <= 0)
            return isAttack;

        activeTargets.Clear();
        for (int i = 0; i < _targetEnemyList.Count; i++)
        {
            activeTargets.Add(_targetEnemyList[i].mySquad);
        }

        // Unlike the pawn, the camera and coroutine start whenever any enemy was collected.
        if (isPVPEnemy == false)
        {
            GS.m.gameManager.EnableActionCamera(mySquad, activeTargets, 0.7f);
        }

        StartCoroutine("ActiveSkill_Start");
        isAttack = true;

        return isAttack;
    }
}
