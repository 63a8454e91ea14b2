/*
 * Strikes every enemy squad within the caster squad's range, applying damage and a condition to
 * each. ActivateSkill runs only while the squad has an attackSquad. It collects enemy leaders
 * around its own leader and starts ActiveSkill_Start. That coroutine deals the hits and starts
 * ActiveElectricFx, which spawns an effect half a second later.
 */
using System.Collections;

public class HeroActive_SHOCKWAVE : ActiveSkill
{
	private bool iamPVPEnemy;

	public override void Awake()
	{
		base.Awake();
		skillIndex=1;
	}
	
	/// <summary>
	/// Dead leaders are not filtered out here, unlike the Ricochet and Seafrost searches.
	/// </summary>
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
		GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ACTIVE_HERO_WARRIOR_04_B);

		if (activeTargets.Count > 0)
		{
			StartCoroutine(ActiveElectricFx(activeTargets[0].GetLeaderPosition()));

			for (var i = 0; i < activeTargets.Count; ++i)
			{
				// Every target takes the same damage, which is the full percent damage for value
				// and is not split among the targets.
				activeTargets[i].AddHP(-(mySquad.squadInfo.GetTotalPercentDamage(activeSkillData.value)), true, true, LabelManager.eFONTCOLOR.SKILLDAMAGE);
				activeTargets[i].SetCondition(activeSkillData.condition, activeSkillData.sec);
			}
		}

		if (!iamPVPEnemy)
			GS.m.gameManager.DisableActionCamera();
	}

	public override bool ActivateSkill(bool isPVPEnemy)
	{
		var result = false;
		iamPVPEnemy = isPVPEnemy;
		
		// With no attackSquad, nothing is searched and false is returned.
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
	/// <summary>
	/// Runs 0.5 s after the hits and spawns the effect at the caster's own leader.
	/// </summary>
	private IEnumerator ActiveElectricFx(UnityEngine.Vector3 leaderPos)
	{
		yield return new UnityEngine.WaitForSeconds(0.5f);
		
		GS.m.fxManager.Spawn(mySquad.GetLeaderPosition(), FX.HERO_WARRIOR_02, 0, mySquad.GetLeader().IsLeft());
		GS.m.gameManager.DisableActionCamera();
	}
}
