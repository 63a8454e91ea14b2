/*
 * Cleric healer: leaders default to three skill targets, and the active skill fires only when at
 * least one target fits under the cap. The skill plays one heal effect at the caster, then heals
 * each selected ally by the same amount.
 */
using System.Collections;

public class Unit_C2_CLERIC : Unit_C1_ACOLYTE
{
    public override void Spawn(UnityEngine.Vector3 position, eSPAWNTYPE spawnType, object param)
    {
        base.Spawn(position, spawnType, param);

        if (isLeader)
            MAX_ACTIVE_TARGET = 3;
    }

    public override void StartGame()
    {
        base.StartGame();

        if (isLeader && !mySquad.IamPrisoner() && !IamEnemy() && !DataInfo.IsHeroBoss(mySquad.squadInfo.unitType))
        {
            MAX_ACTIVE_TARGET = (int)mySquad.mySquadInfo.activeSkillDataList[ZCV.MAIN_INDEX].value;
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

            // With a cap of 0 no ally is taken, so the skill neither fires nor moves the camera,
            // unlike the acolyte version.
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

    protected override IEnumerator ActiveSkill_Start()
    {
        yield return StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));

        // One effect at the caster's leader replaces the per-target effects of the acolyte skill.
        GS.m.fxManager.Spawn(GetLeaderPosition(), FX.HEAL_02, 0f, mySquad.GetLeader().IsLeft());
        GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ACTIVE_HEAL_02);

        for (int i = 0; i < activeTargets.Count; i++)
            activeTargets[i].AddHP(mySquad.squadInfo.GetTotalPercentDamage(mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].value), isLeader, true, LabelManager.eFONTCOLOR.HEAL);
    }
}
