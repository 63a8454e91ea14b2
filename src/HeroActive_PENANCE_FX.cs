/*
 * Moves this object along a chain of positions, one segment at a time, and heals each squad as it
 * arrives at that squad's position. StartFX copies the positions, units and heal amounts into
 * arrays and then starts a repeating timer. On each tick, FxInit starts a MoveToPosition coroutine
 * for the current segment. When a move finishes, MoveToPosition heals the unit's squad, applies a
 * condition to enemy squads near that squad's leader, and advances the shared index. Once the
 * index passes the last position, the object destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeroActive_PENANCE_FX : MonoBehaviour
{
    /// <summary>
    /// Positions, units and heal amounts are parallel arrays that share streamPosCloneIndex, so
    /// entry i of each belongs to the same hop.
    /// </summary>
    private Vector3[] streamPosClone;
    private Vector3 startPosition;
    private Unit[] streamHPClone;
    private int streamPosCloneIndex;
    
    private float[] addHP;

    private int enemyLayer;
    
    private float targetRadius;
    private float targetDuration;
    private eCONDITION targetCondition;
    
    private List<Unit> rangeTargetUnit = new List<Unit>();
    /// <summary>
    /// The query never reports more than 10 colliders, because OverlapCircleNonAlloc fills at most
    /// this buffer's length.
    /// </summary>
    private Collider2D[] _targetHits = new Collider2D[10];

    /// <summary>
    /// Fills rangeTargetUnit with the leaders of squads on the enemy layer inside the circle.
    /// Several colliders of one squad collapse to one entry because each hit is reduced to its
    /// leader before the duplicate check.
    /// </summary>
    private void UpdateActiveSkillEnemy(Vector3 pos, float radius)
    {
        rangeTargetUnit.Clear();
		
		var num = Physics2D.OverlapCircleNonAlloc(pos, radius, _targetHits, enemyLayer);

		if (num > 0)
		{
			for (var index = 0; index < num; ++index)
			{
				var component = _targetHits[index].GetComponent<Unit>().GetLeader();

				if (!rangeTargetUnit.Contains(component))
					rangeTargetUnit.Add(component);
			}
		}
    }
    
    /// <summary>
    /// The caller's lists are copied into arrays, so changes made to those lists after this call do
    /// not affect the chain.
    /// </summary>
    public void StartFX(Vector3 startPos, List<Vector3> unitPos, List<Unit> unitHP, List<float> _addHP, float radius, float duration, eCONDITION condition)
    {
        streamPosClone = new Vector3[unitPos.Count];
        streamHPClone = new Unit[unitHP.Count];
        addHP = new float[_addHP.Count];
        
        targetRadius = radius;
        targetDuration = duration;
        targetCondition = condition;
        
        unitHP.CopyTo(streamHPClone);
        unitPos.CopyTo(streamPosClone);
        _addHP.CopyTo(addHP);

        startPosition = startPos;

        // The enemy layer is read from the first unit, so unitHP must not be empty.
        enemyLayer = unitHP[0].myEnemyLayerMask;
        
        streamPosCloneIndex = 0;

        // FxInit first runs after 0.2 s and then repeats every 0.2 s until FxInit destroys the
        // object.
        InvokeRepeating("FxInit", 0.2f, 0.2f);
    }
    
    
    private void FxInit()
    {
        if (streamPosCloneIndex >= streamPosClone.Length)
        {
            CancelInvoke("StartFX");
            DestroyImmediate(gameObject);
            return;
        }

        // The first hop starts from startPosition, and every later hop starts from the previous
        // position in the chain.
        if (streamPosCloneIndex == 0)
        {
            StartCoroutine(MoveToPosition(startPosition, streamPosClone[streamPosCloneIndex], 0.3f));
        }
        else
        {
            StartCoroutine(MoveToPosition(streamPosClone[streamPosCloneIndex-1], streamPosClone[streamPosCloneIndex], 0.3f));
        }
    }

    private IEnumerator MoveToPosition(Vector3 from, Vector3 to, float timeToMove)
    {
        float time = 0f;
        
        // With timeToMove 0.3 and frames of about 0.016 s, time grows by about 0.053 per frame, so
        // a hop takes about 19 frames.
        while (time < 1f)
        {
            time += Time.deltaTime / timeToMove;
            transform.position = Vector3.Lerp(from, to, time);
            yield return null;
        }
        
        // Both bounds are checked because the unit and heal arrays may be shorter than the
        // position array.
        if (streamPosCloneIndex < streamHPClone.Length)
        {
            if (streamHPClone[streamPosCloneIndex].mySquad != null 
                && streamPosCloneIndex < addHP.Length)
            {
                streamHPClone[streamPosCloneIndex].mySquad.AddHP(addHP[streamPosCloneIndex], false, true,
                    LabelManager.eFONTCOLOR.HEAL);
                
                UpdateActiveSkillEnemy(streamHPClone[streamPosCloneIndex].mySquad.GetLeaderPosition(), targetRadius);

                if (rangeTargetUnit.Count > 0)
                {
                    for (var i = 0; i < rangeTargetUnit.Count; ++i)
                    {
                        rangeTargetUnit[i].mySquad.SetCondition(targetCondition, targetDuration);
                    }
                }
            }
        }

        if (streamPosCloneIndex < streamPosClone.Length)
            ++streamPosCloneIndex;
    }
}
