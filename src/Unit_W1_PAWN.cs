/*
 * Melee unit: its leader targets the nearest valid enemy, adds a timed passive bonus hit, and uses
 * an active skill that damages every living enemy squad within vision. While attacking a squad,
 * Attack arms the passive once: it records that squad and starts a timer from the passive skill
 * parser. After the timer sets isPassive, the next leader attack on the same squad deals the
 * passive's extra damage and the passive rearms. Heroes and bosses skip the passive. ActiveSkill
 * turns nearby enemy leaders into target squads and runs ActiveSkill_Start by name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Unit_W1_PAWN : Unit
{
    /// <summary>
    /// Squad that was being attacked when the passive timer started. The bonus lands only if the
    /// unit is still attacking this squad.
    /// </summary>
    protected Squad		passiveSquad;
    bool				startPassive = false;
    bool				isPassive = false;

    /// <summary>
    /// Shared target cap. Subclasses use it to limit active skill targets, and the gladiator also
    /// uses it as its repeat-hit count.
    /// </summary>
    protected static int MAX_ACTIVE_TARGET = 3;

    /// <summary>
    /// Returns the closest hit that is alive and neither stealthed nor invincible, or null when
    /// there is none. Distance starts at LONG_DISTANCE, so hits at or beyond it are never chosen.
    /// </summary>
    protected override Unit GetTargetEnemy(float radius)
    {
        Unit target = null;

        _targetHitCount = Physics2D.OverlapCircleNonAlloc(unitLeader.GetPosition(), radius, _targetHits, myEnemyLayerMask);
        if (_targetHitCount > 0)
        {
            float distance = LONG_DISTANCE;

            for (int i = 0; i < _targetHitCount; i++) 
            {
                Unit newTarget = _targetHits[i].GetComponent<Unit>();
                // Skips further colliders of the unit already chosen.
                if (target == newTarget || newTarget.IsAlive() == false || newTarget.GetCondition(eCONDITION.STEALTH) || newTarget.GetCondition(eCONDITION.INVINCIBLE))
                    continue;

                float newDistance = Vector3.Distance(unitLeader.GetPosition(), newTarget.GetPosition());
                if (newDistance < distance) 
                {
                    distance = newDistance;
                    target = newTarget;
                }
            }
        }

        return target;
    }

    #region Create & Dead
    protected override void ActivateCritical()
    {
        base.ActivateCritical();

        if (mySquad.attackSquad != null)
        {
            if (mySquad.squadInfo.unitType != eUNIT.HERO && // 영웅은 예외
                mySquad.squadInfo.unitType != eUNIT.BOSS)   // 보스도 예외
            {
                // On a critical hit, applies the passive's first condition to the attacked squad
                // for the number of seconds given at the squad's passive level.
                mySquad.attackSquad.SetCondition(ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetCondition(0),
                    ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetSecond(mySquad.squadInfo.passiveLevel), 0.0f, eSQUAD.MAX);
            }
        }
    }
    #endregion

    #region Attack
    protected override float Attack()
    {
        float minAttackTime = base.Attack();

        // Only the squad leader runs the passive and plays the attack sound.
        if (isLeader == false)
            return minAttackTime;
    
        // startPassive stays true until the bonus fires, so the timer is started once per cycle.
        if (mySquad.attackSquad != null && startPassive == false)
        {
            if (mySquad.squadInfo.unitType != eUNIT.HERO && // 영웅은 예외
                mySquad.squadInfo.unitType != eUNIT.BOSS)   // 보스도 예외
            {
                passiveSquad = mySquad.attackSquad;
                PassiveSkillStart();
            }

        }

        // The integer Random.Range excludes its upper bound, so sound types 4, 5 or 6 are picked.
        GS.m.soundManager.PlayEffectByType((SOUNDTYPE)Random.Range(4, 7));

        if (isPassive == true)
        {
            isPassive = false;

            // If the target changed while the timer ran, no bonus is dealt, but the cycle still
            // resets below.
            if (mySquad.attackSquad != null && passiveSquad == mySquad.attackSquad)
            {
                float passivePercent = mySquad.squadInfo.GetTotalPercentDamage(ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetDamage(mySquad.squadInfo.passiveLevel));

                // Only the excess over normal damage is applied. For example, a passive percent
                // damage of 150 and a total damage of 100 remove 50 HP.
                float passiveDamage = passivePercent - mySquad.squadInfo.GetTotalDamage();

                mySquad.attackSquad.AddHP(-passiveDamage, true, false, LabelManager.eFONTCOLOR.DEFAULT);
            }

            startPassive = false;
        }

        return minAttackTime;
    }
    #endregion

    #region Passive
    void PassiveSkillStart()
    {
        startPassive = true;

        StartCoroutine(StartPassiveSkill());
    }

    /// <summary>
    /// The delay in seconds comes from the passive parser's value at the squad's passive level.
    /// </summary>
    IEnumerator StartPassiveSkill()
    {
        yield return new WaitForSeconds(ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetValue(mySquad.squadInfo.passiveLevel));

        isPassive = true;
    }

    /// <summary>
    /// Left empty; this unit runs its passive through Attack and StartPassiveSkill.
    /// </summary>
    protected override void ActivatePassive()
    {
    }
    #endregion

    #region Active
    protected override IEnumerator ActiveSkill_Start()
    {
        // Waits out the skill pause before any sound, effect or damage.
        yield return StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));

        GS.m.soundManager.PlayEffectByTypeOnce(SOUNDTYPE.ACTIVE_WARRIOR_01);

        if (activeTargets.Count > 0)
        {
            // One effect, at the first target's leader.
            GS.m.fxManager.Spawn(activeTargets[0].GetLeaderPosition(), FX.WARRIOR_01, 0.0f, (mySquad.GetLeader().IsLeft()));

            for (int i = 0; i < activeTargets.Count; i++)
            {
                activeTargets[i].AddHP(-mySquad.squadInfo.GetTotalPercentDamage(mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].value), true, true, LabelManager.eFONTCOLOR.SKILLDAMAGE);
                Debug.LogWarning("ActiveSkill: " + mySquad.squadInfo.GetTotalPercentDamage(mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].value));
            }
        }
    }

    /// <summary>
    /// Collects each distinct enemy leader in range whose squad is alive, with no cap on the count.
    /// </summary>
    protected override void UpdateActiveSkillEnemy(float radius)
    {
        _targetEnemyList.Clear();
        int overlapCount = Physics2D.OverlapCircleNonAlloc(unitLeader.GetPosition(), radius, _targetHits, myEnemyLayerMask);

        if (overlapCount > 0)
        {
            for (int i = 0; i < overlapCount; i++)
            {
                Unit tempUnit = _targetHits[i].GetComponent<Unit>().GetLeader();

                if (_targetEnemyList.Contains(tempUnit) == false && tempUnit.mySquad.IsAlive())
                {
                    _targetEnemyList.Add(tempUnit);
                }
            }
        }
    }

    public override bool ActiveSkill(bool isPVPEnemy)
    {
        bool isAttack = false;
        Debug.Log("ActiveSkill");
        UpdateActiveSkillEnemy(vision);

        if (_targetEnemyList.Count <= 0)
            return isAttack;

        // Holds squads, one per collected leader; ActiveSkill_Start damages these.
        activeTargets.Clear();
        for (int i = 0; i < _targetEnemyList.Count; i++)
        {
            activeTargets.Add(_targetEnemyList[i].mySquad);
        }

        if (activeTargets.Count > 0)
        {
            if (isPVPEnemy == false)
            {
                // PVP enemy skills do not move the action camera.
                GS.m.gameManager.EnableActionCamera(mySquad, activeTargets, 1.0f);
            }

            StartCoroutine("ActiveSkill_Start");
            isAttack = true;
        }

        return isAttack;
    }
    #endregion
}
