/*
 * Keeps this object at a fixed offset from a target, using the offset measured in Start, and
 * updates it in LateUpdate. Start also finds the parent Squad. For ally hunter, cleric and mage
 * squads it also adds a hidden range cover child sized from the leader's vision.
 */
using UnityEngine;

public class ObjectFollower : ZBase 
{
	public GameObject targetOjbect;
	
	private Transform targetTransform;
	private Vector3 initPositionGap;
	
	private Squad mySquad;

	public GameObject rangeCover;
	void Start()
	{
		if(targetOjbect != null)
			targetTransform = targetOjbect.transform;
		
		if(mySquad == null)
			mySquad = transform.parent.GetComponent<Squad>();
		eSQUADTYPE myType = mySquad.GetSquadType();

		if(myType == eSQUADTYPE.HUNTER || myType == eSQUADTYPE.CLERIC || myType == eSQUADTYPE.MAGE){
			if(!mySquad.GetLeader().IamEnemy()){
				rangeCover = Instantiate(GS.m.rangeCover) as GameObject;
				if(rangeCover!=null && GS.m.rangeCover!=null){
					Transform cachedTransform = rangeCover.transform;
					cachedTransform.parent = transform;
					cachedTransform.localPosition = Vector3.zero;
					cachedTransform.localRotation = Quaternion.identity;
				}

				// Scale is vision × 0.13, so a vision of 10 gives 1.3. The Vector2 becomes a
				// Vector3 with z = 0.
				rangeCover.transform.localScale = Vector2.one * mySquad.GetLeader().vision * 1.3f * 0.1f;
				rangeCover.SetActive(false);
			}
		}

		// The offset is taken once, so later moves of this object relative to the target are
		// overwritten each frame.
		initPositionGap = thisTransform.position - targetTransform.position;
	}
	
	void LateUpdate()
	{
		if(targetOjbect != null)
		{
			Vector3 tempVector	= initPositionGap + targetTransform.position;
			thisTransform.position = tempVector;
		}
	}
}
