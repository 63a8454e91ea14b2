/*
 * A one-shot bomb trap. The first unit seen in its trigger arms it and a click sound plays. Two
 * seconds later, every squad that has a unit within radius 1 loses a fifth of its current HP,
 * whether ally or enemy, and then the bomb explodes and deactivates itself. The readyBomb flag
 * stops repeated trigger-stay calls from starting extra countdowns while one is pending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObstacleBomb : Obstacle
{
	bool								readyBomb = false;
	/// <summary>
	/// Shared query buffer. OverlapCircleNonAlloc reports at most 50 colliders per call, so any
	/// hits beyond that are not seen.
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
		// The ally and enemy masks are queried one after the other into the same buffer, and the
		// results are merged. Hits are reduced to their leaders and deduplicated, so a squad with
		// several units in range is damaged once.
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
				// The loss scales with current HP: a squad at 500 HP loses 100.
				totalDamage = _targetEnemyList[i].mySquad.GetHP () * 0.2f;
				Debug.Log("Obstacle Bomb Damage : "+totalDamage );
				_targetEnemyList[i].mySquad.AddHP(-totalDamage, false, true,LabelManager.eFONTCOLOR.OBJECTDAMAGE);
			}
		}

		GS.m.fxManager.Spawn(transform.position, FX.BOMB_EXPLOSION);
		GS.m.soundManager.PlayEffectByType(SOUNDTYPE.BOMBTRAP);
		readyBomb = false;
		gameObject.SetActive(false);
	}
}
