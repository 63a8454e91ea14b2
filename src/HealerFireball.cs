/*
 * Moves a shot straight to the target position taken at spawn, at 10 times the per-frame move
 * amount, and finishes the attack there.
 */
using UnityEngine;

public class HealerFireball : LongShot
{

	const float FIREBALL_SPEED = 10f;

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
