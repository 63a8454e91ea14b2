/*
 * Makes a unit that pops when touched. On start it registers one handler for touch began, moved
 * and ended. When the collider at the touch point is this unit's own, it places a particle copy
 * there and returns the unit to its manager.
 */
using UnityEngine;

public class MarinPop : Unit 
{
	public GameObject particlePrefab;

	private void TouchEnded(Vector2 position)
	{
		if (collider2D == Physics2D.OverlapPoint(position))
		{
			Debug.Log("TouchEnded: " + position);
			SpawnParticle(thisTransform.position);
			_myManager.KillObject(this);
		}
	}

	private void SpawnParticle(Vector3 position)
	{
		GameObject particle = Instantiate(particlePrefab) as GameObject;

		particle.SetActive(true);

		// Turns on the copy and each direct child. Deeper children keep their own active state.
		for (int i = 0; i < particle.transform.childCount; ++i)
		{
			particle.transform.GetChild(i).gameObject.SetActive(true);
		}

		particle.transform.position = position;
	}

	void Start()
	{
		GS.m.inputManager.AddDelegate(eINPUT.TOUCH_BEGAN, TouchEnded);
		GS.m.inputManager.AddDelegate(eINPUT.TOUCH_MOVED, TouchEnded);
		GS.m.inputManager.AddDelegate(eINPUT.TOUCH_ENDED, TouchEnded);
	}
}
