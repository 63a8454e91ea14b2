/*
 * Moves a fireball straight to the target position taken at spawn, at 8 times the per-frame move
 * amount. It is raised 0.7 units above the source and turned toward the target.
 */
using UnityEngine;

public class MageFireball : LongShot
{
	const float FIREBALL_SPEED = 8f;
	public override void Spawn(Unit source, Unit target, float damage_) 
	{
		base.Spawn(source, target, damage_);
		
		RotateToTarget();
		
		// base.Spawn has already put the object at the source; this lifts it 0.7 units.
		Vector3 dir = source.GetPosition();
        dir.y += 0.7f;
		thisTransform.position = dir;

	}

	public override void FrameUpdate_Awake()
	{
		base.FrameUpdate_Awake();
		
		Vector3 dir = Vector3.MoveTowards(GetPosition() , destPosition , GS.m.gameManager.amtToMove * FIREBALL_SPEED);
		thisTransform.position = dir;
		
		if(dir == destPosition)
		{
			FinailzeAttack();
		}
	}
}
