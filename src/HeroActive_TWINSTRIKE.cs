/*
 * Targets the lowest-HP living enemy leader within LONG_DISTANCE, teleports the hero's squad onto
 * it and strikes it twice, 0.2 seconds apart, with the skill's percent damage. It also sets a
 * condition on the hero's own squad. ActivateSkill returns false at once for a phantasm squad;
 * otherwise it picks the target, enables the action camera outside PvP and starts
 * ActiveSkill_Start. That coroutine makes the target the attack squad and runs MoveToPosition.
 * MoveToPosition also spawns or clears phantasm units from passive-skill values, depending on
 * whether the squad still lives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ArabicSupport;

/// <summary>
/// 적 부대원 중 가장 체력이 낮은 부대원에게 다가가 강력한 공격을 두 번 가하고 본인에게 상태를 부여함.
/// </summary>
public class HeroActive_TWINSTRIKE : ActiveSkill
{
	/// <summary>
	/// Distinct living enemy leaders found in range; only index 0 becomes the target.
	/// </summary>
	protected List<Unit> _sortedEnemy = new List<Unit>();

	public override void Awake()
	{
		base.Awake();
		
		skillIndex = (int)eHEROACTIVESKILL.TWINSTRIKE;
	}

	protected override void UpdateActiveSkillEnemy(Vector3 center,  float radius)
	{
		_targetEnemyList.Clear();
		_sortedEnemy.Clear();
		
		int resultCount = Physics2D.OverlapCircleNonAlloc((Vector2)myUnit.GetPosition(), radius, _targetHits, myUnit.myEnemyLayerMask);
		if(resultCount > 0) {
			for(int i=0; i<resultCount; ++i) {
				Unit newTarget = _targetHits[i].GetComponent<Unit>().GetLeader();
				// 다음번 타겟이 살아있으면 리스트에 넣는다
				if(_sortedEnemy.Contains(newTarget) == false && newTarget.IsAlive()) {
					_sortedEnemy.Add(newTarget);
				}
			}

			_sortedEnemy.Sort(delegate(Unit x, Unit y)
			{
				float xHP = x.GetHP();
				float yHP = y.GetHP();
				// 체력이 낮은 대상이 앞쪽으로 오도록 정렬한다
				if (xHP > yHP) {
					return 1;
				} else if (xHP < yHP) {
					return -1;
				} else {
					return 0;
				}
			});

			for(int i=0; i<_sortedEnemy.Count; ++i) {
				Debug.Log(i + " hp: " + _sortedEnemy[i].GetHP());
			}

			if(_sortedEnemy.Count > 0) {
				// With leaders at 900, 150 and 400 HP, the 150 leader is the one added.
				_targetEnemyList.Add(_sortedEnemy[0]);
			}
		}
	}

	protected override IEnumerator ActiveSkill_Start()
	{
		yield return StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));

		if(activeTargets.Count > 0) {
			GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ACTIVE_HERO_ROGUE_A); //fix : 히어로 스킬사운드변경 - 아군

			if(activeTargets.Count > 0) {
				GS.m.gameManager.DropMeFromTarget(myUnit.mySquad);
				if(activeTargets[0].IsAlive()) {
					myUnit.mySquad.attackSquad = activeTargets[0];
				}
				// If the target died during the pause, attackSquad keeps its previous value, and
				// the move runs only if that squad is alive.
				state = eSTATE.ATTACK;
				if(myUnit.mySquad.attackSquad != null && myUnit.mySquad.attackSquad.IsAlive()) {
					StartCoroutine(MoveToPosition(myUnit, myUnit.mySquad.attackSquad.GetLeaderPosition(), 0.5f));
				}
			}
			else {
				GS.m.fxManager.Spawn(myUnit.GetLeaderPosition(), FX.ROGUE_04, 0, mySquad.GetLeader().IsLeft());
			}

		}
	}
	
	public override bool ActivateSkill(bool isPVPEnemy)
	{
		if(mySquad.isPhantasm == true) {
			return false;
		}
		
		bool isActivate = false;

		UpdateActiveSkillEnemy(myUnit.GetLeaderPosition(), (float)Unit.LONG_DISTANCE);
		if(_targetEnemyList.Count > 0) { //어그로 표시기준	
			activeTargets.Clear();
			activeTargets.Add(_targetEnemyList[0].mySquad);
			if(isPVPEnemy == false) {
				GS.m.gameManager.EnableActionCamera(mySquad, activeTargets, 1);
			}

			isActivate = true;
			StartCoroutine("ActiveSkill_Start");
		}
		
		return isActivate;
	}

	IEnumerator MoveToPosition(Unit target, Vector3 to, float timeToMove)
    {
    	GS.m.fxManager.Spawn(myUnit.GetLeaderPosition(), FX.ROGUE_SMOKE, 0, false);
    	// These IsAlive checks mean a hero that died during the pause is neither hidden nor moved,
    	// though the effects and phantasm step still run.
    	if(target.IsAlive()) {
    		target.mySquad.SetClear();
    	}

		yield return new WaitForSeconds(timeToMove);

    	if(target.IsAlive()) {
        	target.mySquad.SetUnitPosition(to);
			target.mySquad.ResetColor();
   		}

    	GS.m.fxManager.Spawn(myUnit.GetLeaderPosition(), FX.HERO_ROGUE_01, 0, mySquad.GetLeader().IsLeft());

		if(mySquad.isPhantasm == false) {
			if(mySquad.IsAlive() == true) {
				GS.m.gameManager.SpawnPhantasmUnit(mySquad.GetLeaderPosition(), mySquad.squadInfo.GetPercentHP(ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetValue(mySquad.squadInfo.passiveLevel), false),  ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetSecond(mySquad.squadInfo.passiveLevel), mySquad.squadInfo.unitType == eUNIT.BOSS);
			}
			else {
				//복사본 괴물들 일괄처분
				GS.m.gameManager.KillSpawnPhantasm(mySquad.squadInfo.unitType == eUNIT.BOSS);
			}
		}

		// Each strike computes its damage afresh from
		// GetTotalPercentDamage(activeSkillData.value). The second one lands only if the target is
		// still alive after the 0.2-second wait, so a target killed by the first hit takes no
		// second.
		if(activeTargets.Count > 0) {
			if(myUnit.IsAlive()) {
				// The hero's condition is set before the first hit, and only while the hero is
				// alive.
				myUnit.mySquad.SetCondition(activeSkillData.condition, activeSkillData.sec, 0, eSQUAD.MAX);
			}

			if(activeTargets[0].IsAlive()) {
				activeTargets[0].AddHP(-myUnit.mySquad.squadInfo.GetTotalPercentDamage(activeSkillData.value), true, true, LabelManager.eFONTCOLOR.SKILLDAMAGE);
			}

			yield return new WaitForSeconds(0.2f);
			
			if(activeTargets.Count > 0 && activeTargets[0].IsAlive()) {
				activeTargets[0].AddHP(-myUnit.mySquad.squadInfo.GetTotalPercentDamage(activeSkillData.value), true, true, LabelManager.eFONTCOLOR.SKILLDAMAGE);
			}
		}
	}
}
