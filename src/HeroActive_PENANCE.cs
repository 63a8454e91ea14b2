/*
 * Casts a group heal. ActivateSkill collects allies around the hero, then starts the
 * ActiveSkill_Start coroutine. After a pause, that coroutine plays the animation and effects. It
 * then passes up to activeSkillData.value of the most wounded allies, with their heal amounts, to
 * a spawned trail effect. The shared _targetEnemyList holds allies here, not enemies, and is
 * refilled on each activation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeroActive_PENANCE : ActiveSkill
{		
	public GameObject healTrail;

	private GameObject go;
	private List<float> allyAddHp;
	private bool iamPVPEnemy;
	
	int MAX_ACTIVE_TARGET = 7;
	
	// [Override] 
	public override void Awake()
	{
		// base
		base.Awake();
		
		// set info
		skillIndex = (int)eHEROACTIVESKILL.PENANCE;
	}

	// [Override] update ActiveSkillEnemy
	protected override void UpdateActiveSkillEnemy(Vector3 center, float radius)
	{
		// renewal ally list
		_targetEnemyList.Clear();
		
		// Check Army Hit - Faster GC
		int totalHits = Physics2D.OverlapCircleNonAlloc(myUnit.GetPosition(),
				radius, 
				_targetHits, 
				myUnit.myAllyLayerMask);
		
		// Gen Target List
		if( totalHits > 0 )
		{	
			for(int i = 0; i < totalHits; i++) 
			{
				// Several colliders can belong to one squad, so each hit maps to its leader and
				// the Contains check keeps one entry per leader.
				Unit unit = _targetHits[i].GetComponent<Unit>().GetLeader();
				
				// add only if not exist
				if (!_targetEnemyList.Contains(unit))
				{
					_targetEnemyList.Add( unit );
				}
			}
		}

		// Compare - by hp
		_targetEnemyList.Sort(delegate(Unit x, Unit y) { if (x.GetPercentHP() > y.GetPercentHP()) return 1; else if (x.GetPercentHP() < y.GetPercentHP()) return -1; else return 0; });
	}

	// [Override] :: 
	protected override IEnumerator ActiveSkill_Start()
	{
		// hit background
		yield return StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));

		// update animations
		PlayActiveAnimation();
		
		// effect - glow
		GS.m.gameLayer.activeSkillGlow.Spawn(mySquad.GetLeaderPosition(), eSPAWNTYPE.DEFAULT);
		GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ACTIVE_HERO_CLERIC_B);
				
		// effect - my fx
		GS.m.fxManager.Spawn(myUnit.GetLeaderPosition(), FX.HERO_HEAL_02, 0f, mySquad.GetLeader().IsLeft());
		
		// spawn trail
		List<Vector3> streamPositions = new List<Vector3>();
		allyAddHp = new List<float>();
		// Re-read from skill data on every cast, so the initial 7 is overwritten before any use.
		// For example, a value of 3 with 5 allies gives maxApply 3.
		MAX_ACTIVE_TARGET = (int) activeSkillData.value;
		int maxApply = (_targetEnemyList.Count > MAX_ACTIVE_TARGET) ? MAX_ACTIVE_TARGET : _targetEnemyList.Count;
		
		// The list is sorted by ascending percent HP, so the cap keeps the lowest-HP allies.
		for (int i = 0; i < maxApply; i++)
		{
			// The argument does not depend on i, so every target gets the same amount.
			float addupHP = myUnit.mySquad.squadInfo.GetTotalPercentDamage(activeSkillData.damage);
			
			allyAddHp.Add(addupHP);
			streamPositions.Add(_targetEnemyList[i].mySquad.GetLeaderPosition());
		}
		
		go = (GameObject) NGUITools.AddChild(gameObject, healTrail);
		go.SetActive(true);			
		go.GetComponent<HeroActive_PENANCE_FX>().StartFX(thisTransform.position, streamPositions,
			_targetEnemyList, allyAddHp, activeSkillData.range, activeSkillData.sec, activeSkillData.condition);
		
		// [CAMERA ACTION END]
		if (iamPVPEnemy == false)
			GS.m.gameManager.DisableActionCamera(1f);
	}	

	// Called By HeroObject
	public override bool ActivateSkill(bool isPVPEnemy)
	{
		bool result = false;
		// Stored so the coroutine knows later whether to disable the action camera.
		iamPVPEnemy = isPVPEnemy;
		
		UpdateActiveSkillEnemy(myUnit.GetLeaderPosition(), myUnit.vision);
		
		// when target exist
		if (_targetEnemyList.Count > 0)
		{
			activeTargets.Clear();
			for (int i = 0; i < _targetEnemyList.Count; i ++)
				activeTargets.Add((Squad) _targetEnemyList[i].mySquad);
			
			// Start ActiveSkill - Copy Squad
			if (iamPVPEnemy == false)
				GS.m.gameManager.EnableActionCamera(mySquad, activeTargets, 2.0f);
		
			StartCoroutine("ActiveSkill_Start");
			
			result = true;
		}
		
		return result;
	} 
}
