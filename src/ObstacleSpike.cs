/*
 * Makes spikes that keep hurting a squad while its unit stays on them. The first trigger from a
 * unit records that squad's leader and starts one CheckAndDamage coroutine for it. The coroutine
 * ends, and the leader is removed, at the first check that finds the unit no longer overlapping
 * this object. Triggers also restart the spike animation, at most once per RESET_TIME.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObstacleSpike : Obstacle {
    private const float RESET_TIME = 1f;

    public Animator anim = null;

    /// <summary>
    /// Keyed by leader, so a squad has at most one damage coroutine running at a time.
    /// </summary>
    private Dictionary<Unit, float> targetList = new Dictionary<Unit, float>();

    private float animTimeCounter = -1f;

    private void AnimationDone() {
        anim.enabled = false;
    }

    void Start () {
        anim.enabled = false;
    }

    void Update() {
        animTimeCounter -= Time.deltaTime;
    }

    private IEnumerator CheckAndDamage(Unit target) {
        int hitCount = 0;
        Collider2D[] _targetHits = new Collider2D[50];
        bool isStaying = true;

        while (isStaying) {
            yield return new WaitForSeconds(ZCV.m.xmlManager.GetObstacleParser().GetCheckTime(eOBSTACLE.SPIKE));
            isStaying = false;
            // Probes a circle with the unit's collider radius on the obstacle layer; damage
            // continues only while this spike's own object is among the hits.
            hitCount = Physics2D.OverlapCircleNonAlloc(target.GetPosition(), target.colliderRadius, _targetHits, GS.m.gameManager.obstacleLayer);
            if (hitCount > 0) {
                for (int i = 0; i < hitCount; i++) {
                    if (_targetHits[i].gameObject == gameObject) {
                        Debug.Log("AddHP: ");
                        // The parsed damage is scaled by 1/100 before being passed on: a value of
                        // 5 becomes 0.05.
                        target.AddPercentHP(ZCV.m.xmlManager.GetObstacleParser().GetDamage(eOBSTACLE.SPIKE) / 100f);
                        isStaying = true;
                    }
                }
            }
        }

        Debug.Log("CheckAndDamage: removing: " + target.gameObject.name);
        targetList.Remove(target.GetLeader());
    }

    protected override void OnTriggerOccured(Collider2D col) {
        Unit unit = col.GetComponent<Unit>();
        if (unit != null && !targetList.ContainsKey(unit.GetLeader())) {
            Debug.Log("OnTriggerOccured: ADDING: " + col.gameObject.name);
            targetList.Add(unit.GetLeader(), 1f);
            StartCoroutine(CheckAndDamage(unit));
        }
        if (animTimeCounter < 0f) {
            animTimeCounter = RESET_TIME;
            anim.enabled = true;
        }
    }
}
