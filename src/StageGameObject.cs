/*
 * Empty MonoBehaviour whose constructor only calls the base constructor.
 */
using UnityEngine;

public class StageGameObject : MonoBehaviour {

    public StageGameObject() : base() {
    }
}
