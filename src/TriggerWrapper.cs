/*
 * Forwards animation callbacks raised on this object to the Unit found two parents up. Calls are
 * dropped when no Unit was found, and the attack callback does nothing.
 */
using UnityEngine;

public class TriggerWrapper : MonoBehaviour
{
    private Transform thisTransform;
    private Unit parentUnit;

    // Use this for initialization
    void Start ()
    {
        this.thisTransform = this.transform;
        this.parentUnit = this.thisTransform.parent.parent.GetComponent<Unit>();
    }

	private void AnimationDone_Die()
	{
		if (this.parentUnit != null)
		{
			this.parentUnit.AnimationDone_Die();
		}
	}

	private void AnimationDone_Attack()
	{
	}
	
	private void AnimationDone_Active1()
	{
		if (this.parentUnit != null)
		{
			this.parentUnit.AnimationDone_Active1();
		}
	}
	
	private void AnimationDone_Active2()
	{
		if (this.parentUnit != null)
		{
			this.parentUnit.AnimationDone_Active2();
		}
	}
}
