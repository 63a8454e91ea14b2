/*
 * Damages a cluster of enemies with hits that weaken along the list. UpdateActiveSkillEnemy first
 * gathers living enemy leaders within Unit.LONG_DISTANCE of the center and picks an anchor from
 * them. It then replaces the list with the living enemies within the skill range of that anchor.
 * ActivateSkill turns that list into activeTargets, and ActiveSkill_Start deals less damage to
 * each later entry.
 */
using System.Collections;

public class HeroActive_Ricochet : ActiveSkill
{
	public override void Awake()
	{
		base.Awake();
		skillIndex=10;
	}

	protected override void UpdateActiveSkillEnemy(UnityEngine.Vector3 center, float radius)
	{
		_targetEnemyList.Clear();
		
		var num = UnityEngine.Physics2D.OverlapCircleNonAlloc(center, Unit.LONG_DISTANCE, _targetHits, myUnit.myEnemyLayerMask);

		if (num > 0)
		{
			for (var index = 0; index < num; ++index)
			{
				var component = _targetHits[index].GetComponent<Unit>().GetLeader();

				if (!_targetEnemyList.Contains(component) && component.IsAlive())
					_targetEnemyList.Add(component);
			}
			
			// The comparer returns 1 when x is closer, so the list is ordered farthest first and
			// index 0 is the farthest enemy.
			_targetEnemyList.Sort(
				delegate(Unit x, Unit y) 
				{
					var xdist = UnityEngine.Vector3.Distance(center, x.GetPosition());
					var ydist = UnityEngine.Vector3.Distance(center, y.GetPosition());
					
					if (xdist < ydist) 
						return 1;
					if (xdist > ydist) 
						return -1;
					return 0;
				});
			
			if (_targetEnemyList.Count>0)
			{
				// This second query is centred on the chosen leader and uses the skill radius. If
				// it finds nothing, the first list is kept.
				num = UnityEngine.Physics2D.OverlapCircleNonAlloc(_targetEnemyList[0].GetPosition(), radius, _targetHits, myUnit.myEnemyLayerMask);
				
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

		PlayActiveAnimation();
		GS.m.gameLayer.activeSkillGlow.Spawn(mySquad.GetLeaderPosition(), eSPAWNTYPE.DEFAULT);
		GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ACTIVE_HERO_HUNTER_05_B);

		if (activeTargets.Count > 0)
		{
			var damage = mySquad.squadInfo.GetTotalPercentDamage(activeSkillData.damage);
			var reducePercent = activeSkillData.value * 0.01f;
			for (var i = 0; i < activeTargets.Count; ++i)
			{
				// For example, with value 20 the reduce step is 0.2, so the multiplier is 1.0 for
				// i=0 and 0.8 for i=1. At i=5 the multiplier reaches 0, and from then on the
				// damage is not negative and that target is skipped.
				var bounceDamage = -damage * (1 - (reducePercent * i));
				
				if (bounceDamage < 0)
				{
					GS.m.fxManager.Spawn(activeTargets[i].GetLeaderPosition(), FX.HERO_ARCHER_02, 0, mySquad.GetLeader().IsLeft());
					activeTargets[i].AddHP(bounceDamage, true, true, LabelManager.eFONTCOLOR.SKILLDAMAGE);
				}
			}
		}
	}
	
	public override bool ActivateSkill(bool isPVPEnemy)
	{
		var result = false;
		UpdateActiveSkillEnemy(mySquad.GetLeaderPosition(), activeSkillData.range);

		if (_targetEnemyList.Count > 0)
		{
			activeTargets.Clear();
			for (int i = 0; i < _targetEnemyList.Count; ++i)
				activeTargets.Add(_targetEnemyList[i].mySquad);

			if (!isPVPEnemy)
				GS.m.gameManager.EnableActionCamera(mySquad, activeTargets);
			
			StartCoroutine("ActiveSkill_Start");
			result = true;
		}
		return result;
	}
}
