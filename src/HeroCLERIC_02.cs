/*
 * Runs the inherited initialization, then stores and applies a half scale on every axis.
 */
using UnityEngine;

public class HeroCLERIC_02 : HeroCLERIC_Base
{

	public override void Initialize(ZObjectManagerBase myManager, string strPrefab)
	{
		base.Initialize(myManager, strPrefab);
		initScale = new Vector3(0.5f, 0.5f, 0.5f);
		thisTransform.localScale = initScale;
	}
}
