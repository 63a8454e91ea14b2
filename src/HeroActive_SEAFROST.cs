/*
 * Freezes a group of enemies centred on the healthiest one in range. UpdateActiveSkillEnemy picks
 * the living enemy leader with the highest HP, then gathers the living enemies within the skill
 * range of that leader. ActivateSkill converts the result into activeTargets and starts
 * ActiveSkill_Start. That coroutine damages the targets, scaled by the number of living units in
 * each squad, and applies a condition to every target.
 */
using System.Collections;

public class HeroActive_SEAFROST : ActiveSkill
{
	private Unit highestHPUnit;
	
	public override void Awake()
	{
		base.Awake();
		skillIndex=12;
	}
	
	protected override void UpdateActiveSkillEnemy(UnityEngine.Vector3 center, float radius)
	{
		_targetEnemyList.Clear();
		
		var num = UnityEngine.Physics2D.OverlapCircleNonAlloc(mySquad.GetLeaderPosition(), radius, _targetHits, myUnit.myEnemyLayerMask);

		if (num > 0)
		{
			highestHPUnit = null;
			float hp = 0;
			for (var index = 0; index < num; ++index)
			{
				var component = _targetHits[index].GetComponent<Unit>().GetLeader();

				if (!_targetEnemyList.Contains(component) && component.IsAlive())
					_targetEnemyList.Add(component);
			}
			
			// A strict comparison means the first leader found wins a tie. If every HP is 0 or
			// less, highestHPUnit stays null and the first list is kept.
			for (var index = 0; index < _targetEnemyList.Count; ++index)
			{
				if (hp < _targetEnemyList[index].GetHP())
				{
					hp = _targetEnemyList[index].GetHP();
					highestHPUnit = _targetEnemyList[index];
				}
			}

			if (highestHPUnit != null)
			{
				num = UnityEngine.Physics2D.OverlapCircleNonAlloc(highestHPUnit.mySquad.GetLeaderPosition(), activeSkillData.range, _targetHits, myUnit.myEnemyLayerMask);
				if (num > 0)
				{
					_targetEnemyList.Clear();
					for (var index = 0; index < num; ++index)
					{
						var component = _targetHits[index].GetComponent<Unit>().GetLeader();
		
						if (!_targetEnemyList.Contains(component) && component.IsAlive())
							_targetEnemyList.Add(component);
					}
				}
			}

		}

	}

	
	protected override IEnumerator ActiveSkill_Start()
	{
		yield return StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));
		
		if (activeTargets.Count > 0)
		{
			if (highestHPUnit != null)
				GS.m.fxManager.Spawn(highestHPUnit.GetLeaderPosition(), FX.HERO_MAGE_01, 0, mySquad.GetLeader().IsLeft());
			var damage = mySquad.squadInfo.GetTotalPercentDamage(activeSkillData.value);
			for (var i = 0; i < activeTargets.Count; ++i)
			{
				// _targetEnemyList and activeTargets are read with the same index, which keeps
				// them aligned while ActivateSkill skips no null entries.
				if (_targetEnemyList[i] != null && highestHPUnit != null)
				{
					// Damage applies only to squads with more than 2 living units, or to the
					// highest-HP squad. For example, damage 50 against 4 living units deals 200.
					// The condition that follows is applied either way.
					if(activeTargets[i].GetNumberAliveUnit() > 2 || _targetEnemyList[i] == highestHPUnit)
						activeTargets[i].AddHP(-damage * _targetEnemyList[i].mySquad.GetNumberAliveUnit(), true, true, LabelManager.eFONTCOLOR.SKILLDAMAGE);
					
					activeTargets[i].SetCondition(activeSkillData.condition, activeSkillData.sec);
				}
			}
		}
	}
	
	public override bool ActivateSkill(bool isPVPEnemy)
	{
		var result = false;
		// The sound plays on every call, including calls that find no target and return false.
		GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ACTIVE_HERO_MAGE_05_A);
		
		UpdateActiveSkillEnemy(mySquad.GetLeaderPosition(), mySquad.GetLeader().vision);

		if (_targetEnemyList.Count > 0)
		{
			activeTargets.Clear();
			for (int i = 0; i < _targetEnemyList.Count; ++i)
			{
				if (_targetEnemyList[i] != null)
				{
					activeTargets.Add(_targetEnemyList[i].mySquad);
				}
			}
			PlayActiveAnimation();
			
			if (!isPVPEnemy)
				GS.m.gameManager.EnableActionCamera(mySquad, activeTargets);
			result = true;
			
			StartCoroutine("ActiveSkill_Start");
		}
		return result;
	}
}
