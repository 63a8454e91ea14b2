/*
 * Links two child pads into a one-way teleport for each side. Start ranks the children by x: the
 * left pad gets index 0 and is the destination for non-ally leaders, and the right pad gets index
 * 1 and is the destination for allies. A leader is sent to the other pad only if it is an ally
 * entering index 0 or a non-ally entering index 1. After half a second the squad is placed there
 * and, if a living enemy leader is within 20 units, it is told to UseTeleport toward the nearest
 * one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObstacleTeleport : Obstacle {
	
	public ObstacleTeleportChild[]	childTeleports = null;
	private Vector3					toAllyTeleportPosition;
	private Vector3					toEnemyTeleportPosition;
    private bool readyBomb = false;
    public Vector3 targetPosition;
    /// <summary>
    /// Shared hit buffer; each overlap query records at most 50 colliders.
    /// </summary>
    private Collider2D[] _targetHits = new Collider2D[50];
    /// <summary>
    /// Filled by GetTargetEnemy and read right afterwards by MoveToPosition.
    /// </summary>
    private List<Unit> _targetEnemyList = new List<Unit>();
    private int allyLayer;

	void Start () {
		if (childTeleports == null) {
            childTeleports = GetComponentsInChildren<ObstacleTeleportChild>(); 
        }
        // Requires at least two children. Example: children at x = 5 and x = -3 give the second
        // child index 0, so -3 becomes the enemy destination and 5 the ally destination.
        if (childTeleports[0].transform.position.x < childTeleports[1].transform.position.x) {
            childTeleports[0].Initialize(this, 0);
            childTeleports[1].Initialize(this, 1);
            toEnemyTeleportPosition = childTeleports[0].transform.position;
            toAllyTeleportPosition = childTeleports[1].transform.position;
        } else {
            childTeleports[0].Initialize(this, 1);
            childTeleports[1].Initialize(this, 0);
            toAllyTeleportPosition = childTeleports[0].transform.position;
            toEnemyTeleportPosition = childTeleports[1].transform.position;
        }
        allyLayer = LayerMask.NameToLayer("Ally");
        // Zeroes z so the destinations ignore the pads' depth.
        toAllyTeleportPosition.z = 0f;
        toEnemyTeleportPosition.z = 0f;
    }

    public override void SetEnableWalkableCollider(bool enable) {
        base.SetEnableWalkableCollider(enable);
    }

    public void OnTriggerOccured(Collider2D col, int index) {
        if (!readyBomb && obstacleType == eOBSTACLE.TELEPORT) {
			Unit unit = null;
			// Assumes the collider carries a Unit; non-leader units are ignored.
			if (col.GetComponent<Unit>().isLeader) {
                unit = col.GetComponent<Unit>();
			}
            if (unit != null) {
                if ((unit.gameObject.layer == allyLayer) && (index == 0)) {
                    GS.m.gameManager.DropMeFromTarget(unit.mySquad);
                    StartCoroutine(MoveToPosition(unit, toAllyTeleportPosition, 0.5f));
                } else if ((unit.gameObject.layer != allyLayer) && (index == 1)) {
                    GS.m.gameManager.DropMeFromTarget(unit.mySquad);
                    StartCoroutine(MoveToPosition(unit, toEnemyTeleportPosition, 0.5f));
                }
            }
		}
	}

    public void GetTargetEnemy(int layerMask, Vector3 targetPos) {
        _targetEnemyList.Clear();
        // Gathers each living enemy leader within 20 units once, then sorts them nearest first.
        int hitCount = Physics2D.OverlapCircleNonAlloc(targetPos, 20f, _targetHits, layerMask);
        if (hitCount > 0) {
            for (int i = 0; i < hitCount; i++) {
                Unit uu = _targetHits[i].GetComponent<Unit>().GetLeader();
                if (!_targetEnemyList.Contains(uu) && uu.IsAlive()) {
                    _targetEnemyList.Add(uu);
                }
            }
            // Sorted by distance from targetPos.
            _targetEnemyList.Sort(delegate(Unit x, Unit y) {
                float dist1 = Vector3.Distance(targetPos, x.GetPosition());
                float dist2 = Vector3.Distance(targetPos, y.GetPosition());
                if (dist1 > dist2) {
                    return 1;
                } else if (dist1 < dist2) {
                    return -1;
                } else {
                    return 0;
                }
            });
        }
    }

    private IEnumerator MoveToPosition(Unit target, Vector3 to, float timeToMove) {
        // Clears the squad, waits timeToMove seconds, then places it; the enemy search runs from
        // the new leader position.
        target.mySquad.SetClear();
        yield return new WaitForSeconds(timeToMove);
        target.mySquad.SetUnitPosition(to);
        target.mySquad.ResetColor();
        GetTargetEnemy(target.myEnemyLayerMask, target.GetLeaderPosition());
        if (_targetEnemyList.Count > 0) {
            target.mySquad.UseTeleport(_targetEnemyList[0].GetLeaderPosition());
        }
    }
}
