/*
 * Sage active skill that needs only a current target. ActiveSkill succeeds whenever attackSquad
 * exists. After the skill pause, it spawns a looping MAGE_04 effect for FX_LOOP_TIME seconds, and
 * Attack3Sec then deals three damage pulses spread over the skill's sec value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Unit_M4_SAGE : Unit_M1_APPRENTICE
{
	private const float FX_LOOP_TIME = 2f;

	protected override IEnumerator ActiveSkill_Start()
	{
		yield return this.StartCoroutine(this.PauseWait(GameManager.SKILLFX_PAUSE_TIME));
		GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ACTIVE_MAGE_04);

		if (mySquad.attackSquad != null)
		{
			GS.m.fxManager.Spawn(mySquad.attackSquad.GetLeaderPosition(), FX.MAGE_04,FX_LOOP_TIME);
		}

		if (activeTargets.Count > 0)
		{
			this.StartCoroutine(Attack3Sec());
		}
	}

	public override bool ActiveSkill(bool isPVPEnemy)
	{
		bool canUse = false;

		useActiveSkill = true;

		activeTargets.Clear();
		if (this.mySquad.attackSquad != null)
		{
			activeTargets.Add(this.mySquad.attackSquad);
			if (isPVPEnemy == false)
			{
				GS.m.gameManager.EnableActionCamera(mySquad, activeTargets, FX_LOOP_TIME);
			}

			this.StartCoroutine(ActiveSkill_Start());
			canUse = true;
		}

		useActiveSkill = false;

		return canUse;
	}

	private	IEnumerator	Attack3Sec()
	{
		var	attackIndex = 0;
		var	canAttack = true;

		while(canAttack)
		{
			if (attackIndex == 3)
			{
				canAttack = false;
			}
			else
			{
				if (mySquad.attackSquad != null)
				{
					// Targets are gathered again on each pulse, so squads that enter or leave the
					// area between pulses are counted. A pulse is skipped if there is no current
					// target.
					this.UpdateActiveSkillEnemy(mySquad.mySquadInfo.activeSkillDataList[ZCV.MAIN_INDEX].range);

					for (int i = 0; i < this._targetEnemyList.Count; ++i)
					{
						_targetEnemyList[i].mySquad.AddHP(-mySquad.squadInfo.GetTotalPercentDamage(mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].value), true, true, LabelManager.eFONTCOLOR.SKILLDAMAGE);
					}
				}

				// Each pulse waits a third of sec. With sec 3, pulses land at about 0, 1 and 2
				// seconds, plus one extra frame per loop.
				yield return new WaitForSeconds(mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].sec/(float) 3);
				attackIndex++;
			}
			
			yield return null;
		}

		// The camera is released only for non-enemy squads, right after the third pulse's wait.
		if (mySquad.IamEnemy() == false)
		{
			GS.m.gameManager.DisableActionCamera(0f);
		}
	}
}
