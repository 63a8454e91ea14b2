/*
 * Saint healer: the skill both heals nearby ally squads and applies a condition to nearby enemy
 * squads. UpdateActiveSkillEnemy fills two lists without HP sorting: enemies on the enemy layer
 * and allies on the ally layer. ActiveSkill fires when either list is non-empty and merges both
 * into activeTargets for the action camera. Leaders default to an ally cap of six.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Unit_C5_SAINT : Unit_C1_ACOLYTE
{
    #region Variables
    /// <summary>
    /// Holds the ally leaders found by the last scan; ActiveSkill_Start reads it later, so the scan
    /// must run first.
    /// </summary>
    protected List<Unit> _targetAllyList = new List<Unit>();
    #endregion // Variables

    #region Unity
    public override void Spawn(Vector3 position, eSPAWNTYPE spawnType, object param)
    {
        base.Spawn(position, spawnType, param);

        if (isLeader)
            MAX_ACTIVE_TARGET = 6;
    }
    #endregion // Unity

    #region InGame
    public override void StartGame()
    {
        base.StartGame();

        if (isLeader && !mySquad.IamPrisoner() && !IamEnemy() && !DataInfo.IsHeroBoss(mySquad.squadInfo.unitType))
        {
            MAX_ACTIVE_TARGET = (int)mySquad.mySquadInfo.activeSkillDataList[ZCV.MAIN_INDEX].value;
        }
    }
    #endregion // InGame

    /// <summary> override radius </summary>
    protected override void UpdateActiveSkillEnemy(float radius)
    {
        _targetEnemyList.Clear();
        _targetHitCount = Physics2D.OverlapCircleNonAlloc(unitLeader.GetPosition(), radius, _targetHits, myEnemyLayerMask);
        if (_targetHitCount > 0)
        {
            for (int i = 0; i < _targetHitCount; i++)
            {
                Unit check = _targetHits[i].GetComponent<Unit>().GetLeader();
                // Enemies are deduplicated by leader but never capped.
                if (!_targetEnemyList.Contains(check))
                    _targetEnemyList.Add(check);
            }
        }

        _targetAllyList.Clear();
        _targetHitCount = Physics2D.OverlapCircleNonAlloc(unitLeader.GetPosition(), radius, _targetHits, myAllyLayerMask);
        if (_targetHitCount > 0)
        {
            for (int i = 0; i < _targetHitCount; i++)
            {
                Unit check = _targetHits[i].GetComponent<Unit>().GetLeader();
                if (!_targetAllyList.Contains(check) && check != mySquad.GetLeader())
                {
                    _targetAllyList.Add(check);
                    // The check uses the hit index, not the list size, so the scan stops after the
                    // first ally added at index MAX_ACTIVE_TARGET or later; with cap 6, up to
                    // seven allies can be collected.
                    if (MAX_ACTIVE_TARGET <= i)
                        break;
                }
            }
        }
    }

    #region active skill
    protected override IEnumerator ActiveSkill_Start()
    {
        yield return StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));

        GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ACTIVE_HEAL_05);

        // activeTargets holds both lists, so it is empty only if neither scan found anything.
        if (activeTargets.Count > 0)
        {
            for (int i = 0; i < _targetAllyList.Count; i++)
            {
                GS.m.fxManager.Spawn(_targetAllyList[i].GetLeaderPosition(), FX.HEAL_05, 0f, mySquad.GetLeader().IsLeft());
                // Each collected ally gets the same percent-damage heal, with a heal effect on its
                // leader.
                _targetAllyList[i].mySquad.AddHP(mySquad.squadInfo.GetTotalPercentDamage(mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].value), false, true, LabelManager.eFONTCOLOR.HEAL);
                GS.m.healFXManager.Spawn(_targetAllyList[i].mySquad.GetLeaderPosition(), IamEnemy());
            }

            for (int i = 0; i < _targetEnemyList.Count; i++)
            {
                GS.m.fxManager.Spawn(_targetEnemyList[i].GetLeaderPosition(), FX.HEAL_05, 0f, mySquad.GetLeader().IsLeft());
                // Enemies receive the main skill entry's condition for the active data entry's
                // duration in seconds.
                _targetEnemyList[i].mySquad.SetCondition(mySquad.mySquadInfo.activeSkillDataList[ZCV.MAIN_INDEX].condition, mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].sec);
            }
        }
    }

	public override bool ActiveSkill(bool isPVPEnemy)	// call by squad
	{
        bool fire = false;
        useActiveSkill = true;

        UpdateActiveSkillEnemy(vision);
        activeTargets.Clear();

        if (_targetAllyList.Count > 0)
        {
            fire = true;
            for (int i = 0; i < _targetAllyList.Count; i++)
            {
                activeTargets.Add(_targetAllyList[i].mySquad);
            }
        }
        if (_targetEnemyList.Count > 0)
        {
            fire = true;
            for (int i = 0; i < _targetEnemyList.Count; i++)
            {
                activeTargets.Add(_targetEnemyList[i].mySquad);
            }
        }

        if (fire)
        {
            if (!isPVPEnemy)
                GS.m.gameManager.EnableActionCamera(mySquad, activeTargets, 1.5f);
            StartCoroutine("ActiveSkill_Start");
        }
        useActiveSkill = false;

        return fire;
    }
    #endregion // active skill
}
