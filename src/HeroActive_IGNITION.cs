/*
 * Hero skill that raises this squad's damage for a time and hits every enemy squad within the
 * squad's range. ActivateSkill collects the targets, starts the damage boost at once and starts
 * ActiveSkill_Start. That coroutine waits out the pause, then deals damage, applies a condition to
 * each target and releases the camera.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeroActive_IGNITION : ActiveSkill
{
    private bool iamPVPEnemy = false;

    public override void Awake()
    {
        base.Awake();

        skillIndex = 2;
    }

    protected override void UpdateActiveSkillEnemy(Vector3 center, float radius)
    {
        _targetEnemyList.Clear();

        // Searches around this hero's leader rather than center; no alive check is made, so dead
        // leaders in range are kept as targets.
        int tempCount = Physics2D.OverlapCircleNonAlloc(myUnit.GetLeaderPosition(), radius, _targetHits, myUnit.myEnemyLayerMask);

        if(tempCount > 0)
        {
            for(int i = 0; i < tempCount; i++)
            {
                Unit tempUnit = _targetHits[i].GetComponent<Unit>().GetLeader();

                if (_targetEnemyList.Contains(tempUnit) == false)
                {
                    _targetEnemyList.Add(tempUnit);
                }
            }
        }
    }

    protected override IEnumerator ActiveSkill_Start()
    {
        yield return StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));

        PlayActiveAnimation();

        GS.m.gameLayer.activeSkillGlow.Spawn(mySquad.GetLeaderPosition(), eSPAWNTYPE.DEFAULT, null);

        GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ACTIVE_HERO_WARRIOR_04_C);

        GS.m.fxManager.Spawn(mySquad.GetLeaderPosition(), FX.HERO_WARRIOR_03, 0, mySquad.GetLeader().IsLeft());

        if (activeTargets.Count > 0)
        {            
            for (int i = 0; i < activeTargets.Count; i++)
            {                
                // Each target squad takes the damage first, then the skill's condition with sec as
                // its parameter.
                activeTargets[i].AddHP(-mySquad.squadInfo.GetTotalPercentDamage(activeSkillData.damage),true, true, LabelManager.eFONTCOLOR.SKILLDAMAGE);                
                activeTargets[i].SetCondition((eCONDITION)activeSkillData.condition, activeSkillData.sec);
            }
        }

        if (iamPVPEnemy == false)
        {
            GS.m.gameManager.DisableActionCamera(0.8f);
        }
    }     

    public override bool ActivateSkill(bool isPVPEnemy)
    {
        bool result = false;
        // Kept in a field because ActiveSkill_Start reads it after the pause to decide whether to
        // release the camera.
        iamPVPEnemy = isPVPEnemy;

        UpdateActiveSkillEnemy(mySquad.GetLeaderPosition(), mySquad.squadInfo.range);

        if (_targetEnemyList.Count > 0)
        {            
            result = true;
            activeTargets.Clear();

            for (int i = 0; i < _targetEnemyList.Count; i++)
            {
                activeTargets.Add(_targetEnemyList[i].mySquad);
            }
            
            if (isPVPEnemy == false)
            {
                GS.m.gameManager.EnableActionCamera(mySquad, activeTargets, 1.0f);
            }

            StartCoroutine("ActiveSkill_Start");
            // The boost starts right away, without the pause that delays the hit, so it overlaps
            // the animation.
            StartCoroutine(IgnitionAttack(mySquad.squadInfo.GetPercentDamage(activeSkillData.value, false), activeSkillData.sec));
        }

        return result;
    }

    IEnumerator IgnitionAttack(float damagePercent, float timeToReset)
    {
        myUnit.mySquad.SetIncreaseDamage(damagePercent);

        yield return new WaitForSeconds(timeToReset);

        // After sec seconds the increase is set to 0, not back to an earlier value, so any other
        // increase set in between is cleared as well.
        myUnit.mySquad.SetIncreaseDamage(0);
    }
}
