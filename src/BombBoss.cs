/*
 * Throws a boss bomb along the same kind of Bezier arc as ArrowCurve, but it starts 1 unit nearer
 * x = 0 and 0.3 units higher than the source. It plays the bomb animation while flying. When the
 * arc ends, FinailzeAttack runs once: it deals damage, straightens the rotation and plays the
 * smoke animation. A coroutine then waits 0.8 s before returning the object to its manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BombBoss : LongShot
{
	public Animator bombBoss_Anim;
	
	public override void Spawn(Unit source, Unit target, float damage_) 
	{
		base.Spawn(source, target, damage_);
		
		// Pooled objects are reused, so the once-only damage guard is cleared on every spawn.
		isAttacked = false;
		
		Vector3 startPosition = source.GetPosition();
		
		// Moves the start point toward x = 0. A source at x = 3 starts at 2, and one at x = -3
		// starts at -2.
		if(startPosition.x > 0)
		{
			startPosition.x -= 1;
		}else{
			startPosition.x += 1;
		}
		startPosition.y += 0.3f;
		Init(startPosition,target.GetPosition());
	}
		
	private void Init(Vector3 startPos, Vector3 targetObject)
	{
		bombBoss_Anim.Play("BombBoss");
		
		tempVector[0] = startPos; 

		tempVector[2] = targetObject;
			
		if(startPos.x - targetObject.x < 0)
		{
			Vector3 flippedScale = thisTransform.localScale;
			flippedScale.x = Mathf.Abs(flippedScale.x)* -1;
			thisTransform.localScale = flippedScale;
		}
		float time_ = 0;
		// Uses the same buckets as ArrowCurve. A distance of 6 gives 30, which means 1.5 s of
		// flight and a 2-unit lift.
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
		
		if(tempVector[1].y < 0)
		{
			tempVector[1].y = tempVector[1].y * -1;
		}
		
		sequence = Interpolate.NewBezier(Interpolate.Ease(Interpolate.EaseType.Linear),tempVector, time_).GetEnumerator();
	}
	
	/// <summary>
	/// This has the same signature as the non-virtual LongShot method, so it hides that method.
	/// Calls made inside BombBoss reach this version, which delays the pool return instead of
	/// killing the object at once.
	/// </summary>
	protected void FinailzeAttack()
	{
		if(myTarget.IsAlive())
		{
			myTarget.AddHP(-damage);
		}
		
		thisTransform.rotation	= Quaternion.Euler(Vector3.zero);
		bombBoss_Anim.Play("BombBoss_Smoke");
		StartCoroutine(StartKillObject());
		
	}
	
	IEnumerator StartKillObject()
	{
		yield return new WaitForSeconds(0.8f);
		_myManager.KillObject(this);
	}
	
	private IEnumerator<Vector3>  sequence;
	
	
	public override void FrameUpdate_Awake()
	{
		base.FrameUpdate_Awake();
		
		if(sequence  != null)
		{
			if( sequence.MoveNext() )
			{
				Vector3 dir = sequence.Current - thisTransform.position;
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
				// During the 0.8 s wait the enumerator stays exhausted, so every later frame comes
				// here. The flag keeps damage and smoke to a single time.
				if(!isAttacked)
				{
					isAttacked	= true;
					thisTransform.localScale = Vector3.one * 0.7f;
					FinailzeAttack();
				}
			}
		}
	}
	
	private bool isAttacked;
	private Vector3[] tempVector = new Vector3[3];
}
