/*
 * Mage active skill. It gathers targetable squads around the attacked squad's leader, enables the
 * action camera unless this is a PvP enemy, and then spawns the MAGE_02_01 cast effect. That
 * effect's callback starts ActiveSkill_Start only while GS.m.fxTempObject and a target both exist.
 * The coroutine moves the object to the target leader, pausing once, then spawns the impact effect
 * and damages every gathered squad.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Unit_M2_MAGE : Unit_M1_APPRENTICE
{
	protected override IEnumerator ActiveSkill_Start()
	{
		GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ACTIVE_MAGE_02);

		if (GS.m.fxTempObject != null && mySquad.attackSquad != null)
		{
			bool	pauseEffect = false;
			Vector3	attackSquadPos = mySquad.attackSquad.GetLeaderPosition();

			while (true)
			{
				// The destination is fixed at the start. MoveTowards never overshoots, so the
				// object reaches it and the 0.1 distance check ends the loop.
				GS.m.fxTempObject.thisTransform.position = Vector3.MoveTowards(GS.m.fxTempObject.thisTransform.position, attackSquadPos, GS.m.gameManager.amtToMove * SKILL_SPEED);
				float distance = Vector3.Distance(GS.m.fxTempObject.thisTransform.position, attackSquadPos);
				if (distance < 0.1f)
				{
					GS.m.fxTempObject.KillObject();
					break;
				}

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

				// pauseEffect makes the skill pause happen only once, after the first movement
				// step.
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
			GS.m.fxManager.Spawn(mySquad.attackSquad.GetLeaderPosition(), FX.MAGE_02_02,0,mySquad.GetLeader().IsLeft());
		}

		for (int i = 0; i < activeTargets.Count; i++)
		{
			// Checked before the damage, so only squads still untouched receive the skill
			// condition. Exact equality means a squad at 99% HP does not qualify.
			if (activeTargets[i].GetPercentHP() == 1f)
			{
				activeTargets[i].SetCondition(mySquad.mySquadInfo.activeSkillDataList[ZCV.MAIN_INDEX].condition, mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].sec, 0f);
			}
			// Every gathered squad takes percent damage based on the skill value, even if
			// fxTempObject was missing and no flight happened.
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

				if (isPVPEnemy == false)
				{
					GS.m.gameManager.EnableActionCamera(mySquad, activeTargets, 1f);
				}
				
				// Spawned after the camera is enabled. Once the cast effect completes, its
				// callback decides whether the projectile phase runs at all.
				GS.m.fxManager.SpawnDelegate(mySquad.GetLeaderPosition(), FX.MAGE_02_01, () =>
				{
					ActiveSkillFinalize();
				});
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
}
