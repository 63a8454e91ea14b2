/*
 * Bishop healer: leaders default to five skill targets. The skill picks the lowest-HP ally leaders
 * in vision and hands them to the chain-recovery long shot, with heal amounts that shrink by list
 * position. The active skill effect is shown, and useActiveSkill is set, for the whole selection
 * whether or not any target is found.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class Unit_C4_BISHOP : Unit_C1_ACOLYTE
{
    #region Variables
    GameObject go;
    #endregion // Variables

    #region Unity
    public override void Spawn(Vector3 position, eSPAWNTYPE spawnType, object param)
    {
        base.Spawn(position, spawnType, param);

        if (isLeader)
            MAX_ACTIVE_TARGET = 5;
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
        _targetHitCount = Physics2D.OverlapCircleNonAlloc(unitLeader.GetPosition(), radius, _targetHits, myAllyLayerMask);
        if (_targetHitCount > 0)
        {
            for (int i = 0; i < _targetHitCount; i++)
            {
                Unit check = _targetHits[i].GetComponent<Unit>().GetLeader();
                // Only this unit is excluded, so a non-leader bishop can pick its own squad's
                // leader, while a leader bishop leaves its squad out.
                if (!_targetEnemyList.Contains(check) && check != this)
                    _targetEnemyList.Add(check);
            }
        }

        _targetEnemyList.Sort(delegate (Unit x, Unit y)
        {
            if (x.GetPercentHP() > y.GetPercentHP()) return 1;
            else if (x.GetPercentHP() < y.GetPercentHP()) return -1;
            else return 0;
        });
    }

    #region Active Skill
    protected override IEnumerator ActiveSkill_Start()
    {
        yield return StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));

        GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ACTIVE_HEAL_04);

        if (activeTargets.Count > 0)
        {
            List<float> allyAddHp = new List<float>();
            for (int i = 0; i < activeTargets.Count; i++)
            {
                // The heal falls off linearly with rank: the share is (cap - i)/cap, so cap 5
                // gives 100%, 80%, 60%, 40% and 20% of the full heal.
                float addupHP = mySquad.squadInfo.GetTotalPercentDamage(mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].value) * ((MAX_ACTIVE_TARGET - i) * (1f / MAX_ACTIVE_TARGET));
                allyAddHp.Add(addupHP);
            }

            GS.m.gameManager.GetLongShotManager(eLONGSHOTMANGER.CHAINRECOVERY).Spawn(this, activeTargets, allyAddHp);
        }
    }

    public override bool ActiveSkill(bool isPVPEnemy)   // call by squad
    {
        bool fire = false;
        useActiveSkill = true;

        mySquad.EnableAcvtiveSkillFx(mySquad.GetLeaderPosition());

        UpdateActiveSkillEnemy(vision);

        if (_targetEnemyList.Count > 0)
        {
            activeTargets.Clear();

            // i is the smaller of list size and cap, and o walks from 0 up to it, taking the most
            // wounded first.
            for (int i = _targetEnemyList.Count > MAX_ACTIVE_TARGET ? MAX_ACTIVE_TARGET : _targetEnemyList.Count, o = 0; o < i; o++)
                activeTargets.Add(_targetEnemyList[o].mySquad);

            if (!isPVPEnemy)
                GS.m.gameManager.EnableActionCamera(mySquad, activeTargets, 1f);

            StartCoroutine("ActiveSkill_Start");
            fire = true;
        }

        useActiveSkill = false;

        return fire;
    }
    #endregion // Active Skill
}
