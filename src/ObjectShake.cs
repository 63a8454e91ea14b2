/*
 * Plays the assigned Animation component's default clip when PlayShake is called.
 */
using UnityEngine;

public class ObjectShake : MonoBehaviour {

	public Animation		victoryPopup;	

	public void PlayShake()
	{
		victoryPopup.Play ();
	}
}
