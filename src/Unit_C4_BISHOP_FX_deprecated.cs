/*
 * Moves this effect object in hops along a list of positions, heals the matching unit's squad at
 * the end of each hop, then destroys itself. StartFX copies the inputs into arrays and starts a
 * repeating FxInit every 0.2 s, which launches one 0.3 s hop at a time. Each finished hop heals
 * and advances the shared index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Unit_C4_BISHOP_FX_deprecated : MonoBehaviour
{
    Vector3[] streamPosClone;
    Vector3 startPosition;
    Unit[] streamHPClone;
    int streamPosCloneIndex;
    float[] addHP;
    bool hopInProgress;

    public void StartFX(Vector3 startPos, List<Vector3> unitPos, List<Unit> unitHP, List<float> _addHP)
    {
        streamPosClone = new Vector3[unitPos.Count];
        streamHPClone = new Unit[unitHP.Count];
        addHP = new float[_addHP.Count];

        // The copies keep the sequence fixed even if the caller later changes its lists.
        unitHP.CopyTo(streamHPClone);
        unitPos.CopyTo(streamPosClone);
        _addHP.CopyTo(addHP);

        startPosition = startPos;
        streamPosCloneIndex = 0;
        InvokeRepeating("FxInit", 0.2f, 0.2f);
    }

    private void FxInit()
    {
        // Wait until the current hop has finished before starting the next one.
        if (hopInProgress)
            return;

        if (streamPosCloneIndex >= streamPosClone.Length)
        {
            CancelInvoke("StartFX");
            DestroyImmediate(gameObject);
            return;
        }

        // The first hop starts from the start position and later ones from the previous target;
        // for example, three targets give start→A, A→B, B→C.
        if (streamPosCloneIndex == 0)
            StartCoroutine(MoveToPosition(startPosition, streamPosClone[streamPosCloneIndex], 0.3f));
        else
            StartCoroutine(MoveToPosition(streamPosClone[streamPosCloneIndex - 1], streamPosClone[streamPosCloneIndex], 0.3f));
    }

    IEnumerator MoveToPosition(Vector3 from, Vector3 to, float timeToMove)
    {
        float time = 0f;
        hopInProgress = true;

        while (time < 1f)
        {
            time += Time.deltaTime / timeToMove;
            transform.position = Vector3.Lerp(from, to, time);
            yield return null;
        }

        // Heals only while the index is valid for both the unit and amount arrays; the positions
        // alone set the number of hops.
        if (streamPosCloneIndex < streamHPClone.Length)
            if (streamHPClone[streamPosCloneIndex].mySquad != null && streamPosCloneIndex < addHP.Length)
            {
                streamHPClone[streamPosCloneIndex].mySquad.AddHP(addHP[streamPosCloneIndex], false, true, LabelManager.eFONTCOLOR.HEAL);
                GS.m.healFXManager.Spawn(streamHPClone[streamPosCloneIndex].mySquad.GetLeaderPosition(), streamHPClone[streamPosCloneIndex].mySquad.GetLeader().IamEnemy());
            }

        if (streamPosCloneIndex < streamPosClone.Length)
            streamPosCloneIndex++;

        hopInProgress = false;
    }
}
