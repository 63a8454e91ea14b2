/*
 * Holds the shared state of a projectile: source, target, damage and the target position taken at
 * spawn. It turns the sprite toward the target. FinailzeAttack deals damage only to a target that
 * is still alive, then returns the object to its manager.
 */
using UnityEngine;

public class LongShot : ZObject
{
	protected Unit mySource;
	protected Unit myTarget;

	protected Vector3 destPosition;
    protected float damage;
	
	protected void RotateToTarget()
	{
		
		Vector3 scaleVector3 = thisTransform.localScale;
		
		// A target to the right gives an x scale of -1, otherwise +1, which overwrites any earlier
		// x scale.
		if(mySource.GetPosition().x - myTarget.GetPosition().x < 0)
		{
			scaleVector3.x = -1f;
		}
		else
		{
			scaleVector3.x = 1f;
		}
		
		thisTransform.localScale = scaleVector3;
		
		Vector3 dir = myTarget.GetPosition() - mySource.GetPosition();
        Quaternion rot = Quaternion.LookRotation(dir);

        rot.x = 0; rot.y = 0;

		thisTransform.rotation = rot;
	}
	
    public virtual void Spawn(Unit source, Unit target, float damage_)
    {
		mySource = source;
        myTarget = target;
		// This is a snapshot. Straight shots fly to where the target stood at spawn, not to where
		// it is later.
		destPosition = myTarget.GetPosition();
        damage = damage_;

        base.Spawn( mySource.GetPosition(), eSPAWNTYPE.DEFAULT );
    }

	protected void FinailzeAttack()
	{
		if(myTarget.IsAlive())
		{
			myTarget.AddHP(-damage);
		}			
		_myManager.KillObject(this);
	}
}
