/*
 * Hero skill that finds the living ally squad with the lowest HP share near this hero, sends this
 * squad's leader to it, and on arrival puts two conditions on this squad. ActivateSkill gathers
 * and sorts the allies. ActiveSkill_Start waits out the pause and starts the move. MoveFinished
 * applies the effects, either as the move callback or directly when no move is needed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeroActive_BULWARK : ActiveSkill
{
    public List<Unit> allyList = new List<Unit>();

    private SkillData mainSkill = null;

    public override void Awake()
    {
        base.Awake();

        skillIndex = 3;
    }

    protected void UpdateActiveSkillAlly()
    {
        allyList.Clear();

        // Collects the leaders of ally units within LONG_DISTANCE of this hero's leader, one entry
        // per squad, leaving out this hero's own leader and any dead leader.
        int tempCount = Physics2D.OverlapCircleNonAlloc(myUnit.GetLeaderPosition(), Unit.LONG_DISTANCE, _targetHits, myUnit.myAllyLayerMask);

        if (tempCount > 0)
        {
            for (int i = 0; i < tempCount; i++)
            {
                Unit tempUnit = _targetHits[i].GetComponent<Unit>().GetLeader();

                if (allyList.Contains(tempUnit) == false)
                {
                    if (tempUnit != myUnit.GetLeader() && tempUnit.IsAlive() == true)
                    {
                        allyList.Add(tempUnit);
                    }
                }
            }
        }

        //hp 낮은 순서대로 정렬
        allyList.Sort(delegate (Unit x, Unit y)
        {
            // Sorts ascending by HP share, so allyList[0] is the most hurt: 0.4 against 0.9
            // returns -1, and 0.4 sorts first.
            if (x.GetPercentHP() > y.GetPercentHP()) return 1;
            if (x.GetPercentHP() < y.GetPercentHP()) return -1;
            else return 0;
        });
    }

    protected override IEnumerator ActiveSkill_Start()
    {
        yield return StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));        

        PlayActiveAnimation();

        GS.m.gameLayer.activeSkillGlow.Spawn(mySquad.GetLeaderPosition(), eSPAWNTYPE.DEFAULT, null);

        if (activeTargets.Count > 0)
        {
            if (myUnit.IsAlive() == true)
            {
                // A target at full HP needs no approach, so the effects land at once; otherwise
                // MoveFinished waits until the leader arrives.
                if (activeTargets[0].GetPercentHP() < 1.0f)
                {
                    myUnit.mySquad.GetLeader().MoveIgnoreUnit(activeTargets[0].GetLeaderPosition(), MoveFinished, false);
                    myUnit.mySquad.SetColor(new Color(0f, 1f, 0.54f));
                }
                else
                {
                    MoveFinished();
                }
            }            
        }
    }

    public override bool ActivateSkill(bool isPVPEnemy)
    {
        bool result = false;

        UpdateActiveSkillAlly();

        // Loaded once and kept; MoveFinished reads mainSkill.condition, so this must be set before
        // any path reaches it.
        if (mainSkill == null)
        {
            mainSkill = ZCV.m.xmlManager.GetHeroActiveSkillParser(eHEROACTIVESKILL.BULWARK).GetMainSkill();
        }

        if (allyList.Count > 0)
        {
            activeTargets.Clear();
            activeTargets.Add(allyList[0].mySquad);

            if (isPVPEnemy == false)
            {
                GS.m.gameManager.EnableActionCamera(mySquad, activeTargets);
            }

            StartCoroutine("ActiveSkill_Start");

            result = true;
        }
        else
        {
            if (isPVPEnemy == false)
            {
                GS.m.gameManager.EnableActionCamera(mySquad, activeTargets);
            }

            // With no ally in reach, the skill still counts as used and the conditions go on this
            // squad at once.
            MoveFinished();

            result = true;
        }

        return result;
    }

    private void MoveFinished()
    {
        // Nothing is applied if this squad died during the pause or the move.
        if (mySquad.IsAlive() == true)
        {
            mySquad.SetColor(Color.white);

            GS.m.soundManager.PlayEffectByTypeOnce(SOUNDTYPE.ACTIVE_HERO_GUARD_A);

            if (myUnit.IsAlive() == true)
            {
                GS.m.fxManager.Spawn(myUnit.GetLeaderPosition(), FX.HERO_GUARD_01, 0, mySquad.GetLeader().IsLeft());
            }            

            mySquad.SetCondition(mainSkill.condition, activeSkillData.value);
            mySquad.SetCondition((eCONDITION)activeSkillData.condition, activeSkillData.sec);
        }
    }    
}
