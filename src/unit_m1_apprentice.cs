/*
 * Ranged caster that the mage, sorcerer, sage and wizard units derive from. Its normal attack runs
 * the base attack and, if damage results, launches a fireball through a long-shot manager chosen
 * by unit type. ActiveSkill gathers targets around the attacked squad's leader and spawns a cast
 * effect. That effect's callback starts ActiveSkill_Start, which moves the shared
 * GS.m.fxTempObject to the target and then damages every gathered squad. All targeting skips dead
 * leaders and leaders under stealth, deflect or invincible.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Unit_M1_APPRENTICE : Unit
{
	public GameObject	fireBall;
	public Transform	firePositionTransfrom;

	protected readonly float SKILL_SPEED = 25f;

	public override void SetPreInitData(int newIndex, ref Unit leader)
	{
		isApprochUnit = false;
		base.SetPreInitData(newIndex, ref leader);
	}

	protected override Unit GetTargetEnemy(float radius)
	{
		Unit target = null;
		// Overwrites the shared _targetHits buffer; only the first _targetHitCount entries are
		// valid.
		_targetHitCount = Physics2D.OverlapCircleNonAlloc(thisTransform.position, radius, _targetHits, myEnemyLayerMask);
		if (_targetHitCount > 0)
		{
			// Because the start is 0 and the test is strictly greater, ties keep the first
			// candidate found. Null is returned when no candidate qualifies.
			float maxHP = 0f;
			for (int i = 0; i < _targetHitCount; i++)
			{
				Unit leader = _targetHits[i].GetComponent<Unit>().GetLeader();
				if (target != leader && leader.IsAlive() && !leader.GetCondition(eCONDITION.STEALTH) && !leader.GetCondition(eCONDITION.DEFLECT) && !leader.GetCondition(eCONDITION.INVINCIBLE))
				{
					// The HP read here is the candidate's own, so the candidate with the highest
					// HP wins.
					float hp = leader.GetHP();
					if (hp > maxHP)
					{
						maxHP = hp;
						target = leader;
					}
				}
			}
		}

		return target;
	}

	protected override void UpdateActiveSkillEnemy(float radius)
	{
		_targetEnemyList.Clear();
		// The circle is centred on the attacked squad's leader, not on this unit, so callers must
		// check that attackSquad is non-null first.
		_targetHitCount = Physics2D.OverlapCircleNonAlloc(mySquad.attackSquad.GetLeaderPosition(), radius, _targetHits, myEnemyLayerMask);
		if (_targetHitCount > 0)
		{
			for (int i = 0; i < _targetHitCount; i++)
			{
				Unit leader = _targetHits[i].GetComponent<Unit>().GetLeader();
				// Contains keeps each leader once, even when several colliders of the same squad
				// are hit.
				if (!_targetEnemyList.Contains(leader) && leader.IsAlive() && !leader.GetCondition(eCONDITION.STEALTH) && !leader.GetCondition(eCONDITION.DEFLECT) && !leader.GetCondition(eCONDITION.INVINCIBLE))
				{
					_targetEnemyList.Add(leader);
				}
			}
		}
	}

	protected override void CheckActivatePassive()
	{
		// Only non-hero, non-boss units trigger this, and only while the target leader's HP
		// fraction exceeds the passive value read as a percent. For example, a value of 70 sets
		// the threshold at 0.7: a target at 80% triggers it, but one at 70% does not.
		if (mySquad.squadInfo.unitType != eUNIT.HERO && mySquad.squadInfo.unitType != eUNIT.BOSS && mySquad.attackSquad != null
		    && mySquad.attackSquad.GetLeader().GetPercentHP() > ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetValue(mySquad.squadInfo.passiveLevel) * 0.01f)
		{
			ActivatePassive();
		}
	}

	protected override void ActivatePassive()
	{
		// Only the extra beyond normal damage is dealt. If the percent damage is 150 and the total
		// damage is 100, the target loses 50 more.
		float increaseDamage = mySquad.squadInfo.GetTotalPercentDamage(ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetDamage(mySquad.squadInfo.passiveLevel)) - mySquad.squadInfo.GetTotalDamage();
		mySquad.attackSquad.AddHP(-increaseDamage, isLeader, false, LabelManager.eFONTCOLOR.DEFAULT);
	}

	protected override void ActivateCritical()
	{
		base.ActivateCritical();

		if (mySquad.squadInfo.unitType != eUNIT.HERO && mySquad.squadInfo.unitType != eUNIT.BOSS && mySquad.attackSquad != null)
		{
			// A critical hit by a non-hero, non-boss unit also applies the passive's first
			// condition to the target, with a duration argument of 1.
			mySquad.attackSquad.SetCondition(ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetCondition(0), 1f, 0f);
		}
	}

	protected override IEnumerator ActiveSkill_Start()
	{
		bool pauseEffect = false;
		GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ACTIVE_MAGE_01);

		if (GS.m.fxTempObject != null && mySquad.attackSquad != null)
		{
			Vector3	attackSquadPos = mySquad.attackSquad.GetLeaderPosition();

			while (true)
			{
				// Step length is the shared amtToMove times SKILL_SPEED (25). The destination was
				// captured once before the loop, so a target that moves afterward is not followed.
				// MoveTowards never overshoots, so the 0.1 check always ends the loop.
				GS.m.fxTempObject.thisTransform.position = Vector3.MoveTowards(GS.m.fxTempObject.thisTransform.position, attackSquadPos, GS.m.gameManager.amtToMove * SKILL_SPEED);
				float distance = Vector3.Distance(GS.m.fxTempObject.thisTransform.position, attackSquadPos);
				if (distance < 0.1f)
				{
					GS.m.fxTempObject.KillObject();
					break;
				}

				// The direction is folded so that x ≤ 0 and z ≥ 0. Only the z component of the
				// look rotation is kept before it is assigned.
				Vector3 relativePos = mySquad.GetLeaderPosition() - GS.m.fxTempObject.thisTransform.position;
				if (relativePos.x > 0)
				{
					relativePos.x *= -1f;
				}
				if (relativePos.z < 0)
				{
					relativePos.z *= -1f;
				}
				if (relativePos != Vector3.zero)
				{
					var rotation = Quaternion.LookRotation(relativePos);
					rotation.x = 0;
					rotation.y = 0;
					rotation.z = rotation.z;

					GS.m.fxTempObject.thisTransform.rotation = rotation;
				}

				// The skill pause runs only once, after the first movement step, rather than every
				// frame.
				if (!pauseEffect)
				{
					yield return this.StartCoroutine(this.PauseWait(GameManager.SKILLFX_PAUSE_TIME));
					pauseEffect = true;
				}

				yield return new WaitForEndOfFrame();
			}
		}

		if (mySquad.attackSquad != null)
		{
			GS.m.fxManager.Spawn(mySquad.attackSquad.GetLeaderPosition(), FX.MAGE_01_02, 0, mySquad.GetLeader().IsLeft());
		}

		// Damage is applied to every squad gathered in ActiveSkill, whether or not the flight took
		// place.
		for (int i = 0; i < activeTargets.Count; i++)
		{
			activeTargets[i].AddHP(-mySquad.squadInfo.GetTotalPercentDamage(mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].value), true, true, LabelManager.eFONTCOLOR.SKILLDAMAGE);
		}
	}

	public override bool ActiveSkill(bool isPVPEnemy)
	{
		bool canUse = false;

		if (mySquad.attackSquad != null)
		{
			UpdateActiveSkillEnemy(mySquad.mySquadInfo.activeSkillDataList[ZCV.MAIN_INDEX].range);

			if (_targetEnemyList.Count > 0)
			{
				activeTargets.Clear();
				for (int i = 0; i < _targetEnemyList.Count; i++)
				{
					activeTargets.Add(_targetEnemyList[i].mySquad);
				}

				GS.m.fxManager.SpawnDelegate(mySquad.GetLeaderPosition(), FX.MAGE_01_01, () =>
				{
					ActiveSkillFinalize();
				});

				if (isPVPEnemy == false)
				{
					GS.m.gameManager.EnableActionCamera(mySquad, activeTargets, 1f);
				}

				canUse = true;
			}
		}

		return canUse;
	}

	void ActiveSkillFinalize()
	{
		if (GS.m.fxTempObject != null && mySquad.attackSquad != null)
		{
			this.StartCoroutine("ActiveSkill_Start");
		}
	}

	protected override float Attack()
	{
		float damage = 0f;

		// A deflecting target is cleared before base.Attack runs. The local copy taken next keeps
		// that null, so no fireball is launched at it.
		if (mySquad.attackSquad != null && mySquad.attackSquad.GetCondition(eCONDITION.DEFLECT))
		{
			mySquad.attackSquad = null;
		}

		Squad attackSquad = mySquad.attackSquad;
		damage = base.Attack();

		if (isLeader)
		{
			// Integer Random.Range excludes its maximum, so sound type 20, 21 or 22 plays.
			GS.m.soundManager.PlayEffectByType((SOUNDTYPE)Random.Range(20, 23));
		}

		if (attackSquad != null && damage > 0f)
		{
			if (DataInfo.IsHeroBoss(unitType))
			{
				// Heroes, and bosses on PvP stages, use the hero fireball manager. Other bosses
				// use the boss manager, and all remaining units use the plain one.
				if (unitType == eUNIT.HERO || (unitType == eUNIT.BOSS && ZCV.m.isPVPStage))
				{
					GS.m.gameManager.GetLongShotManager(eLONGSHOTMANGER.FIREBALL_HERO).Spawn(this, attackSquad.GetUnit(targetIndex), damage);
				}
				else
				{
					GS.m.gameManager.GetLongShotManager(eLONGSHOTMANGER.FIREBALL_BOSS).Spawn(this, attackSquad.GetUnit(targetIndex), damage);
				}
			}
			else
			{
				GS.m.gameManager.GetLongShotManager(eLONGSHOTMANGER.FIREBALL).Spawn(this, attackSquad.GetUnit(targetIndex), damage);
			}
		}

		return damage;
	}
}
