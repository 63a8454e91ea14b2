/*
 * Priest healer: leaders default to four skill targets, and the most wounded in vision are picked
 * as for the cleric. The skill heals each of them and gives the first, lowest-HP ally a bonus
 * heal.
 */
using System.Collections;
using UnityEngine;

public class Unit_C3_PRIEST : Unit_C1_ACOLYTE
{
    public override void Spawn(UnityEngine.Vector3 position, eSPAWNTYPE spawnType, object param)
    {
        base.Spawn(position, spawnType, param);

        // Player-side leaders overwrite this default in StartGame.
        if (isLeader)
            MAX_ACTIVE_TARGET = 4;
    }

    public override void StartGame()
    {
        base.StartGame();

        if (isLeader && !mySquad.IamPrisoner() && !IamEnemy() && !DataInfo.IsHeroBoss(mySquad.squadInfo.unitType))
        {
            MAX_ACTIVE_TARGET = (int)mySquad.mySquadInfo.activeSkillDataList[ZCV.MAIN_INDEX].value;
        }
    }

    protected override IEnumerator ActiveSkill_Start()
    {
        yield return StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));

        GS.m.fxManager.Spawn(GetLeaderPosition(), FX.HEAL_03, 0f, mySquad.GetLeader().IsLeft());
        GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ACTIVE_HEAL_03);

        for (int i = 0; i < activeTargets.Count; i++)
        {
            activeTargets[i].AddHP(mySquad.squadInfo.GetTotalPercentDamage(mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].value), isLeader, true, LabelManager.eFONTCOLOR.HEAL);

            // The bonus scales the normal heal by the skill data's damage as a percent. For
            // example, a heal of 200 with damage 50 adds 100, so the most wounded gets 300 in
            // total.
            if (i == 0)
                activeTargets[i].AddHP(mySquad.squadInfo.GetTotalPercentDamage(mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].value) * (mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].damage * 0.01f),
                                        isLeader, true, LabelManager.eFONTCOLOR.HEAL);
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
                if (i < MAX_ACTIVE_TARGET)
                    activeTargets.Add(_targetEnemyList[i].mySquad);
                else
                    break;
            }

            // Fires only when the cap admits at least one ally, as for the cleric.
            if (activeTargets.Count > 0)
            {
                if (!isPVPEnemy)
                    GS.m.gameManager.EnableActionCamera(mySquad, activeTargets, 1f);
                StartCoroutine("ActiveSkill_Start");
                fire = true;
            }
        }

        return fire;
    }
}
