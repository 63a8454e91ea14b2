/*
 * Chooses the living enemy leader with the highest HP in vision and collects every living enemy
 * leader within activeSkillData.range of that leader's squad. After the skill pause, it deals
 * squad-size-scaled percent damage and a condition to them. UpdateActiveSkillEnemy leaves both
 * _targetEnemyList and highestHPUnit for ActiveSkill_Start. ActivateSkill copies the list's squads
 * into activeTargets, which drives the action camera and gates the damage step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ArabicSupport;

/// <summary>
/// 범위 내 적 부대원 중 가장 체력이 높은 적과 그 주변의 적에게 즉발 데미지를 입힘.
/// 남은 부대원이 2명 이하인 대상은 가장 체력이 높은 적이 아니면 데미지를 입지 않음.
/// </summary>
public class HeroActive_TERRAFLARE : ActiveSkill
{
	/// <summary>
	/// Null until a scan finds a leader with HP above 0, and left as it was when a scan hits
	/// nothing.
	/// </summary>
	private Unit highestHPUnit;

	public override void Awake()
	{
		base.Awake();
		
		skillIndex = (int)eHEROACTIVESKILL.TERRAFLARE;
	}

	protected override void UpdateActiveSkillEnemy(Vector3 center,  float radius)
	{
		_targetEnemyList.Clear();

		int resultCount = Physics2D.OverlapCircleNonAlloc((Vector2)mySquad.GetLeaderPosition(), radius, _targetHits, myUnit.myEnemyLayerMask);
		if(resultCount > 0) {
			highestHPUnit = null;
			float highestHp = 0;
			for(int i=0; i<resultCount; ++i) {
				Unit newTarget = _targetHits[i].GetComponent<Unit>().GetLeader();
				if(_targetEnemyList.Contains(newTarget) == false && newTarget.IsAlive()) {
					_targetEnemyList.Add(newTarget);
				}
			}

			for(int i=0; i<_targetEnemyList.Count; ++i) {
				// With a strict comparison from 0, a leader at 0 HP is never chosen, and on equal
				// HP the first in hit order stays.
				if(highestHp < _targetEnemyList[i].GetHP()) {
					highestHp = _targetEnemyList[i].GetHP();
					highestHPUnit = _targetEnemyList[i];
				}
			}

			//range : 범위 내 적 부대원
			if(highestHPUnit != null) {
				resultCount = Physics2D.OverlapCircleNonAlloc((Vector2)highestHPUnit.mySquad.GetLeaderPosition(), activeSkillData.range, _targetHits, myUnit.myEnemyLayerMask); 
				// If nothing lies within range of the strongest leader, the vision-wide list from
				// the first pass is kept.
				if(resultCount > 0) {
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

		GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ACTIVE_HERO_MAGE_05_B); //fix : 히어로 스킬사운드변경 - 아군
	
		if(activeTargets.Count > 0) {
			if(highestHPUnit != null) {
				GS.m.fxManager.Spawn(highestHPUnit.GetLeaderPosition(), FX.HERO_MAGE_02, 0, mySquad.GetLeader().IsLeft());
			}

			// Damage is per living unit: 60 against a squad with 4 alive deals 240.
			float damage = mySquad.squadInfo.GetTotalPercentDamage(activeSkillData.value);
			for(int i=0; i<_targetEnemyList.Count; ++i) {
				if(_targetEnemyList[i] != null) {
					if(_targetEnemyList[i].mySquad.GetNumberAliveUnit() > 2 || _targetEnemyList[i] == highestHPUnit) {
						_targetEnemyList[i].mySquad.AddHP(-damage * _targetEnemyList[i].mySquad.GetNumberAliveUnit(), true, true, LabelManager.eFONTCOLOR.SKILLDAMAGE);	
					}
					// The condition goes on every listed squad, including those spared from
					// damage.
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
