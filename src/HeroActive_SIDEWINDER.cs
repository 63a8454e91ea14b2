/*
 * Strikes every enemy squad within the caster squad's range, and deals double damage to squads
 * that already have the skill's condition. ActivateSkill needs an attackSquad, collects the enemy
 * leaders around its own leader, and starts ActiveSkill_Start. That coroutine applies the hits and
 * then releases the action camera.
 */
using System.Collections;

public class HeroActive_SIDEWINDER : ActiveSkill
{
	private bool iamPVPEnemy;
	
	public override void Awake()
	{
		base.Awake();
		skillIndex=0;
	}
	
	protected override void UpdateActiveSkillEnemy(UnityEngine.Vector3 center, float radius)
	{
		_targetEnemyList.Clear();
		var num = UnityEngine.Physics2D.OverlapCircleNonAlloc(center, radius, _targetHits, myUnit.myEnemyLayerMask);

		if (num > 0)
		{
			for (var index = 0; index < num; ++index)
			{
				var component = _targetHits[index].GetComponent<Unit>().GetLeader();

				if (!_targetEnemyList.Contains(component))
					_targetEnemyList.Add(component);
			}
		}
	}
	protected override IEnumerator ActiveSkill_Start()
	{
		yield return StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));
		PlayActiveAnimation();
		GS.m.gameLayer.activeSkillGlow.Spawn(mySquad.GetLeaderPosition(), eSPAWNTYPE.DEFAULT);
		GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ACTIVE_HERO_WARRIOR_04_A);

		if (activeTargets.Count > 0)
		{
			var skillDamage = mySquad.squadInfo.GetTotalPercentDamage(activeSkillData.value);
			GS.m.fxManager.Spawn(activeTargets[0].GetLeaderPosition(), FX.HERO_WARRIOR_01, 0, mySquad.GetLeader().IsLeft());
			for (var i = 0; i < activeTargets.Count; ++i)
			{
				var targetDamage = skillDamage;
				// A target that already has the condition takes double damage. For example, 120
				// skill damage becomes 240.
				if (activeTargets[i].GetCondition(activeSkillData.condition))
					targetDamage *= 2;
		
				activeTargets[i].AddHP(-targetDamage, true, true, LabelManager.eFONTCOLOR.SKILLDAMAGE);
			}
		}

		// The camera is released with a 0.8 argument, but only for the non-PvP-enemy side that
		// enabled it.
		if (!iamPVPEnemy)
			GS.m.gameManager.DisableActionCamera(0.8f);
	}

	public override bool ActivateSkill(bool isPVPEnemy)
	{
		var result = false;
		
		iamPVPEnemy = isPVPEnemy;
		
		// With no attackSquad, the skill does nothing and returns false.
		if (mySquad.attackSquad != null)
		{
			UpdateActiveSkillEnemy(mySquad.GetLeaderPosition(), mySquad.squadInfo.range);

			if (_targetEnemyList.Count > 0)
			{
				result = true;
				activeTargets.Clear();
				for (int i = 0; i < _targetEnemyList.Count; ++i)
				{
					activeTargets.Add(_targetEnemyList[i].mySquad);
				}

				if (!isPVPEnemy)
					GS.m.gameManager.EnableActionCamera(mySquad, activeTargets);
		
				StartCoroutine("ActiveSkill_Start");
			}
		}
		return result;
	}
}
