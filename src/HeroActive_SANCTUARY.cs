/*
 * Pulses heals for allied squads around the caster and grows a circular collider with each pulse.
 * ActivateSkill starts the skill unless a run is already in progress. ActiveSkill_Start waits,
 * plays the sound and effect, and then runs CircleRadius, which sets skillFlag for the whole run
 * and clears it at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeroActive_SANCTUARY : ActiveSkill
{
	public CircleCollider2D skillCollider;
	private bool skillFlag;
	
	protected List<Unit> rangeTargetUnit = new List<Unit>();

	public override void Awake()
	{
		base.Awake();
		skillIndex=17;
	}
	
	public override void StartGame ()
	{
		base.StartGame ();
	}

	/// <summary>
	/// The center argument is ignored, and the search is made around myUnit's position. Each squad
	/// is found through its leader, and the caster's own leader and dead leaders are excluded.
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

		GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ACTIVE_HERO_CLERIC_C);
		
		GS.m.fxManager.Spawn(myUnit.GetLeaderPosition(), FX.HERO_HEAL_03, activeSkillData.sec);
		StartCoroutine(CircleRadius(activeSkillData.sec, myUnit.vision, 1));
	}

	public override bool ActivateSkill(bool isPVPEnemy)
	{
		var result = false;
		
		// skillFlag stays true while CircleRadius runs, so activating again during a run returns
		// false.
		if (!skillFlag)
		{
			if (!isPVPEnemy)
				GS.m.gameManager.EnableActionCamera(mySquad, activeTargets);
	
			StartCoroutine("ActiveSkill_Start");
			result = true;
		}
		return result;
	}
	
	private IEnumerator CircleRadius(float sec, float radius, float speed)
	{
		skillFlag = true;
		float time=0;
		myUnit.rigidbody2D.isKinematic = true;

		// The number of pulses is sec truncated. For example, sec 3.7 gives 3 pulses, and any sec
		// below 1 gives none.
		for (var i = 0; i < (int)sec; ++i)
		{
			UpdateActiveSkillEnemy(myUnit.GetLeaderPosition(), radius);
			
			if (rangeTargetUnit.Count > 0)
			{
				for (var j = 0; j < rangeTargetUnit.Count; ++j)
				{
					rangeTargetUnit[j].mySquad.AddHP(mySquad.squadInfo.GetTotalPercentDamage(activeSkillData.value),true,true,LabelManager.eFONTCOLOR.HEAL);
				}
			}
			
			// With speed 1, each pulse grows the collider from 0 to the full radius over about one
			// second before the next heal.
			while(time<1) 
			{
				time+=Time.deltaTime/speed;
				skillCollider.radius = time * radius;
				yield return null;
			}
			time = 0;
		}

		myUnit.rigidbody2D.isKinematic = false;
		// After the run, the collider shrinks back to 0.1 and the unit is no longer kinematic.
		skillCollider.radius=0.1f;
		skillFlag = false;
	}
}
