/*
 * Runs the inherited initialization, then stores and applies a uniform half scale.
 */
using UnityEngine;

public class HeroROGUE_04 : HeroROGUE_Base
{
	
	public override void Initialize(ZObjectManagerBase myManager, string strPrefab)
	{
		base.Initialize(myManager, strPrefab);
		initScale = new Vector3(0.5f, 0.5f, 0.5f);
		thisTransform.localScale = initScale;
	}

}
