/*
 * Berserker variant of the gladiator with its own active skill: it gathers every distinct living
 * enemy leader in vision, with no cap, and deals one percent-damage hit to each target squad. It
 * also throws a copy of berserkerAxe from itself to each target over 0.3 seconds. useActiveSkill
 * is set only while ActiveSkill collects targets, and a player squad's action camera is turned off
 * when the skill finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Unit_W4_BERSERKER : Unit_W3_GLADIATOR
{
    /// <summary>
    /// Prefab copied once per target by MoveToPosition and destroyed when the copy arrives.
    /// </summary>
    public GameObject berserkerAxe;

    protected override void UpdateActiveSkillEnemy(float radius)
    {
        _targetEnemyList.Clear();
        int overlapCount = Physics2D.OverlapCircleNonAlloc(unitLeader.GetPosition(), radius, _targetHits, myEnemyLayerMask);

        if (overlapCount > 0)
        {
            for (int i = 0; i < overlapCount; i++)
            {
                Unit tempUnit = _targetHits[i].GetComponent<Unit>().GetLeader();

                if (_targetEnemyList.Contains(tempUnit) == false && tempUnit.IsAlive())
                {
                    _targetEnemyList.Add(tempUnit);
                }
            }
        }
    }

    protected override IEnumerator ActiveSkill_Start()
    {
        yield return StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));

        GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ACTIVE_WARRIOR_04);
        // This effect follows the berserker itself, not a target.
        GS.m.fxManager.SpawnWithFollowObject(GetLeaderPosition(), FX.WARRIOR_04, 1.5f, this);

        if (activeTargets.Count > 0)
        {
            // Computed once; every target takes the same amount.
            float damage = mySquad.squadInfo.GetTotalPercentDamage(mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].value);

            for (int i = 0; i < activeTargets.Count; i++)
            {
                activeTargets[i].AddHP(-damage, isLeader, true, LabelManager.eFONTCOLOR.SKILLDAMAGE);
                // One axe per target, all flying at the same time from the berserker's position at
                // this moment.
                StartCoroutine(MoveToPosition(thisTransform.position, activeTargets[i].GetLeaderPosition(), 0.3f));
            }
        }

        // Only a player-side berserker turns the action camera off, with no delay.
        if (!mySquad.IamEnemy())
            GS.m.gameManager.DisableActionCamera(0.0f);
    }

    public override bool ActiveSkill(bool isPVPEnemy)
    {
        bool isAttack = false;
        useActiveSkill = true;
        
        UpdateActiveSkillEnemy(vision);

        if (_targetEnemyList.Count <= 0)
        {
            // Cleared on both return paths, so the flag never stays set after this call.
            useActiveSkill = false;
            return isAttack;
        }

        activeTargets.Clear();
        for (int i = 0; i < _targetEnemyList.Count; i++)
        {
            activeTargets.Add(_targetEnemyList[i].mySquad);
        }

        // The coroutine starts before the camera is enabled. Its first step is the pause wait, so
        // no damage lands within this call.
        StartCoroutine("ActiveSkill_Start");
        if (!isPVPEnemy)
            GS.m.gameManager.EnableActionCamera(mySquad, activeTargets, 2.0f);
        isAttack = true;
        useActiveSkill = false;
        return isAttack;
    }
    
    IEnumerator MoveToPosition(Vector3 from, Vector3 to, float timeToMove)
    {
        float currentTime = 0.0f;

        GameObject go = NGUITools.AddChild(gameObject, berserkerAxe);
        // Double scale; sorted into the skill effect layer below.
        go.transform.localScale = Vector3.one * 2;

        SpriteRenderer axe = go.GetComponent<SpriteRenderer>();

        axe.sortingLayerName = "SkillFxUnit";

        go.SetActive(true);

        while (currentTime < 1)
        {
            // Dividing by timeToMove makes currentTime reach 1 after that many seconds; 0.3
            // seconds is about 18 frames at 60 fps.
            currentTime += Time.deltaTime / timeToMove;

            go.transform.position = Vector3.Lerp(from, to, currentTime);
            yield return null;
        }

        // Removed as soon as the axe reaches the target's leader position.
        DestroyImmediate(go);
    }
}
