/*
 * Carries a heal from one unit to a list of squads in order. Each frame it moves toward the
 * current squad's leader. On arrival it heals that squad by the amount at the same index, shows
 * heal effects, and moves to the next squad. After the last squad it returns itself to the
 * manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChainRecoveryFx : LongShot
{
	Unit myUnit;
	float[] addHP;
	Squad[] targets;

	int streamIndex = 0;

	const float CHAIN_SPEED = 20f;

	/// <summary>
	/// The lists are copied into arrays, so later changes to the caller's lists have no effect.
	/// addHP_ must have at least as many entries as targets_.
	/// </summary>
	public void Spawn(Unit myUnit_, List<Squad>targets_, List<float> addHP_)
	{
		myUnit = myUnit_;

		targets = new Squad[targets_.Count];
		targets_.CopyTo(targets);

		addHP = new float[addHP_.Count];
		addHP_.CopyTo(addHP);

		thisTransform.position = myUnit.GetPosition();

		streamIndex = 0;

		gameObject.SetActive(true);

		ResetData();

		_state = eSTATE.IDLE;
	}

	public override void FrameUpdate_Awake()
	{
		base.FrameUpdate_Awake();

		if (targets == null || targets.Length == 0)
			return;

		// The leader position is read again on each frame, so the heal follows a moving leader.
		Vector3 dir = Vector3.MoveTowards(GetPosition(), targets[streamIndex].GetLeaderPosition(), GS.m.gameManager.amtToMove * CHAIN_SPEED);
		thisTransform.position = dir;

		if(dir == targets[streamIndex].GetLeaderPosition())
		{ 
			targets[streamIndex].AddHP(addHP[streamIndex] ,false , true ,LabelManager.eFONTCOLOR.HEAL);
			GS.m.healFXManager.Spawn(targets[streamIndex].GetLeaderPosition(),targets[streamIndex].IamEnemy());			
			streamIndex++;

			if (streamIndex >= targets.Length)
				_myManager.KillObject(this);
		}
	}
}
