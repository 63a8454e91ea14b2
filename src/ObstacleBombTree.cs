/*
 * A one-shot tree bomb. The first unit seen in its trigger arms it and a click sound plays. Two
 * seconds later, every squad with a unit within radius 1, from either side, loses 40% of its
 * current HP. A ground-explosion particle then spawns and the object deactivates. readyBomb blocks
 * further countdowns from repeated trigger-stay calls while one is pending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObstacleBombTree : Obstacle
{
	bool								readyBomb = false;
	/// <summary>
	/// OverlapCircleNonAlloc fills at most these 50 slots per query. Colliders beyond that are
	/// ignored.
	/// </summary>
	Collider2D[]						_targetHits = new Collider2D[50];
	List<Unit>							_targetEnemyList = new List<Unit>();
		
	protected override void OnTriggerOccured(Collider2D col)
	{
		if (readyBomb == false)
		{
			Unit unit = col.GetComponent<Unit>();
			if (unit != null)
			{
				Debug.Log("OnTriggerOccured: ADDING: " + col.gameObject.name);
				StartCoroutine (HitDamage (2f));
				readyBomb = true;
			}
		}
	}
	
	void GetTargetUnit(float radius)
	{
		// Both layer masks write into this one buffer, and leaders are collected without
		// duplicates. A squad is therefore damaged once no matter how many of its units were hit,
		// and the list is cleared before each use.
		int _targetHitCount = Physics2D.OverlapCircleNonAlloc(transform.position, radius, _targetHits, GS.m.gameManager.allyLayerMask);
		if (_targetHitCount > 0)
		{
			// add objects to target list
			for (int j = 0; j < _targetHitCount; j++)
			{
				Unit leader = _targetHits[j].GetComponent<Unit>().GetLeader();
				
				if (_targetEnemyList.Contains(leader) == false)
				{
					_targetEnemyList.Add(leader);
				}
			}
		}
		
		_targetHitCount = 0;
		_targetHitCount = Physics2D.OverlapCircleNonAlloc(transform.position, radius, _targetHits, GS.m.gameManager.enemyLayerMask);
		if (_targetHitCount > 0)
		{
			// add objects to target list
			for (int j = 0; j < _targetHitCount; j++)
			{
				Unit leader = _targetHits[j].GetComponent<Unit>().GetLeader();
				
				if (_targetEnemyList.Contains(leader) == false)
				{
					_targetEnemyList.Add(leader);
				}
			}
		}
	}
	
	IEnumerator HitDamage(float time)
	{
		GS.m.soundManager.PlayEffectByType(SOUNDTYPE.BOMBTRAP_CLICK);
		yield return new WaitForSeconds(time);
		
		_targetEnemyList.Clear();
		GetTargetUnit (1f);
		float totalDamage = 0f;
		
		for (int i = 0; i < _targetEnemyList.Count; i++)
		{
			if (_targetEnemyList[i].mySquad != null)
			{
				// For example, a squad at 500 HP loses 200, leaving 300.
				totalDamage = _targetEnemyList[i].mySquad.GetHP () * 0.4f;
				Debug.Log("Obstacle Bomb Damage : "+totalDamage );
				_targetEnemyList[i].mySquad.AddHP(-totalDamage, false, true,LabelManager.eFONTCOLOR.DEFAULT);
			}
		}
		
		ZUtil.SpawnParticle(transform.position, "cfx_as/CFXM_GroundExplosion_20140609");
		GS.m.soundManager.PlayEffectByType(SOUNDTYPE.BOMBTRAP);
		readyBomb = false;
		gameObject.SetActive(false);
	}
}
