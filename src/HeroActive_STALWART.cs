/*
 * Moves the hero toward the ally leader with the lowest HP ratio, then drags every enemy unit
 * within vision onto the hero and applies Stalwart to them, pointing at the hero's leader
 * transform. ActivateSkill gathers allies and either starts ActiveSkill_Start or, with no ally,
 * calls MoveFinished at once. ActiveSkill_Start moves the leader only when that ally is hurt and
 * passes MoveFinished as the arrival callback; otherwise it calls MoveFinished directly.
 * MoveFinished scans enemies from wherever the hero ends up, sets the hero's condition and starts
 * one MoveToPosition coroutine per enemy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ArabicSupport;

/// <summary>
/// 적 부대를 자기 앞으로 이동시키고, 적 부대가 다음 행동으로 공격하는 대상은 본인이 되도록 함.
/// </summary>
public class HeroActive_STALWART : ActiveSkill
{
	/// <summary>
	/// Kept by ActivateSkill so that MoveFinished, which may run later as a move callback, knows
	/// whether to turn the action camera off.
	/// </summary>
	private bool iamPVPEnemy = false;
	/// <summary>
	/// Living ally leaders within LONG_DISTANCE, excluding the hero's own leader. Sorted so the
	/// lowest HP ratio comes first.
	/// </summary>
	public List<Unit> allyList = new List<Unit>();

	public override void Awake()
	{
		base.Awake();
		
		skillIndex = (int)eHEROACTIVESKILL.STALWART;
	}

	protected void UpdateActiveSkillAlly()
	{
		allyList.Clear();

		int resultCount = Physics2D.OverlapCircleNonAlloc((Vector2)myUnit.GetLeaderPosition(), (float)Unit.LONG_DISTANCE, _targetHits, myUnit.myAllyLayerMask);
		if(resultCount > 0) {
			for(int i=0; i<resultCount; ++i) {
				Unit newTarget = _targetHits[i].GetComponent<Unit>().GetLeader();
				if(allyList.Contains(newTarget) == false && newTarget != myUnit.GetLeader() && newTarget.IsAlive()) {
					allyList.Add(newTarget);
				}
			}
		}

		// Ascending order: for ratios 0.9, 0.3 and 0.6, allyList[0] is the 0.3 ally.
		allyList.Sort(delegate(Unit x, Unit y)
		{
			if (x.GetPercentHP() > y.GetPercentHP()) {
				return 1;
			} else if (x.GetPercentHP() < y.GetPercentHP()) {
				return -1;
			} else {
				return 0;
			}
		});
	}
	
	/// <summary>
	/// Empties the list when nothing is hit. Entries are raw units, not leaders, so every hit unit
	/// is moved.
	/// </summary>
	private void RangeTarget(float radius)
	{
		int resultCount = Physics2D.OverlapCircleNonAlloc((Vector2)myUnit.GetLeaderPosition(), radius, _targetHits, myUnit.myEnemyLayerMask);
		
		_targetEnemyList.Clear();
		if(resultCount > 0) {
			for(int i=0; i<resultCount; ++i) {
				Unit target = _targetHits[i].GetComponent<Unit>();
				if(_targetEnemyList.Contains(target) == false) {
					_targetEnemyList.Add(target);
				}
			}
		}
	}

	protected override IEnumerator ActiveSkill_Start()
	{
		yield return StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));

		PlayActiveAnimation();

		GS.m.gameLayer.activeSkillGlow.Spawn(mySquad.GetLeaderPosition(), eSPAWNTYPE.DEFAULT, null);
		
		if(activeTargets.Count > 0) {
			// An ally at full ratio (1) is not approached; the hero acts from where it stands.
			if(activeTargets[0].GetPercentHP() < 1) {
				myUnit.mySquad.GetLeader().MoveIgnoreUnit(activeTargets[0].GetLeaderPosition(), MoveFinished, false);
				// The tint lasts for the move; MoveFinished sets the squad back to white.
				myUnit.mySquad.SetColor(new Color(0f, 1f, 0.54f));
			}
			else {
				MoveFinished();
			}
		}
	}

	public override bool ActivateSkill(bool isPVPEnemy)
	{
		bool isActivate = false;
		iamPVPEnemy = isPVPEnemy;
		UpdateActiveSkillAlly();
		if(allyList.Count > 0) { //어그로 표시기준	
			activeTargets.Clear();
			activeTargets.Add(allyList[0].mySquad); //히어로가 아닌 노드 대상

			if(isPVPEnemy == false) {
				GS.m.gameManager.EnableActionCamera(mySquad, activeTargets, 4);
			}

			StartCoroutine("ActiveSkill_Start");
			isActivate = true;
		}
		else { //대상자가 없을경우 공격이동도 하지 않는다
			if(isPVPEnemy == false) {
				GS.m.gameManager.EnableActionCamera(mySquad, activeTargets, 4);
			}
			// With no ally, the pull still happens at the hero's current spot, and the skill still
			// reports as activated.
			MoveFinished();

			isActivate = true;
		}

		return isActivate;
	}

	IEnumerator MoveToPosition(Unit target, Vector3 to, float timeToMove)
    {
    	float time = 0;
        while(time < 1.0f)
        {
            // time is the elapsed fraction of timeToMove. With 0.3 seconds and 1/60-second frames
            // it grows by about 0.056 per frame, so the loop ends after about 18 frames.
            time += Time.deltaTime / timeToMove;
        	// The start point is the target's squad leader position, read again every frame rather
        	// than fixed at the start.
        	target.SetPosition(Vector3.Lerp(target.mySquad.GetLeaderPosition(), to, time));
            
            yield return null;
        }

       	// On finishing, each coroutine applies Stalwart to every unit in the current
       	// _targetEnemyList, not only to its own target.
       	for(int i=0; i<_targetEnemyList.Count; ++i) {
			_targetEnemyList[i].Stalwart(myUnit.GetLeader().thisTransform, activeSkillData.sec);
		}
    }

	private void MoveFinished()
	{
		mySquad.SetColor(Color.white);
		GS.m.fxManager.Spawn(myUnit.GetLeaderPosition(), FX.HERO_GUARD_03, 0, mySquad.GetLeader().IsLeft());

		GS.m.soundManager.PlayEffectByTypeOnce(SOUNDTYPE.ACTIVE_HERO_GUARD_C); //fix : 히어로 스킬사운드변경 - 적

		RangeTarget(myUnit.vision); //이동이 끝난후 타겟을 잡는다

		if(_targetEnemyList.Count > 0) {
			// The hero's own condition is set only when at least one enemy was caught.
			mySquad.SetCondition(activeSkillData.condition, activeSkillData.sec, 0, eSQUAD.MAX);
			for(int i=0; i<_targetEnemyList.Count; ++i) {
				StartCoroutine(MoveToPosition(_targetEnemyList[i], myUnit.GetLeaderPosition(), 0.3f));
			}
		}

		if(iamPVPEnemy == false) {
			GS.m.gameManager.DisableActionCamera(1);
		}
	}
}
