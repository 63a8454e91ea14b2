/*
 * Moves a straight shot toward the target position taken at spawn, at 30 times the per-frame move
 * amount, facing the target, and finishes the attack on arrival.
 */
using UnityEngine;

public class BulletFire : LongShot
{
	public override void Spawn(Unit source, Unit target, float damage_) 
	{
		base.Spawn(source, target, damage_);
		
		RotateToTarget();
	}
	const float FIREBALL_SPEED = 30f;
	public override void FrameUpdate_Awake()
	{
		base.FrameUpdate_Awake();

		Vector3 dir = Vector3.MoveTowards(GetPosition(), destPosition, GS.m.gameManager.amtToMove * FIREBALL_SPEED);
		thisTransform.position = dir;

		if (dir == destPosition)
		{
			FinailzeAttack();
		}
	}
}
