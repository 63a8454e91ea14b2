/*
 * Runs the inherited setup at half scale, and at game start moves the optional circle collider's
 * object onto the IgnoreAllyCollision layer before the base start logic runs.
 */
using UnityEngine;

public class HeroCLERIC_03 : HeroCLERIC_Base
{
	public CircleCollider2D		circleCol;
	
	public override void Initialize(ZObjectManagerBase myManager, string strPrefab)
	{
		base.Initialize(myManager, strPrefab);
		initScale = new Vector3(0.5f, 0.5f, 0.5f);
		thisTransform.localScale = initScale;
	}
		
	public override void StartGame()
	{
		if(circleCol!=null) {
			circleCol.gameObject.layer = LayerMask.NameToLayer("IgnoreAllyCollision");
		}
		base.StartGame();
	}
}
