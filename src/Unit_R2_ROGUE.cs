/*
 * Gives the second rogue tier an active skill that dashes onto the weakest enemy, damages it, and
 * spreads a condition to every living enemy leader near the landing spot. Targeting and
 * ActiveSkill follow the thief's flow. This class supplies its own ActiveSkill_Start and
 * MoveToPosition, since the base MoveToPosition is private.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Unit_R2_ROGUE : Unit_R1_THIEF {

    /// <summary>
    /// Enemy leaders that GetEnemy finds around the landing point; the list is rebuilt on each
    /// skill use.
    /// </summary>
    private List<Unit> skillTarget = new List<Unit>();
    
	/// <summary>
	/// Collects each living enemy leader within radius of unitLeader once, unsorted.
	/// </summary>
	private void GetEnemy(float radius) {
		skillTarget.Clear();
		int hitCount = Physics2D.OverlapCircleNonAlloc(unitLeader.GetPosition(), radius, _targetHits, myEnemyLayerMask);
		if (hitCount > 0) {
			for (int i = 0; i < hitCount; i++) {
				Unit uu = _targetHits[i].GetComponent<Unit>().GetLeader();
				if (!skillTarget.Contains(uu) && uu.IsAlive()) {
					skillTarget.Add(uu);
				}
			}
		}
	}

	protected override IEnumerator ActiveSkill_Start() {
        yield return StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));
        GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ACTIVE_ROGUE_02);
        if (activeTargets.Count > 0) {
            StartCoroutine(MoveToPosition(this, activeTargets[0].GetLeaderPosition(), 0.5f));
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

    private IEnumerator MoveToPosition(Unit target, Vector3 to, float timeToMove) {
        GS.m.fxManager.Spawn(GetLeaderPosition(), FX.ROGUE_SMOKE, 0f, false);
        target.mySquad.SetClear();
        yield return new WaitForSeconds(timeToMove);
        target.mySquad.SetUnitPosition(to);
        target.mySquad.ResetColor();
        GS.m.fxManager.Spawn(GetLeaderPosition(), FX.ROGUE_02, 0f, mySquad.GetLeader().IsLeft());
        mySquad.GetProgressBar().ResetIconScale();
        // Runs after SetUnitPosition, so the area is centred on the arrival point and uses the
        // MAIN entry's range.
        GetEnemy(mySquad.mySquadInfo.activeSkillDataList[ZCV.MAIN_INDEX].range);
        if (activeTargets.Count > 0) {
            // Only the primary target takes damage; the amount comes from the ACTIVEDATA entry's
            // value.
            activeTargets[0].AddHP(-mySquad.squadInfo.GetTotalPercentDamage(mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].value), isLeader, true, LabelManager.eFONTCOLOR.SKILLDAMAGE);
        }
        if (skillTarget.Count > 0) {
            for (int i = 0; i < skillTarget.Count; i++) {
                // Every gathered squad gets the condition, including the primary target if it lies
                // in range.
                skillTarget[i].mySquad.SetCondition(mySquad.mySquadInfo.activeSkillDataList[ZCV.MAIN_INDEX].condition, mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].sec, 0, eSQUAD.MAX);
            }
        }
        if (!mySquad.IamEnemy()) {
            GS.m.gameManager.DisableActionCamera(0.5f);
        }
    }
}
