/*
 * Targets the living enemy leader with the lowest HP within LONG_DISTANCE and teleports the hero's
 * squad onto it behind smoke. It then deals percent damage to that squad and spreads conditions to
 * enemy leaders within vision of the landing point. ActivateSkill does nothing for a phantasm
 * squad; otherwise it picks the target and starts ActiveSkill_Start. That coroutine waits out the
 * pause, loads the main skill data once, makes the target the attack squad and runs
 * MoveToPosition. MoveToPosition also spawns a phantasm unit from passive-skill values while the
 * squad lives, or removes the phantasms once it has died.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ArabicSupport;

/// <summary>
/// 적 부대원 중 가장 체력이 낮은 부대원에게 다가가 공격하고, 주변 적 부대에게 상태이상 부여
/// </summary>
public class HeroActive_TEARGAS : ActiveSkill
{
	/// <summary>
	/// Loaded from the XML parser on the first activation and then reused. MoveToPosition reads its
	/// condition and value, and ActiveSkill_Start sets it before starting that coroutine.
	/// </summary>
	private SkillData mainSkill = null;
	/// <summary>
	/// Distinct living enemy leaders from the last scan, ordered by HP ascending; only index 0 is
	/// used.
	/// </summary>
	protected List<Unit> _sortedEnemy = new List<Unit>();
	/// <summary>
	/// Living enemy leaders within vision of the hero's position after landing, rebuilt by
	/// GetRangeTarget.
	/// </summary>
	protected List<Unit> rangeTargetUnit = new List<Unit>();

	public override void Awake()
	{
		base.Awake();
		
		skillIndex = (int)eHEROACTIVESKILL.TEAR_GAS;
	}

	protected override void UpdateActiveSkillEnemy(Vector3 center,  float radius)
	{
		_targetEnemyList.Clear();
		_sortedEnemy.Clear();
		
		int resultCount = Physics2D.OverlapCircleNonAlloc((Vector2)myUnit.GetPosition(), radius, _targetHits, myUnit.myEnemyLayerMask);
		if(resultCount > 0) {
			for(int i=0; i<resultCount; ++i) {
				Unit newTarget = _targetHits[i].GetComponent<Unit>().GetLeader();
				if(_sortedEnemy.Contains(newTarget) == false && newTarget.IsAlive()) {
					_sortedEnemy.Add(newTarget);
				}
			}

			// Ascending HP: with leaders at 800, 120 and 450 HP, the 120 one lands at index 0 and
			// becomes the single target.
			_sortedEnemy.Sort(delegate(Unit x, Unit y)
			{
				float xHP = x.GetHP();
				float yHP = y.GetHP();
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
				_targetEnemyList.Add(_sortedEnemy[0]);
			}
		}
	}

	private void GetRangeTarget(float range)
	{
		rangeTargetUnit.Clear();
		int resultCount = Physics2D.OverlapCircleNonAlloc((Vector2)myUnit.GetPosition(), range, _targetHits, myUnit.myEnemyLayerMask);
		if(resultCount > 0) {
			for(int i=0; i<resultCount; ++i) {
				Unit newTarget = _targetHits[i].GetComponent<Unit>().GetLeader();
				if(rangeTargetUnit.Contains(newTarget) == false && newTarget.IsAlive()) {
					rangeTargetUnit.Add(newTarget);
				}
			}
		}
	}

	protected override IEnumerator ActiveSkill_Start()
	{
		yield return StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));

		if(activeTargets.Count > 0) {
			if(mainSkill == null) {
				mainSkill = ZCV.m.xmlManager.GetHeroActiveSkillParser(eHEROACTIVESKILL.TEAR_GAS).GetMainSkill();
			}

			GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ACTIVE_HERO_ROGUE_B); //fix : 히어로 스킬사운드변경 - 아군

			if(activeTargets.Count > 0) {
				GS.m.gameManager.DropMeFromTarget(myUnit.mySquad);
				if(activeTargets[0].IsAlive()) {
					myUnit.mySquad.attackSquad = activeTargets[0];
				}
				// If the target died during the pause, attackSquad keeps whatever it held before,
				// and the move only starts when that squad is alive.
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
		bool isActivate = false;
		if(mySquad.isPhantasm == false) {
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
		}
		return isActivate;
	}

	IEnumerator MoveToPosition(Unit target, Vector3 to, float timeToMove)
    {
    	GS.m.fxManager.Spawn(myUnit.GetLeaderPosition(), FX.ROGUE_SMOKE, 0, false);
    	// The squad stays hidden for timeToMove seconds. It is then placed at the target's leader
    	// position and its color restored.
    	target.mySquad.SetClear();

		yield return new WaitForSeconds(timeToMove);

       	target.mySquad.SetUnitPosition(to);
		target.mySquad.ResetColor();

    	GS.m.fxManager.Spawn(myUnit.GetLeaderPosition(), FX.HERO_ROGUE_02, 0, mySquad.GetLeader().IsLeft());

		if(mySquad.isPhantasm == false) {
			if(mySquad.IsAlive() == true) {
				// The phantasm's HP is a share of the squad's HP given by the passive skill's
				// value at the current passive level. Its duration is the passive's seconds, and
				// the boss flag is passed through.
				GS.m.gameManager.SpawnPhantasmUnit(mySquad.GetLeaderPosition(), mySquad.squadInfo.GetPercentHP(ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetValue(mySquad.squadInfo.passiveLevel), false),  ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetSecond(mySquad.squadInfo.passiveLevel), mySquad.squadInfo.unitType == eUNIT.BOSS);
			}
			else {
				//복사본 괴물들 일괄처분
				GS.m.gameManager.KillSpawnPhantasm(mySquad.squadInfo.unitType == eUNIT.BOSS);
			}
		}

		// Scanned from the hero's new position, so the area is centred where the hero landed.
		GetRangeTarget(myUnit.vision);
		
		//단일 대상 MAIN공격
		if(activeTargets.Count > 0) {
			activeTargets[0].AddHP(-myUnit.mySquad.squadInfo.GetTotalPercentDamage(activeSkillData.value), true, true, LabelManager.eFONTCOLOR.SKILLDAMAGE);
			// The hero's own squad gets the passive skill's condition at index 0, lasting the
			// passive's seconds for the current level.
			mySquad.SetCondition(ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetCondition(0), ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetSecond(mySquad.squadInfo.passiveLevel), 0, eSQUAD.MAX);
			if(rangeTargetUnit.Count > 0) {
				for(int i=0; i<rangeTargetUnit.Count; ++i) {
					// Each nearby leader gets two conditions: first the main skill's condition
					// with mainSkill.value as its time, then this skill's condition for
					// activeSkillData.sec.
					rangeTargetUnit[i].mySquad.SetCondition(mainSkill.condition, mainSkill.value, 0, eSQUAD.MAX);
					rangeTargetUnit[i].mySquad.SetCondition(activeSkillData.condition, activeSkillData.sec, 0, eSQUAD.MAX);
				}
			}
		}
	}
}
