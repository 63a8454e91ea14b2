/*
 * Gives the third rogue tier a skill that applies a condition to its own squad and strikes the
 * weakest enemy harder when that enemy is already low. ActiveSkill starts the dash and
 * ActiveSkill_Start together, so the movement and the strike after the pause run as separate
 * coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Unit_R3_NINJA : Unit_R1_THIEF {
    
    protected override IEnumerator ActiveSkill_Start() {
        yield return StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));
        GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ACTIVE_ROGUE_03);
        // The self condition is applied whether or not a target remains.
        mySquad.SetCondition(mySquad.mySquadInfo.activeSkillDataList[ZCV.MAIN_INDEX].condition, mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].sec, 0, eSQUAD.MAX);
        if (activeTargets.Count > 0) {
            float dmg = mySquad.squadInfo.GetTotalPercentDamage(mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].value);
            // Execute bonus: with a MAIN damage of 30, a target below 0.3 of its HP also takes the
            // MAIN value's percent damage minus normal damage.
            if (activeTargets[0].GetPercentHP() < (mySquad.mySquadInfo.activeSkillDataList[ZCV.MAIN_INDEX].damage * 0.01f)) {
                dmg += mySquad.squadInfo.GetTotalPercentDamage(mySquad.mySquadInfo.activeSkillDataList[ZCV.MAIN_INDEX].value) - mySquad.squadInfo.GetTotalDamage();
            }
            activeTargets[0].AddHP(-dmg, isLeader, true, LabelManager.eFONTCOLOR.SKILLDAMAGE);
        }
	}

    public override bool ActiveSkill(bool isPVPEnemy) {
        bool retValue = false;
        useActiveSkill = true;
        UpdateActiveSkillEnemy(LONG_DISTANCE);
        if (_targetEnemyList.Count > 0) {
            GS.m.gameManager.DropMeFromTarget(mySquad);
            mySquad.attackSquad = _targetEnemyList[0].mySquad;
            state = eSTATE.ATTACK;
            // The destination is read now, at activation, not after the pause.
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
    /// Only moves the squad and plays effects; all damage comes from ActiveSkill_Start.
    /// </summary>
    private IEnumerator MoveToPosition(Unit target, Vector3 to, float timeToMove) {
        GS.m.fxManager.Spawn(GetLeaderPosition(), FX.ROGUE_SMOKE, 0f, false);
        target.mySquad.SetClear();
        yield return new WaitForSeconds(timeToMove);
        target.mySquad.SetUnitPosition(to);
        target.mySquad.ResetColor();
        GS.m.fxManager.Spawn(GetLeaderPosition(), FX.ROGUE_03, 0f, mySquad.GetLeader().IsLeft());
        mySquad.GetProgressBar().ResetIconScale();
        if (!mySquad.IamEnemy()) {
            GS.m.gameManager.DisableActionCamera(0.5f);
        }
    }
}
