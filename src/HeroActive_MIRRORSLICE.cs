/*
 * Hero skill that jumps this squad onto the living enemy squad with the lowest HP, strikes it,
 * splashes part of the damage on nearby enemies, and restarts on a new target when the strike
 * kills. ActivateSkill picks the target. ActiveSkill_Start waits out the pause and sets the
 * squad's attack target. MoveToPosition carries out the jump, spawns or removes the phantasm, and
 * deals the damage. A phantasm squad never starts the skill.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeroActive_MIRRORSLICE : ActiveSkill
{
    protected List<Unit> _sortedEnemy = new List<Unit>();
    protected List<Unit> rangeTargetUnit = new List<Unit>();

    private int _targetHitCount = 0;

    public override void Awake()
    {
        base.Awake();

        skillIndex = 8;
    }

    protected override void UpdateActiveSkillEnemy(Vector3 center, float radius)
    {
        _targetEnemyList.Clear();
        _sortedEnemy.Clear();

        // Searches around this hero's own position rather than center; the leader with the least
        // absolute HP, not HP share, becomes the single target.
        int tempCount = Physics2D.OverlapCircleNonAlloc(myUnit.GetPosition(), radius, _targetHits, myUnit.myEnemyLayerMask);

        if (tempCount > 0)
        {
            for (int i = 0; i < tempCount; i++)
            {
                Unit tempUnit = _targetHits[i].GetComponent<Unit>().GetLeader();
                if (_sortedEnemy.Contains(tempUnit) == false && tempUnit.IsAlive() == true)
                {
                    _sortedEnemy.Add(tempUnit);
                }
            }

            _sortedEnemy.Sort(delegate (Unit x, Unit y)
            {
                // Sorts ascending by HP, so index 0 has the least: 120 against 450 returns -1, and
                // 120 sorts first.
                float xHP = x.GetHP();
                float yHP = y.GetHP();

                if (xHP > yHP) return 1;
                if (xHP < yHP) return -1;
                else return 0;
            });

            for(int i = 0; i < _sortedEnemy.Count; i++)
            {
                Debug.Log(i + " hp: "+_sortedEnemy[i].GetHP());
            }
            

            if (_sortedEnemy.Count > 0)
            {
                _targetEnemyList.Add(_sortedEnemy[0]);                
            }
        }
    }

    /// <summary>
    /// Gathers the living enemy leaders around this hero, one per squad, for the splash in
    /// MoveToPosition.
    /// </summary>
    private void GetRangeTarget(float range)
    {
        rangeTargetUnit.Clear();

        int tempCount = Physics2D.OverlapCircleNonAlloc(myUnit.GetPosition(), range, _targetHits, myUnit.myEnemyLayerMask);

        if (tempCount > 0)
        {
            for (int i = 0; i < tempCount; i++)
            {                
                Unit tempUnit = _targetHits[i].GetComponent<Unit>().GetLeader();

                if (rangeTargetUnit.Contains(tempUnit) == false && tempUnit.IsAlive() == true)
                {
                    rangeTargetUnit.Add(tempUnit);
                }
            }            
        }
    }

    public override bool ActivateSkill(bool isPVPEnemy)
    {
        bool result = false;

        // A phantasm squad skips the search and reports the skill unused.
        if (mySquad.isPhantasm == false)
        {
            UpdateActiveSkillEnemy(myUnit.GetLeaderPosition(), Unit.LONG_DISTANCE);

            if (_targetEnemyList.Count > 0)
            {
                activeTargets.Clear();
                activeTargets.Add(_targetEnemyList[0].mySquad);

                if (isPVPEnemy == false)
                {
                    GS.m.gameManager.EnableActionCamera(mySquad, activeTargets);
                }

                result = true;

                StartCoroutine("ActiveSkill_Start");
            }
        }

        return result;
    }

    protected override IEnumerator ActiveSkill_Start()
    {
        yield return StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));
              
        if (activeTargets.Count > 0)
        {
            GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ACTIVE_HERO_ROGUE_C);

            if (activeTargets.Count > 0)
            {
                GS.m.gameManager.DropMeFromTarget(myUnit.mySquad);

                // If the target died during the pause, attackSquad keeps its earlier value, and
                // the jump below goes there when that squad is alive.
                if (activeTargets[0].IsAlive() == true)
                {
                    myUnit.mySquad.attackSquad = activeTargets[0];
                }
                
                state = eSTATE.ATTACK;

                if (myUnit.mySquad.attackSquad != null)
                {
                    if (myUnit.mySquad.attackSquad.IsAlive() == true)
                    {
                        // The destination is read now, before the wait inside MoveToPosition, so
                        // the squad lands where the target leader stands at this moment.
                        StartCoroutine(MoveToPosition(myUnit, myUnit.mySquad.attackSquad.GetLeaderPosition(), 0.5f));
                    }
                }
            }
            else
            {
                GS.m.fxManager.Spawn(myUnit.GetLeaderPosition(), FX.ROGUE_04, 0, mySquad.GetLeader().IsLeft());
            }
        }
    }
    
    IEnumerator MoveToPosition(Unit target, Vector3 to, float timeToMove)
    {
        GS.m.fxManager.Spawn(myUnit.GetLeaderPosition(), FX.ROGUE_SMOKE, 0, false);

        // The squad is cleared here and placed at the destination only after timeToMove seconds,
        // between the smoke effect and the arrival effect.
        target.mySquad.SetClear();

        yield return new WaitForSeconds(timeToMove);

        target.mySquad.SetUnitPosition(to);
        target.mySquad.ResetColor();

        GS.m.fxManager.Spawn(myUnit.GetLeaderPosition(), FX.HERO_ROGUE_03, 0, mySquad.GetLeader().IsLeft());

        // Only the hero's real squad manages the phantasm; a phantasm squad running this step
        // leaves it alone.
        if (mySquad.isPhantasm == false)
        {
            if (mySquad.IsAlive() == true)
            {
                //주인이 살아있으면 패스텀 유닛이동에 맞춰 소환한다.
                GS.m.gameManager.SpawnPhantasmUnit(mySquad.GetLeaderPosition(), mySquad.squadInfo.GetPercentHP(ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetValue(mySquad.squadInfo.passiveLevel), false), ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetSecond(mySquad.squadInfo.passiveLevel), mySquad.squadInfo.unitType == eUNIT.BOSS);
            }
            else
            {
                //주인이 죽는 직후에 호출된 경우 패스텀 유닛을 소환하지 말고 기존 패스텀 유닛을 죽인다.
                GS.m.gameManager.KillSpawnPhantasm(mySquad.squadInfo.unitType == eUNIT.BOSS);
            }            
        }

        // The splash uses this hero's vision as its radius and is measured after the jump, so it
        // is centered on the new position.
        GetRangeTarget(myUnit.vision);        

        if (activeTargets.Count > 0)
        {
            // The main hit is computed from this squad's total damage and the skill's damage
            // value; the splash below is a share of this number.
            float totalDamage = myUnit.mySquad.squadInfo.GetTotalPercentDamage(activeSkillData.damage);

            activeTargets[0].AddHP(-totalDamage, true, true, LabelManager.eFONTCOLOR.SKILLDAMAGE);
            mySquad.SetCondition((eCONDITION)activeSkillData.condition, activeSkillData.sec);

            if (rangeTargetUnit.Count > 0)
            {
                for (int i = 0; i < rangeTargetUnit.Count; i++)
                {
                    // Each splash squad takes value percent of the main hit: 200 damage with a
                    // value of 30 gives 60.
                    rangeTargetUnit[i].mySquad.AddHP(-(totalDamage * (activeSkillData.value * 0.01f)), true, true, LabelManager.eFONTCOLOR.SKILLDAMAGE);
                }
            }

            // A kill restarts the skill on a new lowest-HP target. Passing true keeps the action
            // camera from being enabled again, and the chain ends when no enemy is found or a
            // strike does not kill.
            if (activeTargets[0].squadInfo.GetTotalHP() < 1)
            {
                ActivateSkill(true);
            }
        }
    }    
}
