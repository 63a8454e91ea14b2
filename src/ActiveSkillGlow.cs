/*
 * Plays a shrink effect on spawn: the object's scale tweens from 50 to 0.1 on X and Y, and when
 * the tween ends the object deactivates itself.
 */
using UnityEngine;

public class ActiveSkillGlow : ZObject {
	private static Vector3 finalSize = new Vector3(0.1f, 0.1f, 1.0f);
	private static Vector3 initSize = new Vector3(50.0f, 50.0f, 1.0f);
	public TweenScale tweenScale;
	private float orthSize;
	public override void Initialize(ZObjectManagerBase myManager, string strPrefab)	
	{
		base.Initialize(myManager, strPrefab);
		EventDelegate.Add(tweenScale.onFinished, OnFinished);
	}
	public override void Spawn(Vector3 position, eSPAWNTYPE spawnType, object param = null)
	{
		Vector3 screenPos = GS.m.WorldToNguiPoint(position);
		position = screenPos;

		base.Spawn(position, spawnType, param);
		this.thisTransform.localScale = initSize;
		tweenScale.from = initSize;
		tweenScale.to = finalSize;
		// Resetting first makes a reused object restart from full size instead of where its last
		// run stopped.
		tweenScale.ResetToBeginning();
		tweenScale.PlayForward();
	}
	public void OnFinished()
	{
		this.gameObject.SetActive(false);
	}
}
