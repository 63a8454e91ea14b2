/*
 * Gives the fifth rogue tier a skill that dashes to the weakest enemy and drains it, healing its
 * own squad by the damage dealt. The dash starts in ActiveSkill alongside ActiveSkill_Start, which
 * applies the damage, the heal and a self condition after the pause.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Unit_R5_SHADOW : Unit_R1_THIEF {
    
    protected override IEnumerator ActiveSkill_Start() {
        yield return StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));
        GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ACTIVE_ROGUE_05);
        if (activeTargets.Count > 0) {
            activeTargets[0].AddHP(-mySquad.squadInfo.GetTotalPercentDamage(mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].value), isLeader, true, LabelManager.eFONTCOLOR.SKILLDAMAGE);
            // Heals by exactly the damage dealt: a percent damage of 120 takes 120 from the target
            // and adds 120 to the squad.
            mySquad.AddHP(mySquad.squadInfo.GetTotalPercentDamage(mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].value), isLeader, true, LabelManager.eFONTCOLOR.HEAL);
        }
        // Applied even when no target is left.
        mySquad.SetCondition(mySquad.mySquadInfo.activeSkillDataList[ZCV.MAIN_INDEX].condition, mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].sec, 0, eSQUAD.MAX);
    }

    public override bool ActiveSkill(bool isPVPEnemy) {
        bool retValue = false;
        useActiveSkill = true;
        // Fills the list with the lowest-HP enemy leaders within LONG_DISTANCE, stealthed ones
        // included.
        UpdateActiveSkillEnemy(LONG_DISTANCE);
        if (_targetEnemyList.Count > 0) {
            GS.m.gameManager.DropMeFromTarget(mySquad);
            mySquad.attackSquad = _targetEnemyList[0].mySquad;
            state = eSTATE.ATTACK;
            // The landing spot is the target leader's position at activation time.
            StartCoroutine(MoveToPosition(this, mySquad.attackSquad.GetLeaderPosition(), 0.5f));
            activeTargets.Clear();
            activeTargets.Add(_targetEnemyList[0].mySquad);
            if (!isPVPEnemy) {
                GS.m.gameManager.EnableActionCamera(mySquad, activeTargets, 1f);
            }
            StartCoroutine("ActiveSkill_Start");
            retValue = true;
        }
        useActiveSkill = false;
        return retValue;
    }

    /// <summary>
    /// Only moves the squad and plays effects; the drain happens in ActiveSkill_Start.
    /// </summary>
    private IEnumerator MoveToPosition(Unit target, Vector3 to, float timeToMove) {
        GS.m.fxManager.Spawn(GetLeaderPosition(), FX.ROGUE_SMOKE, 0f, false);
        target.mySquad.SetClear();
        yield return new WaitForSeconds(timeToMove);
        target.mySquad.SetUnitPosition(to);
        target.mySquad.ResetColor();
        GS.m.fxManager.Spawn(GetLeaderPosition(), FX.ROGUE_05, 0f, mySquad.GetLeader().IsLeft());
        mySquad.GetProgressBar().ResetIconScale();
        if (!mySquad.IamEnemy()) {
            GS.m.gameManager.DisableActionCamera(0.5f);
        }
    }
}
