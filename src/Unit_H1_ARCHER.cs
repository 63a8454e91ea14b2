/*
 * Ranged unit behaviour that hunter, ranger, musketeer and sniper build on. Regular attacks are
 * scheduled with Invoke; after base.Attack returns damage, a projectile is spawned from a
 * long-shot manager chosen by unit type and star level. ActiveSkill picks targets through
 * UpdateActiveSkillEnemy, fills activeTargets with squads and starts the ActiveSkill_Start
 * coroutine, which subclasses replace. The passive is a random roll that hits the farthest valid
 * enemy in range, and criticals add a timed condition to the attacked squad.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Unit_H1_ARCHER : Unit
{
	public GameObject arrowArcher;
	public SpriteRenderer arrowSprite;

	Vector3 testObject;

	public override void SetPreInitData(int newIndex, ref Unit leader)
	{
		// Cleared before the base call so the base setup already sees the value as false.
		isApprochUnit = false;
		base.SetPreInitData(newIndex,ref leader);
	}

#region Skill
	protected override IEnumerator ActiveSkill_Start() {
		yield return StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));
	
		GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ACTIVE_HUNTER_01);
		
		if (activeTargets.Count > 0)
		{
			GS.m.fxManager.Spawn(activeTargets[0].GetLeaderPosition(), FX.ARCHER_01, 0, mySquad.GetLeader().IsLeft());
			
			// Damage is the squad's total percent damage using the active skill's value field,
			// shown with the skill-damage label colour.
			activeTargets[0].AddHP(-mySquad.squadInfo.GetTotalPercentDamage(mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].value), true, true, LabelManager.eFONTCOLOR.SKILLDAMAGE );
		}
	}
	
	protected override void UpdateActiveSkillEnemy(float radius)
	{
		_targetEnemyList.Clear();
		
		int count = Physics2D.OverlapCircleNonAlloc(GetLeaderPosition(), radius, _targetHits, myEnemyLayerMask);
		if ( count > 0 )
		{
			for ( int i = 0 ; i < count ; ++i )
			{
				Unit u = _targetHits[i].GetComponent<Unit>().GetLeader();
				if(!_targetEnemyList.Contains(u) && u.IsAlive())
				{
					_targetEnemyList.Add(u);
				}
			}
			// 타겟 리스트를 거리순으로 정렬
			_targetEnemyList.Sort((Unit x, Unit y)=> 
			{
				float distanceX = Vector3.Distance(GetLeaderPosition(), x.GetPosition());
				float distanceY = Vector3.Distance(GetLeaderPosition(), y.GetPosition());
				// Returning 1 when x is closer puts nearer units later, so the list ends up
				// farthest first. With distances 3 and 8, the unit at 8 becomes index 0.
				if(distanceX < distanceY)
				{
					return 1;
				}
				else if(distanceX > distanceY)
				{
					return -1;
				}
				return 0;
			});
		}
	}

	public override bool ActiveSkill(bool isPVPEnemy)
	{
		bool retValue =false;

		UpdateActiveSkillEnemy(LONG_DISTANCE);		// 타겟 셋팅
		if (_targetEnemyList.Count>0)
		{
			activeTargets.Clear();
			activeTargets.Add( _targetEnemyList[0].mySquad);		// 첫 번째 타겟
			
			if (isPVPEnemy == false)
				GS.m.gameManager.EnableActionCamera(mySquad, activeTargets, 1f );	// 액션카메라 활성화

			StartCoroutine("ActiveSkill_Start");
			retValue = true;
		}
		
		return retValue;
	}
	
	protected override void CheckActivatePassive()
	{
		// Rolls the passive's per-level value against 100; only a success runs ActivatePassive.
		if (ZUtil.IsRandSuccess(ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetValue(mySquad.squadInfo.passiveLevel),100f) == true)
		{
			ActivatePassive();
		}
	}
	
	protected override void ActivatePassive()	//관통
	{
		// Needs a current attack target, and is skipped when this squad is itself a hero or boss.
		if( mySquad.attackSquad !=null && mySquad.squadInfo.unitType != eUNIT.HERO &&  mySquad.squadInfo.unitType != eUNIT.BOSS)
		{
			Unit newUnit =GetTargetPassive( ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetRange(0));
			if(newUnit!=null)
			{
				newUnit.AddHP(-mySquad.GetUnitDamage());
			}
		}
	}
	
	protected override void ActivateCritical()		//치명타
	{
		base.ActivateCritical();
		if( mySquad.attackSquad !=null && mySquad.squadInfo.unitType != eUNIT.HERO &&  mySquad.squadInfo.unitType != eUNIT.BOSS)
		{
			// After the base critical, the attacked squad gets the passive's first condition for
			// the per-level duration from GetSecond.
			mySquad.attackSquad.SetCondition( ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetCondition(0),  ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetSecond(mySquad.squadInfo.passiveLevel),0f,eSQUAD.MAX);
		}
	}
	//가장 먼 타겟 받아오기- 관통스킬 범위 내의 적중 가장 멀리있는 타겟을 얻어온다
	Unit GetTargetPassive(float radius)
	{
		Unit retUnit = null;
		// The circle is centred on this unit's transform, while distances are measured from the
		// leader. The hits are shared through _targetHitCount and _targetHits.
		_targetHitCount = Physics2D.OverlapCircleNonAlloc(thisTransform.position, radius, _targetHits, myEnemyLayerMask);
		if ( _targetHitCount > 0 )
		{
			float distance = 0f;
			for ( int i = 0 ; i < _targetHitCount ; ++i )
			{
				Unit u = _targetHits[i].GetComponent<Unit>().GetLeader();
				// Dead, stealthed, deflecting and invincible leaders are skipped. Because distance
				// starts at 0, the farthest remaining leader wins, and null is returned when none
				// qualify.
				if ( retUnit != u && u.IsAlive() && !u.GetCondition(eCONDITION.STEALTH) && !u.GetCondition(eCONDITION.DEFLECT)&& !u.GetCondition(eCONDITION.INVINCIBLE))
				{
					float targetDistance = Vector3.Distance(unitLeader.GetPosition(), u.GetPosition());
					if(targetDistance > distance)
					{
						distance = targetDistance;
						retUnit = u;
					}
				}
			}
		}
		
		return retUnit;
	}
	protected override Unit GetTargetEnemy(float radius)
	{
		Unit retUnit = null;
		// Same rule as GetTargetPassive: the regular attack also aims at the farthest valid enemy
		// leader in the radius.
		_targetHitCount = Physics2D.OverlapCircleNonAlloc(thisTransform.position, radius, _targetHits, myEnemyLayerMask);
		if ( _targetHitCount > 0 )
		{
			float distance = 0f;
			for ( int i = 0 ; i < _targetHitCount ; ++i )
			{
				Unit u = _targetHits[i].GetComponent<Unit>().GetLeader();
				if ( retUnit != u && u.IsAlive() && !u.GetCondition(eCONDITION.STEALTH) && !u.GetCondition(eCONDITION.DEFLECT)&& !u.GetCondition(eCONDITION.INVINCIBLE))
				{
					float targetDistance = Vector3.Distance(unitLeader.GetPosition(), u.GetPosition());
					if(targetDistance > distance)
					{
						distance = targetDistance;
						retUnit = u;
					}
				}
			}
		}
		
		return retUnit;
	}
	
	protected override void FrameUpdate_Attack()
	{
		if ( !isAttacking )
		{
			isAttacking = true;
			
			// The first shot waits attackStartGapAdder when it is set, otherwise a full
			// ATTACK_CYCLE_TIME. The gap is then zeroed so later cycles use the full cycle, and
			// isAttacking stops a second Invoke from being queued meanwhile.
			if ( attackStartGapAdder == 0f )
			{
				Invoke("Attack", ATTACK_CYCLE_TIME);
			}
			else
			{
				Invoke("Attack", attackStartGapAdder);
			}
			
			attackStartGapAdder = 0f;
		}
	}
		
	protected override float Attack()
	{
		float input =0f;
		//타겟이 디플렉트 상태이면 타겟 안잡도록
		if( mySquad.attackSquad !=null && mySquad.attackSquad.GetCondition(eCONDITION.DEFLECT))
		{
			// Dropping a deflecting target here leaves tempSquad null, so no projectile is fired
			// this cycle.
			mySquad.attackSquad = null;
		}
		// Held locally so the projectile goes to the squad that was targeted when this attack
		// started.
		Squad tempSquad = mySquad.attackSquad;

		input =base.Attack();
		
		if (tempSquad != null && input > 0f)
		{
			if(  DataInfo.IsHeroBoss(unitType)) 
			{
				// Checks run in order: a boss outside PVP throws a bomb, a hero or boss above two
				// stars fires a hero bullet, and other heroes and bosses shoot arrows. Among the
				// rest, musketeers and snipers fire bullets and everyone else shoots arrows.
				if(unitType ==  eUNIT.BOSS && ZCV.m.isPVPStage ==false)
				{
					GS.m.gameManager.GetLongShotManager(eLONGSHOTMANGER.BOMB_BOSS).Spawn(this, tempSquad.GetUnit(targetIndex), input);
				}
				else if((int)mySquad.squadInfo.star >2)
				{
					GS.m.gameManager.GetLongShotManager(eLONGSHOTMANGER.BULLET_HERO).Spawn(this, tempSquad.GetUnit(targetIndex), input);
					// Integer Random.Range excludes its upper bound, so the +1 lets both
					// STARGRAZER sounds play. Only the leader plays a sound.
					if(isLeader == true) GS.m.soundManager.PlayEffectByType((SOUNDTYPE)Random.Range((int)SOUNDTYPE.STARGRAZER_01,(int)SOUNDTYPE.STARGRAZER_02+1));
				}
				else
				{
					GS.m.gameManager.GetLongShotManager(eLONGSHOTMANGER.ARROW).Spawn(this, tempSquad.GetUnit(targetIndex), input);
					// The upper bound STARGRAZER_01 is excluded, so this picks from ARCHER_01 up
					// to the sound just before it.
					if(isLeader == true) GS.m.soundManager.PlayEffectByType((SOUNDTYPE)Random.Range((int)SOUNDTYPE.ARCHER_01,(int)SOUNDTYPE.STARGRAZER_01));
				}
			}
			else if(mySquad.squadInfo.squad ==eSQUAD.H4_MUSKETEER || mySquad.squadInfo.squad ==eSQUAD.H5_SNIPER)
			{
				GS.m.gameManager.GetLongShotManager(eLONGSHOTMANGER.BULLET).Spawn(this, tempSquad.GetUnit(targetIndex), input);
				if(isLeader == true) GS.m.soundManager.PlayEffectByType((SOUNDTYPE)Random.Range((int)SOUNDTYPE.STARGRAZER_01,(int)SOUNDTYPE.STARGRAZER_02+1));
			}
			else
			{
				GS.m.gameManager.GetLongShotManager(eLONGSHOTMANGER.ARROW).Spawn(this, tempSquad.GetUnit(targetIndex), input);
				if(isLeader == true) GS.m.soundManager.PlayEffectByType((SOUNDTYPE)Random.Range((int)SOUNDTYPE.ARCHER_01,(int)SOUNDTYPE.STARGRAZER_01));
			}
		}
		
		return input;
	}

#endregion
}
