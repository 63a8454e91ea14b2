/*
 * Forwards trigger entries on a pad to its ObstacleTeleport, together with the index the parent
 * assigned in its Start.
 */
using UnityEngine;

public class ObstacleTeleportChild : MonoBehaviour {

    private ObstacleTeleport myManager = null;
    private int myIndex = -1;

    public void Initialize(ObstacleTeleport manager, int newIndex) {
        myManager = manager;
        myIndex = newIndex;
    }
	
	protected void OnTriggerOccured(Collider2D col) {
        // Unset until Initialize runs, so entries before then are dropped.
        if (myManager) {
            myManager.OnTriggerOccured(col, myIndex);
        }
    }

	protected void OnTriggerEnter2D(Collider2D col) {
        OnTriggerOccured(col);
    }
}
