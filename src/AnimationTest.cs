using UnityEngine;

public class AnimationTest : MonoBehaviour {

	private Animator[] anims;
	private ZObjectBase.eSTATE _state;
	
	// Use this for initialization
	void Start () {
		// Includes this object's own Animator; inactive children are skipped.
		anims = GetComponentsInChildren<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}	
}
