// Stands in for the push manager over Google Cloud Messaging (GCMManager). There is no push service:
// Initialize, given the game's net data, registers nothing and only makes it ready.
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
