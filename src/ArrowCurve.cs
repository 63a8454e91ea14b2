/*
 * Flies a projectile along a three-point Bezier arc from the source unit to the target unit. Spawn
 * stores the attack data through the base class, then Init builds the start, raised middle and end
 * points and an enumerator over the arc. Each FrameUpdate_Awake call advances that enumerator one
 * step, turning and moving the object. When the enumerator runs out, the object is shrunk and
 * FinailzeAttack applies the damage and returns it to its manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ArrowCurve : LongShot
{
	public override void Spawn(Unit source, Unit target, float damage_) 
	{
		base.Spawn(source, target, damage_);
		
		Init(source.GetPosition(),target.GetPosition());
	}
		
	private void Init(Vector3 startPos,Vector3 targetObject)
	{
		tempVector[0] = startPos; 

		tempVector[2] = targetObject;
			
		// A target to the right of the source gets a negative x scale; otherwise the scale is left
		// as it was.
		if(startPos.x - targetObject.x < 0)
		{
			Vector3 flippedScale = thisTransform.localScale;
			flippedScale.x = Mathf.Abs(flippedScale.x)* -1;
			thisTransform.localScale = flippedScale;
		}
		float time_ = 0;
		// Distance times five picks a bucket below. For example, distance 2.5 gives 12.5, which
		// falls in the under-15 bucket: 0.7 s of flight and a 1-unit lift of the midpoint.
		time_ = Mathf.Abs(Vector3.Distance(tempVector[0],tempVector[2])) * 5;
		
		tempVector[1] = ((tempVector[0]+(tempVector[2] ))/2);
		
		if(time_ < 10f)
		{
			time_ = 0.5f;
			tempVector[1].y += 0.1f;

		}else if(time_ < 15f)
		{
			time_ = 0.7f;
			tempVector[1].y += 1f;
		}else if(time_ < 25f)
		{
			time_ = 1f;
			tempVector[1].y += 1.5f;
		}else if(time_ <= 40f)
		{
			time_ = 1.5f;
			tempVector[1].y += 2f;
		}else if(time_ > 40f)
		{
			time_ = 2f;
			tempVector[1].y += 2.5f;
		}
		
		// A midpoint still below zero is mirrored above zero, so the control point always ends at
		// a non-negative height.
		if(tempVector[1].y < 0)
		{
			tempVector[1].y = tempVector[1].y * -1;
		}
		
		sequence = Interpolate.NewBezier(Interpolate.Ease(Interpolate.EaseType.Linear),tempVector, time_).GetEnumerator();
	}



	public override void FrameUpdate_Awake()
	{
		base.FrameUpdate_Awake();
		
		if( sequence != null )
		{
			if( sequence.MoveNext() )
			{
				Vector3 dir = sequence.Current - thisTransform.position;
				// A step that lands on the current position is skipped, so LookRotation never gets
				// a zero vector.
				if( dir != Vector3.zero )
				{
					Quaternion rot = Quaternion.LookRotation( dir );
					rot.x = 0; rot.y = 0;
					thisTransform.rotation = rot;
					
					thisTransform.position = sequence.Current;
				}
			}
			else
			{
				thisTransform.localScale = Vector3.one * 0.7f;
				FinailzeAttack();
			}
		}
	}

	private IEnumerator<Vector3> sequence = null;
	private Vector3[] tempVector = new Vector3[3];
}
