/*
 * Active skill that hits every targetable squad around the current target's leader. ActiveSkill
 * gathers those squads and starts ActiveSkill_Start. After the skill pause, that coroutine spawns
 * one effect on each of the first three targets, with a random 0.1–0.2 s gap between them. Only
 * the last effect's completion callback runs ActiveSkillFinalize, which damages all gathered
 * squads, not just the first three.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Unit_M5_WIZARD : Unit_M1_APPRENTICE
{
	public GameObject wizardFireBall;
	GameObject go;
	protected override IEnumerator ActiveSkill_Start()
	{
		yield return this.StartCoroutine(this.PauseWait(GameManager.SKILLFX_PAUSE_TIME));
		GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ACTIVE_MAGE_05);

		if (activeTargets.Count > 0)
		{
			// Caps effects at three. With 5 targets, lastFxIndex is 3 and the callback goes on
			// index 2. With 2 targets, it is 2 and the callback goes on index 1.
			int lastFxIndex = (activeTargets.Count > 3) ? 3 : activeTargets.Count;

			for (int i = 0; i < lastFxIndex; i++)
			{
				if (i < activeTargets.Count)
				{
					if (i == lastFxIndex - 1)
					{
						GS.m.fxManager.SpawnDelegate(activeTargets[i].GetLeaderPosition(), FX.MAGE_05_01, () =>
							{
								ActiveSkillFinalize();
							});
					}
					else
					{
						GS.m.fxManager.SpawnDelegate(activeTargets[i].GetLeaderPosition(), FX.MAGE_05_01, null);
					}
				}

				float randSec = Random.Range(0.1f, 0.2f);
				yield return new WaitForSeconds(randSec);
			}
		}
	}

	public override bool ActiveSkill(bool isPVPEnemy)
	{
		bool canUse = false;

		useActiveSkill = true;

		if (mySquad.attackSquad != null)
		{
			UpdateActiveSkillEnemy(mySquad.mySquadInfo.activeSkillDataList[ZCV.MAIN_INDEX].range);
			if (_targetEnemyList.Count > 0)
			{
				activeTargets.Clear();
				canUse = true;
				for (int i = 0; i < _targetEnemyList.Count; i++)
				{
					activeTargets.Add(_targetEnemyList[i].mySquad);
				}

				if (isPVPEnemy == false)
				{
					GS.m.gameManager.EnableActionCamera(mySquad, activeTargets, 1f);
				}

				this.StartCoroutine("ActiveSkill_Start");
				canUse = true;
			}
		}
		useActiveSkill = false;

		return canUse;
	}

	void ActiveSkillFinalize()
	{
		for (int i = 0; i < activeTargets.Count; i++)
		{
			if (activeTargets[i].IsAlive())
			{
				// The condition is applied before the damage, so the full-HP test sees each squad
				// as it was before this hit; exact equality means 99% HP does not qualify.
				if (activeTargets[i].GetPercentHP() == 1f)
				{
					activeTargets[i].SetCondition(mySquad.mySquadInfo.activeSkillDataList[ZCV.MAIN_INDEX].condition, mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].sec, 0f);
				}
				// Skill damage is the squad's percent damage for the skill value. It is applied to
				// each living target regardless of whether its effect was spawned.
				activeTargets[i].AddHP(-mySquad.squadInfo.GetTotalPercentDamage(mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].value), isLeader, true, LabelManager.eFONTCOLOR.SKILLDAMAGE);
			}
		}

		if (mySquad.IamEnemy() == false)
		{
			GS.m.gameManager.DisableActionCamera(0.5f);
		}
	}

	IEnumerator MoveToPosition(Vector3 from, Vector3 to, float timeToMove)
	{
		// Does nothing while go is unset. Otherwise it moves go, then deals the skill's flat
		// damage to each gathered target and destroys go after 0.1 s.
		if (go != null)
		{
			float time = 0f;
			// time is a 0–1 fraction of the trip. With timeToMove 0.5 at 60 fps, each frame adds
			// about 0.033, so the move takes about 30 frames; Lerp clamps any overshoot past 1.
			while (time < 1)
			{
				time += Time.deltaTime / timeToMove;
				if (go != null)
				{
					go.transform.position = Vector3.Lerp(from, to, time);
				}
				yield return null;
			}

			ZUtil.SpawnParticle(to, "cfx_as/CFXM3_Hit_Fire_A_Ground");

			if (_targetEnemyList.Count > 0)
			{
				for (int i = 0; i < _targetEnemyList.Count; i++)
				{
					if (this.mySquad.attackSquad != null)
					{
						_targetEnemyList[i].mySquad.AddHP(-mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].damage, isLeader, true, LabelManager.eFONTCOLOR.SKILLDAMAGE);
					}
				}
			}

			yield return new WaitForSeconds(0.1f);

			DestroyImmediate(go);
		}
	}
}
