/*
 * Defines the base rogue-family unit, whose active skill dashes onto the weakest enemy.
 * ActiveSkill picks the lowest-HP living enemy leader within LONG_DISTANCE, records it as the
 * attack and active target, and starts ActiveSkill_Start by name. That coroutine waits on
 * PauseWait and then runs MoveToPosition, which hides the squad, moves it to the target and deals
 * skill damage plus a condition. Subclasses replace ActiveSkill_Start and MoveToPosition and reuse
 * the targeting, passive and critical logic.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Unit_R1_THIEF : Unit {

    /// <summary>
    /// Picks the living enemy leader with the least HP around the squad leader, skipping stealthed
    /// and invincible ones, and returns null when none qualify. The strict comparison keeps the
    /// first of equal values: leaders at 80, 30 and 30 yield the first 30.
    /// </summary>
    protected override Unit GetTargetEnemy(float radius) {
        Unit retValue = null;

        _targetHitCount = Physics2D.OverlapCircleNonAlloc(mySquad.GetLeaderPosition(), radius, _targetHits, myEnemyLayerMask);
        if (_targetHitCount > 0) {
            float minLife = float.PositiveInfinity;
            for (int i = 0; i < _targetHitCount; i++) {
                Unit uu = _targetHits[i].GetComponent<Unit>().GetLeader();
                if ((retValue != uu) && uu.IsAlive()) {
                    if (!uu.GetCondition(eCONDITION.STEALTH) && !uu.GetCondition(eCONDITION.INVINCIBLE)) {
                        float hp = uu.GetHP();
                        if (hp < minLife) {
                            minLife = hp;
                            retValue = uu;
                        }
                    }
                }
            }
        }
        return retValue;
    }

	/// <summary>
	/// Fills _targetEnemyList with distinct living enemy leaders near unitLeader, lowest HP first.
	/// Unlike GetTargetEnemy, it keeps stealthed and invincible leaders. List.Sort is unstable, so
	/// the order of equal-HP entries is not fixed.
	/// </summary>
	protected override void UpdateActiveSkillEnemy(float radius) {
		_targetEnemyList.Clear();
		int hitCount = Physics2D.OverlapCircleNonAlloc(unitLeader.GetPosition(), radius, _targetHits, myEnemyLayerMask);
		if (hitCount > 0) {
			for (int i = 0; i < hitCount; i++) {
				Unit uu = _targetHits[i].GetComponent<Unit>().GetLeader();
				if (!_targetEnemyList.Contains(uu) && uu.IsAlive()) {
					_targetEnemyList.Add(uu);
				}
			}
			_targetEnemyList.Sort(delegate(Unit x, Unit y) {
				float hpX = x.GetHP();
				float hpY = y.GetHP();
				if (hpX > hpY) {
					return 1;
				} else if (hpX < hpY) {
					return -1;
				} else {
					return 0;
				}
			});
		}
	}

	protected override IEnumerator ActiveSkill_Start() {
        yield return StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));
        GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ACTIVE_ROGUE_01);
        // The landing spot is read here, after the pause, from the target leader's current
        // position.
        if (activeTargets.Count > 0) {
            StartCoroutine(MoveToPosition(this, activeTargets[0].GetLeaderPosition(), 0.5f));
        }
	}

    private IEnumerator MoveToPosition(Unit target, Vector3 to, float timeToMove) {
        // Smoke goes off at the departure point; the skill effect below plays at the arrival
        // point.
        GS.m.fxManager.Spawn(GetLeaderPosition(), FX.ROGUE_SMOKE, 0f, false);
        target.mySquad.SetClear();
        yield return new WaitForSeconds(timeToMove);
        target.mySquad.SetUnitPosition(to);
        target.mySquad.ResetColor();
        GS.m.fxManager.Spawn(GetLeaderPosition(), FX.ROGUE_01, 0f, mySquad.GetLeader().IsLeft());
        mySquad.GetProgressBar().ResetIconScale();
        if (activeTargets.Count > 0) {
            // Damage comes from the ACTIVEDATA entry's value; the condition type comes from the
            // MAIN entry and its duration from the ACTIVEDATA entry.
            activeTargets[0].AddHP(-mySquad.squadInfo.GetTotalPercentDamage(mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].value), true, true, LabelManager.eFONTCOLOR.SKILLDAMAGE);
            activeTargets[0].SetCondition(mySquad.mySquadInfo.activeSkillDataList[ZCV.MAIN_INDEX].condition, mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].sec, 0, eSQUAD.MAX);
        }
        if (!mySquad.IamEnemy()) {
            GS.m.gameManager.DisableActionCamera(0.5f);
        }
    }

    public override bool ActiveSkill(bool isPVPEnemy) {
        bool retValue = false;
        // Raised only for the span of this call.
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
            // activeTargets must be filled before this starts, since the coroutine reads entry 0.
            StartCoroutine("ActiveSkill_Start");
            retValue = true;
        }
        useActiveSkill = false;
        return retValue;
    }

    protected override void CheckActivatePassive() {
        if (mySquad.squadInfo.unitType != eUNIT.HERO && mySquad.squadInfo.unitType != eUNIT.BOSS) {
            if (mySquad.attackSquad != null) {
                // The passive value is a percent: 30 gives a 0.3 threshold, so the passive fires
                // once the attacked leader is at or below that share of its HP.
                if (mySquad.attackSquad.GetLeader().GetPercentHP() <= (ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetValue(mySquad.squadInfo.passiveLevel) * 0.01f)) {
                    ActivatePassive();
                }
            }
        }
    }

    protected override void ActivateCritical() {
        base.ActivateCritical();
        if (mySquad.squadInfo.unitType != eUNIT.HERO && mySquad.squadInfo.unitType != eUNIT.BOSS) {
            if (mySquad.attackSquad != null) {
                mySquad.attackSquad.SetCondition(ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetCondition(0), ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetSecond(mySquad.squadInfo.passiveLevel), 0, eSQUAD.MAX);
            }
        }
    }

    protected override void ActivatePassive() {
        if (mySquad.attackSquad != null) {
			// Deals only the excess of the passive's percent damage over normal damage: 150
			// against 100 gives 50.
			float dmg = (float)mySquad.squadInfo.GetTotalPercentDamage(ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetDamage(mySquad.squadInfo.passiveLevel)) - mySquad.squadInfo.GetTotalDamage();
            mySquad.attackSquad.AddHP(-dmg, isLeader, false, LabelManager.eFONTCOLOR.DEFAULT);
        }
    }

    protected override float Attack() {
        float retValue = base.Attack();

        if (isLeader) {
            // Random.Range with ints excludes the upper bound, so this plays ATTACK_SWORD_01 or
            // the next sound type.
            GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ATTACK_SWORD_01 + Random.Range(0, 2));
        }

        return retValue;
    }
}
