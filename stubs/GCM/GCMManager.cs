// Stands in for the push plug-in's GCMManager (Google Cloud Messaging). There is no push service:
// Initialize registers nothing and only makes it ready.
using UnityEngine;

public class GCMManager : MonoBehaviour
{
	public bool isReady = false;

	public void Initialize(ZNetData netData)
	{
		UnityEngine.Debug.Log("GCMManager: no push service, nothing registered");
		isReady = true;
	}
}
