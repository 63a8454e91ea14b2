/*
 * Slayer variant of the warrior: its active skill takes every distinct living enemy leader in
 * vision, sorts them nearest first, and deals double percent damage to the nearest squad and
 * single damage to the rest. ActiveSkill only searches while the squad has an attack target;
 * otherwise it returns false without using the skill.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Unit_W5_SLAYER : Unit_W2_WARRIOR
{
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

            // Orders leaders by distance from this squad's leader. For example, distances 5, 2 and
            // 8 become 2, 5, 8, so activeTargets[0] is the closest.
            _targetEnemyList.Sort(delegate (Unit x, Unit y)
            {
                float distanceX = Vector3.Distance(mySquad.GetLeaderPosition(), x.GetPosition());
                float distanceY = Vector3.Distance(mySquad.GetLeaderPosition(), y.GetPosition());

                if (distanceX > distanceY) return 1;
                else if (distanceX < distanceY) return -1;

                return 0;
            });
        }
    }

    protected override IEnumerator ActiveSkill_Start()
    {
        yield return StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));

        GS.m.fxManager.Spawn(GetLeaderPosition(), FX.WARRIOR_05, 0.0f, false);
        GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ACTIVE_WARRIOR_05);

        if (activeTargets.Count > 0)
        {
            float tempDamage = mySquad.squadInfo.GetTotalPercentDamage(mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].value);

            for (int i = 0; i < activeTargets.Count; i++)
            {
                // Nearest target gets twice the damage: a base of 40 removes 80 HP from it and 40
                // from each other target.
                if (i == 0)
                    activeTargets[i].AddHP(-tempDamage * 2.0f, isLeader, true, LabelManager.eFONTCOLOR.SKILLDAMAGE);
                else
                    activeTargets[i].AddHP(-tempDamage, isLeader, true, LabelManager.eFONTCOLOR.SKILLDAMAGE);

                // Each target gets its own electric ground particle.
                ZUtil.SpawnParticle(activeTargets[i].GetLeaderPosition(), "cfx_as/CFXM_ElectricGround");
            }
        }

        // A player-side slayer turns the camera off with a 0.5 argument instead of 0.
        if (!mySquad.IamEnemy())
            GS.m.gameManager.DisableActionCamera(0.5f);
    }

    public override bool ActiveSkill(bool isPVPEnemy)
    {
        bool isAttack = false;

        useActiveSkill = true;

        // With no current attack squad, no search runs and false is returned.
        if (mySquad.attackSquad != null)
        {
            UpdateActiveSkillEnemy(vision);

            // Cleared before the empty check, so a failed attempt leaves activeTargets empty.
            activeTargets.Clear();

            if (_targetEnemyList.Count <= 0)
            {
                useActiveSkill = false;
                return isAttack;
            }

            for (int i = 0; i < _targetEnemyList.Count; i++)
            {
                activeTargets.Add(_targetEnemyList[i].mySquad);
            }

            StartCoroutine("ActiveSkill_Start");
            if (!isPVPEnemy)
                GS.m.gameManager.EnableActionCamera(mySquad, activeTargets, 1.0f);
            isAttack = true;

        }

        useActiveSkill = false;
        return isAttack;
    }
}
