/*
 * Finds the living enemy leader with the most HP within the hero's vision, then scans again around
 * that leader's squad and hits every living enemy leader there with percent damage scaled by squad
 * size, plus a condition. ActivateSkill runs the scan, copies the found leaders' squads into
 * activeTargets for the action camera, and starts the coroutine. ActiveSkill_Start runs after the
 * skill pause and reads _targetEnemyList and highestHPUnit as the scan left them, so the scan must
 * come first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ArabicSupport;

/// <summary>
/// 범위 내 적 중 체력이 가장 높은 대상 주변의 적 부대에게 강력한 공격을 가하고 상태이상을 부여함
/// </summary>
public class HeroActive_SKYFURY : ActiveSkill
{
	/// <summary>
	/// Set by UpdateActiveSkillEnemy and read after the pause by ActiveSkill_Start; it is not reset
	/// when the first scan hits nothing.
	/// </summary>
	private Unit highestHPUnit;

	public override void Awake()
	{
		base.Awake();
		
		skillIndex = (int)eHEROACTIVESKILL.SKYFURY;
	}

	protected override void UpdateActiveSkillEnemy(Vector3 center,  float radius)
	{
		_targetEnemyList.Clear();

		int resultCount = Physics2D.OverlapCircleNonAlloc((Vector2)mySquad.GetLeaderPosition(), radius, _targetHits, myUnit.myEnemyLayerMask);
		if(resultCount > 0) {
			// Starting at 0 with a strict comparison means only a leader with HP above 0 can be
			// chosen, and on a tie the earliest in hit order wins: with 300, 500 and 500 HP the
			// first 500 is kept.
			float highestHp = 0;
			highestHPUnit = null;
			for(int i=0; i<resultCount; ++i) {
				Unit newTarget = _targetHits[i].GetComponent<Unit>().GetLeader();
				if(_targetEnemyList.Contains(newTarget) == false && newTarget.IsAlive()) {
					_targetEnemyList.Add(newTarget);
				}
			}

			for(int i=0; i<_targetEnemyList.Count; ++i) {
				if(highestHp < _targetEnemyList[i].GetHP()) {
					highestHp = _targetEnemyList[i].GetHP();
					highestHPUnit = _targetEnemyList[i];
				}
			}

			if(highestHPUnit != null) {
				// The second scan is centred on the strongest leader's squad and uses
				// activeSkillData.range, not vision.
				resultCount = Physics2D.OverlapCircleNonAlloc((Vector2)highestHPUnit.mySquad.GetLeaderPosition(), activeSkillData.range, _targetHits, myUnit.myEnemyLayerMask);
				if(resultCount > 0) {
					// The first list is replaced only when the second scan hits something;
					// otherwise the vision-wide list stays.
					_targetEnemyList.Clear();
					for(int i=0; i<resultCount; ++i) {
						Unit newTarget = _targetHits[i].GetComponent<Unit>().GetLeader();
						if(_targetEnemyList.Contains(newTarget) == false && newTarget.IsAlive()) {
							_targetEnemyList.Add(newTarget);
						}
					}
				}
			}
		}
	}

	protected override IEnumerator ActiveSkill_Start()
	{
		yield return StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));

		PlayActiveAnimation();

		GS.m.gameLayer.activeSkillGlow.Spawn(mySquad.GetLeaderPosition(), eSPAWNTYPE.DEFAULT, null);

		GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ACTIVE_HERO_MAGE_05_C); //fix : 히어로 스킬사운드변경 - 아군
		
		if(activeTargets.Count > 0) {
			if(highestHPUnit != null) {
				GS.m.fxManager.Spawn(highestHPUnit.GetLeaderPosition(), FX.HERO_MAGE_03, 0.8f, false);
			}

			float damage = mySquad.squadInfo.GetTotalPercentDamage(activeSkillData.value);
			for(int i=0; i<_targetEnemyList.Count; ++i) {
				if(_targetEnemyList[i] != null && highestHPUnit != null) {
					// A squad with more than two living units takes damage times its living count,
					// e.g. 40 against a 5-unit squad deals 200. A squad with two or fewer takes
					// damage only if its leader is highestHPUnit, but every listed squad still
					// gets the condition.
					if(_targetEnemyList[i].mySquad.GetNumberAliveUnit() > 2 || _targetEnemyList[i] == highestHPUnit) {
						_targetEnemyList[i].mySquad.AddHP(-damage * _targetEnemyList[i].mySquad.GetNumberAliveUnit(), true, true, LabelManager.eFONTCOLOR.SKILLDAMAGE);	
					}
					_targetEnemyList[i].mySquad.SetCondition(activeSkillData.condition, activeSkillData.sec, 0, eSQUAD.MAX);
				}
			}
		}
	}

	public override bool ActivateSkill(bool isPVPEnemy)
	{
		bool isActivate = false;

		UpdateActiveSkillEnemy(mySquad.GetLeaderPosition(), myUnit.vision);
		if(_targetEnemyList.Count > 0) { //어그로 표시기준	
			activeTargets.Clear();
			for(int i=0; i<_targetEnemyList.Count; ++i) {
				if(_targetEnemyList[i] != null) {
					activeTargets.Add(_targetEnemyList[i].mySquad);
				}
			}
			
			if(isPVPEnemy == false) {
				GS.m.gameManager.EnableActionCamera(mySquad, activeTargets, 1);
			}

			isActivate = true;
			StartCoroutine("ActiveSkill_Start");
		}

		return isActivate;
	}
}
