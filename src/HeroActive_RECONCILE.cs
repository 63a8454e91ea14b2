/*
 * Heals nearby allied squads other than the caster's own. ActivateSkill finds allies within the
 * caster's vision and records their squads in activeTargets. It then runs ActiveSkill_Start after
 * a pause. The heal each target receives shrinks as the number of targets grows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeroActive_RECONCILE : ActiveSkill
{
	private bool iamPVPEnemy;
	
	protected List<Unit> rangeTargetUnit = new List<Unit>();

	public override void Awake()
	{
		base.Awake();
		skillIndex=15;
	}

	/// <summary>
	/// The center argument is ignored, and the search is made around myUnit's position on the ally
	/// layer. Leaders are deduplicated, and both the caster's own leader and dead leaders are left
	/// out.
	/// </summary>
	protected override void UpdateActiveSkillEnemy(Vector3 center, float radius)
	{
		rangeTargetUnit.Clear();
		
		var num = Physics2D.OverlapCircleNonAlloc(myUnit.GetPosition(), radius, _targetHits, myUnit.myAllyLayerMask);

		if (num > 0)
		{
			for (var index = 0; index < num; ++index)
			{
				var component = _targetHits[index].GetComponent<Unit>().GetLeader();

				if (!rangeTargetUnit.Contains(component) && component != myUnit.GetLeader() && component.IsAlive())
					rangeTargetUnit.Add(component);
			}
		}
	}

	protected override IEnumerator ActiveSkill_Start()
	{
		yield return StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));

		PlayActiveAnimation();
		GS.m.gameLayer.activeSkillGlow.Spawn(mySquad.GetLeaderPosition(), eSPAWNTYPE.DEFAULT);
		GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ACTIVE_HERO_CLERIC_A);
		GS.m.fxManager.Spawn(myUnit.GetLeaderPosition(), FX.HERO_HEAL_01, 0, mySquad.GetLeader().IsLeft());

		if (activeTargets.Count > 0)
		{
			// The reduction is value percent for each target. For example, with value 10 and 3
			// targets, deductValue is 0.3, so each target is healed 70% of baseHP.
			var deductValue = activeSkillData.value * activeTargets.Count * 0.01f;
			var baseHP = mySquad.squadInfo.GetPercentDamage(activeSkillData.damage);
			for (var i = 0; i < activeTargets.Count; ++i)
			{
				var percentHP = baseHP - (baseHP * deductValue);
				activeTargets[i].AddHP(percentHP, true, true, LabelManager.eFONTCOLOR.HEAL);
				activeTargets[i].SetCondition(activeSkillData.condition, activeSkillData.sec);

			}
		}

		// iamPVPEnemy is set in ActivateSkill, so the camera is released only when ActivateSkill
		// also enabled it.
		if (!iamPVPEnemy)
			GS.m.gameManager.DisableActionCamera();
	}
	
	public override bool ActivateSkill(bool isPVPEnemy)
	{
		var result = false;
		
		iamPVPEnemy = isPVPEnemy;
		
		UpdateActiveSkillEnemy(myUnit.GetLeaderPosition(), myUnit.vision);

		if (rangeTargetUnit.Count > 0)
		{
			activeTargets.Clear();
			for(int i=0;i<rangeTargetUnit.Count;++i)
				activeTargets.Add(rangeTargetUnit[i].mySquad);
			
			if (!isPVPEnemy)
				GS.m.gameManager.EnableActionCamera(mySquad, activeTargets);
			
			StartCoroutine("ActiveSkill_Start");
			result = true;
		}
		return result;
	}
}
