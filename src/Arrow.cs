/*
 * Projectile that runs the base spawn and frame update, then asks its manager to remove it once
 * its y position drops below 10.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class Arrow : ZObject {

    public override void Spawn(Vector3 position, eSPAWNTYPE spawnType, object param = null)
    {
        base.Spawn(position, spawnType, param);

        if (param != null)
        {
            Unit caster = param as Unit;
        }
	}
	
	// Update is called once per frame
	public override void FrameUpdate ()
    {
        base.FrameUpdate();

        if (GetPosition().y < 10)
        {
            _myManager.KillObject(this);
        }
		
    }
}
