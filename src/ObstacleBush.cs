/*
 * Makes a bush that one squad leader at a time can occupy, and that plays an animation when
 * something enters it. A trigger from the leader of a warrior, guard or rogue squad marks the bush
 * occupied and hands it to that unit through SetObstacle. That unit later calls RemoveActivate,
 * which frees the bush two seconds afterwards. GetHidePosition gives the two spots a hider can
 * stand at.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObstacleBush : Obstacle {
    private const float RESET_TIME = 1f;

    public SpriteRenderer topSpriteRenderer = null;
    public Transform[] hideTransforms = null;
    public Animator anim = null;

    private Unit currentActivateTarget = null;
    private bool isOccupied = false;
    /// <summary>
    /// Counts down every frame; once it is below zero, the next trigger may restart the animation.
    /// </summary>
    private float animTimeCounter = -1f;

    /// <summary>
    /// Leaders that have occupied this bush; entries are never removed, so each leader can occupy
    /// it only once.
    /// </summary>
    private List<Unit> activatedSquad = new List<Unit>();

    public void RemoveActivate(Unit removingActivate) {
        // Only the current occupant can release the bush; calls from any other unit are ignored.
        if (isOccupied && (removingActivate == currentActivateTarget)) {
            Invoke("RemoveActivateFinal", 2f);            
        }
    }

    private void RemoveActivateFinal() {
        currentActivateTarget = null;
        isOccupied = false;
    }

    public Vector3 GetHidePosition(bool isLeft) {
        if (isLeft) {
            return hideTransforms[0].position;
        } else {
            return hideTransforms[1].position;
        }
    }

    private void Update() {
        animTimeCounter -= Time.deltaTime;
    }

    private void AnimationDone() {
        anim.enabled = false;
    }

    void Start () {
        anim.enabled = false;
        ZaxisControl(topSpriteRenderer);
    }

    protected override void OnTriggerOccured(Collider2D col) {
        // Restarts the animation at most once per RESET_TIME: triggers at 0 s and 0.4 s leave the
        // counter at 0.6, so the second trigger does not restart it.
        if (animTimeCounter < 0f) {
            animTimeCounter = RESET_TIME;
            anim.enabled = true;
        }

        if (isOccupied) {
            return;
        }
        Unit unit = col.GetComponent<Unit>();
        if (unit != null && unit.isLeader && !activatedSquad.Contains(unit)) {
            if (unit.squadType == eSQUADTYPE.WARRIOR || unit.squadType == eSQUADTYPE.GUARD || unit.squadType == eSQUADTYPE.ROGUE) {
                isOccupied = true;

                currentActivateTarget = unit;
                activatedSquad.Add(unit);
                unit.SetObstacle(obstacleType, true, this);
            }
        }
    }
}
