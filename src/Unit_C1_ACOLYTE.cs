/*
 * Healer unit behaviour shared by the cleric line. Out of combat it seeks the ally squad with the
 * lowest HP percentage, walks to it and adds HP to it on each attack instead of dealing damage. If
 * no other ally is alive it falls back to base movement and a fireball attack. The active skill
 * gathers allies in vision sorted by HP and, after a pause, heals up to MAX_ACTIVE_TARGET of them;
 * subclasses change the cap, the search and the heal.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Collections;

public class Unit_C1_ACOLYTE : Unit
{
    #region Variables
    /// <summary>
    /// Half the squad's unit damage, set on spawn; it is the fireball damage used once no other
    /// ally is left.
    /// </summary>
    protected float attackDamage = 0f;
    /// <summary>
    /// Static, so one value is shared by every acolyte-derived unit; whichever leader last runs
    /// Spawn or StartGame decides the cap for all of them.
    /// </summary>
    protected static int MAX_ACTIVE_TARGET = 0;

    protected bool _noOtherAllyLeft = false;
    protected virtual bool noOtherAllyLeft
    {
        get
        {
            // Only a false cache re-queries the game manager; once true it stays true until Spawn
            // resets it.
            if (!_noOtherAllyLeft)
                _noOtherAllyLeft = GS.m.gameManager.IsAllAllyDeadExceptCleric();

            return _noOtherAllyLeft;
        }

        set { _noOtherAllyLeft = value; }
    }

    #endregion // Variables

    public override void SetPreInitData(int newIndex, ref Unit leader)
    {
        // Set before the base call so base initialisation already sees the unit as
        // non-approaching.
        isApprochUnit = false;
        base.SetPreInitData(newIndex, ref leader);
    }

    #region Unity
    public override void Spawn(Vector3 position, eSPAWNTYPE spawnType, object param = null)
    {
        base.Spawn(position, spawnType, param);

        noOtherAllyLeft = false;

        attackDamage = mySquad.GetUnitDamage() * 0.5f;

        if (isLeader)
            MAX_ACTIVE_TARGET = (int)2;
    }
    #endregion // Unity
    
    #region Target Find
    protected Unit GetTargetAlly(float radius)
    {
        Unit retTarget = null;
        // Searches the ally layer around the leader position; hits resolve to squad leaders, so
        // several members of one squad count as one candidate.
        _targetHitCount = Physics2D.OverlapCircleNonAlloc(unitLeader.GetPosition(), radius, _targetHits, myAllyLayerMask);
        if (_targetHitCount > 0)
        {
            float minLife = float.PositiveInfinity;
            for (int i = 0; i < _targetHitCount; i++)
            {
                Unit check = _targetHits[i].GetComponent<Unit>().GetLeader();
                // Skips this unit's own leader and dead squads. Strict < keeps the first of tied
                // HP values, and null is returned when no candidate remains.
                if (check != retTarget && check != GetLeader() && check.mySquad.IsAlive())
                {
                    float hp = check.GetPercentHP();
                    if (hp < minLife)
                    {
                        minLife = hp;
                        retTarget = check;
                    }
                }
            }
        }

        return retTarget;
    }
    #endregion // Target Find

    /// <summary> override radius </summary>
    protected override void UpdateActiveSkillEnemy(float radius)
    {
        _targetEnemyList.Clear();
        // Uses the ally mask, so _targetEnemyList here holds ally leaders, deduplicated and
        // without this squad's leader.
        _targetHitCount = Physics2D.OverlapCircleNonAlloc(unitLeader.GetPosition(), radius, _targetHits, myAllyLayerMask);
        if (_targetHitCount > 0)
        {
            for (int i = 0; i < _targetHitCount; i++)
            {
                Unit check = _targetHits[i].GetComponent<Unit>().GetLeader();
                if (!_targetEnemyList.Contains(check) && check != mySquad.GetLeader())
                    _targetEnemyList.Add(check);
            }
        }

        // Ascending by HP percentage, so the most wounded come first; for example, 40%, 90%, 10%
        // sorts to 10%, 40%, 90%.
        _targetEnemyList.Sort(delegate (Unit x, Unit y)
        {
            if (x.GetPercentHP() > y.GetPercentHP()) return 1;
            else if (x.GetPercentHP() < y.GetPercentHP()) return -1;
            else return 0;
        });
    }

    protected override IEnumerator ActiveSkill_Start()
    {
        yield return StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));

        GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ACTIVE_HEAL_01);
        
        for (int i = 0; i < activeTargets.Count; i++)
        {
            GS.m.fxManager.Spawn(activeTargets[i].GetLeaderPosition(), FX.HEAL_01, 0f, mySquad.GetLeader().IsLeft());
            // The heal amount is the squad's percent-damage formula applied to the active skill
            // value, shown with the heal label colour.
            activeTargets[i].AddHP(mySquad.squadInfo.GetTotalPercentDamage(mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].value), isLeader, true, LabelManager.eFONTCOLOR.HEAL);
        }
    }

    public override bool ActiveSkill(bool isPVPEnemy)   // call by squad
    {
        bool fire = false;

        UpdateActiveSkillEnemy(vision);

        if (_targetEnemyList.Count > 0)
        {
            activeTargets.Clear();
            for (int i = 0; i < _targetEnemyList.Count; i++)
            {
                // Takes the first MAX_ACTIVE_TARGET entries of the sorted list; for example, five
                // allies with cap 2 yield the two lowest-HP squads.
                if (i < MAX_ACTIVE_TARGET)
                    activeTargets.Add(_targetEnemyList[i].mySquad);
                else
                    break;
            }

            if (!isPVPEnemy)
                GS.m.gameManager.EnableActionCamera(mySquad, activeTargets, 1f);

            StartCoroutine("ActiveSkill_Start");
            fire = true;
        }

        return fire;
    }
    
    protected override void CheckActivatePassive()
    {
        // Rolls against the passive's value at the current passive level out of 100, so a value of
        // 25 means a 25% chance.
        if (ZUtil.IsRandSuccess(ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetValue(mySquad.squadInfo.passiveLevel), 100f))
            ActivatePassive();
    }

    protected override void ActivatePassive()
    {
        // Only non-hero, non-boss squads apply the passive condition, and only to a current attack
        // target whose leader reports IamEnemy false, for the duration given at the passive level.
        if (mySquad.attackSquad != null && mySquad.squadInfo.unitType != eUNIT.HERO && mySquad.squadInfo.unitType != eUNIT.BOSS
            && !mySquad.attackSquad.GetLeader().IamEnemy())
            mySquad.attackSquad.SetCondition(ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetCondition(mySquad.squadInfo.passiveLevel),
                                                ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetSecond(mySquad.squadInfo.passiveLevel));
    }

    protected override void ActivateCritical()
    {
        base.ActivateCritical();

        if (mySquad.attackSquad != null && mySquad.squadInfo.unitType != eUNIT.HERO && mySquad.squadInfo.unitType != eUNIT.BOSS
            && !mySquad.attackSquad.GetLeader().IamEnemy())
            mySquad.attackSquad.SetCondition(ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetCondition(0), 1f);
    }

    public override void StartGame()
    {
        base.StartGame();

        // Only a player-side, non-prisoner, non-hero/boss leader replaces the spawn default cap
        // with the main skill value.
        if (isLeader && !mySquad.IamPrisoner() && !IamEnemy() && !DataInfo.IsHeroBoss(mySquad.squadInfo.unitType))
        {
            MAX_ACTIVE_TARGET = (int)mySquad.mySquadInfo.activeSkillDataList[ZCV.MAIN_INDEX].value;
        }
    }

    protected override void FrameUpdate_MovingLeader()
    {
        // With no other ally alive, the healer moves like a normal unit.
        if (noOtherAllyLeft)
        {
            base.FrameUpdate_MovingLeader();
            return;
        }

        Unit targetSquad = null;
        // Once a wounded ally has been seen, findEnemyAI widens the search to LONG_DISTANCE;
        // otherwise only vision range is scanned.
        if (findEnemyAI)
            targetSquad = GetTargetAlly(LONG_DISTANCE);
        else
            targetSquad = GetTargetAlly(vision);

        if (targetSquad != null)
        {
            // A full-HP lowest candidate means nobody needs healing. In search mode the squad
            // keeps a lock and path-walks toward it while beyond vision, dropping the lock when
            // the path ends; otherwise it scouts.
            if (targetSquad.mySquad.HasFullHP())
            {
                if (findEnemyAI)
                {
                    if (mySquad.lockingSquad == null)
                    {
                        mySquad.lockingSquad = targetSquad.mySquad;

                        if (Vector3.Distance(unitLeader.GetPosition(), mySquad.lockingSquad.GetLeaderPosition()) > vision)
                            FindPath(mySquad.lockingSquad.GetLeaderPosition());
                    }
                    else
                    {
                        if (Vector3.Distance(unitLeader.GetPosition(), mySquad.lockingSquad.GetLeaderPosition()) > vision)
                            if (!MovePathPosition())
                                mySquad.lockingSquad = null;
                    }
                }
                else
                    MoveScoutPosition();
            }
            else
            {
                // A wounded ally turns search mode on. The first frame locks and paths to it;
                // later frames path-walk until the current lowest-HP ally is within vision, then
                // the locked squad becomes the attack target and the unit switches to ATTACK.
                findEnemyAI = true;
                if (mySquad.lockingSquad == null)
                {
                    mySquad.lockingSquad = targetSquad.mySquad;
                    FindPath(mySquad.lockingSquad.GetLeaderPosition());
                }
                else
                {
                    if (Vector3.Distance(unitLeader.GetPosition(), targetSquad.GetLeaderPosition()) < vision)
                    {
                        mySquad.attackSquad = mySquad.lockingSquad;
                        mySquad.lockingSquad = null;
                        state = eSTATE.ATTACK;
                    }
                    else
                    {
                        if (!MovePathPosition())
                            mySquad.lockingSquad = null;
                    }
                }
            }
        }
        else
            MoveScoutPosition();
    }

    /// <summary>
    /// Heals the attack squad. Blessed targets get 1.5x unit damage, cut by 0.7 if also wounded:
    /// 100 gives 150, or 105 with wound. Unblessed targets get the plain amount.
    /// </summary>
    void CheckAndAddDamage()
    {
        if (mySquad.attackSquad != null)
            if (mySquad.attackSquad.GetCondition(eCONDITION.BLESSED))
            {
                Debug.Log("Iam BLESSED");

                float blessDamage = mySquad.GetUnitDamage() * 1.5f;
                if (mySquad.attackSquad.GetCondition(eCONDITION.WOUND))
                {
                    blessDamage = blessDamage * 0.7f;
                    Debug.Log("Iam WOUND");
                }

                mySquad.attackSquad.AddHP(blessDamage, isLeader);
            }
            else
                mySquad.attackSquad.AddHP(mySquad.GetUnitDamage(), isLeader);

        if (GS.m.healFXManager != null)
            GS.m.healFXManager.Spawn(mySquad.attackSquad.GetLeaderPosition(), IamEnemy());
    }

    protected override float Attack()
    {
        float damage = 0f;

        isAttacking = true;

        if (noOtherAllyLeft)
        {
            // The target is read before base.Attack, so the fireball goes to the squad attacked at
            // the start of this swing; a fireball is only launched when the base attack dealt
            // damage.
            Squad target = mySquad.attackSquad;
            damage = base.Attack();

            if (target != null && damage > 0f)
                GS.m.gameManager.GetLongShotManager(eLONGSHOTMANGER.HEALERFIREBALL).Spawn(this, target.GetUnit(targetIndex), attackDamage);
        }
        else
        {
            if (mySquad.attackSquad != null && mySquad.attackSquad.IsAlive())
            {
                Vector3 pos = thisTransform.position;
                Vector3 targetPos = mySquad.attackSquad.GetUnitPosition(targetIndex);
                if (targetPos.x < pos.x)
                    SetDirectionToLeft(true);
                else if (targetPos.x > pos.x)
                    SetDirectionToLeft(false);

                // Blind gives each heal a 50% chance to miss.
                if (mySquad.GetCondition(eCONDITION.BLIND))
                {
                    if (ZUtil.IsRandSuccess(50f))
                        CheckAndAddDamage();
                    else
                        Debug.Log("Missed by BLIND");
                }
                else
                    CheckAndAddDamage();

                float dist = Vector3.Distance(unitLeader.GetPosition(), mySquad.attackSquad.GetLeaderPosition());
                // Random.Range with ints excludes HIT_COMMON_MAX, so any hit sound from
                // HIT_COMMON_01 up to the one before it can play.
                if (isLeader)
                    GS.m.soundManager.PlayEffectByType((SOUNDTYPE)UnityEngine.Random.Range((int)SOUNDTYPE.HIT_COMMON_01, (int)SOUNDTYPE.HIT_COMMON_MAX));    // heal use hit effect

                if (isLeader)
                {
                    // The leader drops the target and resumes moving once the target is out of
                    // vision or fully healed.
                    if (dist > vision || mySquad.attackSquad.HasFullHP())
                        {
                        mySquad.attackSquad = null;
                        state = eSTATE.MOVE;
                        }
                }
            }
            else
            {
                // A missing or dead target sends the leader back to MOVE.
                if (isLeader)
                {
                    if (mySquad.attackSquad == null)
                        Debug.LogWarning(myIndex + " attackSquad == null: me: " + state + ", Leader? " + isLeader + ", enemy? " + IamEnemy());
                    else
                        Debug.LogWarning("Attack failed: me: " + state + ", other: " + mySquad.attackSquad.state);

                    mySquad.attackSquad = null;
                    state = eSTATE.MOVE;
                    Debug.Log(myIndex + " attackSquad setting null");
                }
            }
        }

        isAttacking = false;
        // In heal mode damage stays 0; only the fallback path returns the base attack's value.
        return damage;
    }
}
