/*
 * Keeps the player's owned squads and a separate tutorial roster as lists of MySquadInfo, together
 * with the current normal, PvP and PvP-defense set indices. Most accessors take a list position,
 * assert it, and return a fallback (null, 0, false, Vector3.zero or a MAX enum) when it is out of
 * range; per-set selection flags and positions live in arrays inside each entry. Level, class,
 * passive and active-skill changes read limits and stats from the squad parsers on
 * ZCV.m.xmlManager, and SetXmlData rebuilds the derived skill data afterwards. Initialize clears
 * state and calls LoadData; OnGetValueComplete then either parses the saved JSON or builds a
 * starting roster with FirsttimeLoad, fills the tutorial roster, and sets isReady. ToJson and the
 * static ParseData share one per-squad layout, with a hero variant in each.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class MySquadData : ZDataManagerBase
{
    /// <summary>
    /// Chooses the hero layout in ToJson, which writes three extra stats entries. Nothing in this
    /// class sets it to true.
    /// </summary>
    protected bool amIHero = false;
    /// <summary>
    /// Battle set currently in use. The SetSelect and GetSelect overloads without a set argument
    /// index each entry's isBattleSetSelected with this value.
    /// </summary>
    public int battleSetIndex = 0;
    public int pvpSetIndex = 0;
    public int pvpDefenseSetIndex = 0;
    /// <summary>
    /// Main roster. Each entry's index field is kept equal to its list position by Add and
    /// RemoveAt.
    /// </summary>
    protected List<MySquadInfo> mySquadList = new List<MySquadInfo>();
    /// <summary>
    /// Tutorial roster, filled by TutorialInit through Add_Tutorial. It is cleared only in
    /// Initialize and is never saved by ToJson.
    /// </summary>
    protected List<MySquadInfo> myTutorialSquadList = new List<MySquadInfo>();
    /// <summary>
    /// Cap checked by Add and Add_Tutorial. Initialize sets it to int.MaxValue, so in practice the
    /// count never refuses an entry after initialization.
    /// </summary>
    protected int maxSlotCount = 0;
    /// <summary>
    /// Previous set index. It is written by both SetBattleSet and SetPvPSet, so it holds whichever
    /// of the two was changed last.
    /// </summary>
    private int lastBattleSet = 0;

    public int Count
    {
        get { return mySquadList.Count; }
    }

    public int TutorialCount
    {
        get { return myTutorialSquadList.Count; }
    }

    public MySquadInfo GetMySquadInfo(int index)
    {
        ZDebug.Assert(index >= 0 && index < mySquadList.Count);
        if (index >= 0 && index < mySquadList.Count)
        {
            return mySquadList[index];
        }
        return null;
    }

    public MySquadInfo GetTutorialMySquadInfo(int index)
    {
        ZDebug.Assert(index >= 0 && index < myTutorialSquadList.Count);
        if (index >= 0 && index < myTutorialSquadList.Count)
        {
            return myTutorialSquadList[index];
        }
        return null;
    }

    /// <summary>
    /// Returns the SquadInfo inside the wrapper, so changes made to the result affect the stored
    /// squad.
    /// </summary>
    public SquadInfo GetSquadInfo(int index)
    {
        ZDebug.Assert(index >= 0 && index < mySquadList.Count);
        if (index >= 0 && index < mySquadList.Count)
        {
            return mySquadList[index].squad;
        }
        return null;
    }

    public SquadInfo GetTutorialSquadInfo(int index)
    {
        ZDebug.Assert(index >= 0 && index < myTutorialSquadList.Count);
        if (index >= 0 && index < myTutorialSquadList.Count)
        {
            return myTutorialSquadList[index].squad;
        }
        return null;
    }

    /// <summary>
    /// Builds the level-1 entry from the parser for the squad's type, marks it as an ally and adds
    /// it as a non-purchased squad.
    /// </summary>
    public void AddNewSquad(eSQUAD newSquad)
    {
        eSQUAD newSquadValue = newSquad;
        eSQUADTYPE squadType = DataInfo.GetSquadType(newSquadValue);
        SquadParser squadParser = ZCV.m.xmlManager.GetSquadParser(squadType);
        SquadInfo mySquadInfo = squadParser.GetSquadInfo(1);
        mySquadInfo.unitType = eUNIT.ALLY;
        Add(mySquadInfo, false);
    }

    /// <summary>
    /// Appends a wrapped squad. A null squad or a full roster makes the call do nothing, with no
    /// error or return value.
    /// </summary>
    public void Add(SquadInfo newSquad, bool isPurchased = false)
    {
        if (newSquad != null && mySquadList.Count < maxSlotCount)
        {
            MySquadInfo myNewInfo = new MySquadInfo();
            myNewInfo.squad = newSquad;

            // A purchased squad starts with no normal or PvP set selected, so it does not appear
            // in any battle set until it is picked.
            if (isPurchased)
            {
                for (int setIndex = 0; setIndex < myNewInfo.isBattleSetSelected.Length; setIndex++)
                {
                    myNewInfo.isBattleSetSelected[setIndex] = false;
                }
                for (int setIndex = 0; setIndex < myNewInfo.isPVPBattleSetSelected.Length; setIndex++)
                {
                    myNewInfo.isPVPBattleSetSelected[setIndex] = false;
                }
            }

            // Fills the skill data and passive conditions from the XML before the entry is stored,
            // so the entry is usable as soon as it is in the list.
            SetXmlData(ref myNewInfo);

            // Assigned before appending, so the stored index equals the entry's position; for
            // example, with 3 entries the new one gets index 3.
            myNewInfo.index = mySquadList.Count;
            mySquadList.Add(myNewInfo);
        }
    }

    /// <summary>
    /// Same as Add for the tutorial roster, but it has no purchase handling and shares the same
    /// maxSlotCount cap.
    /// </summary>
    public void Add_Tutorial(SquadInfo newSquad)
    {
        if (newSquad != null && myTutorialSquadList.Count < maxSlotCount)
        {
            MySquadInfo myNewInfo = new MySquadInfo();
            myNewInfo.squad = newSquad;

            SetXmlData(ref myNewInfo);

            myNewInfo.index = myTutorialSquadList.Count;
            myTutorialSquadList.Add(myNewInfo);
        }
    }

    /// <summary>
    /// Removes an entry and keeps each index field equal to its position.
    /// </summary>
    public void RemoveAt(int index)
    {
        ZDebug.Assert(index >= 0 && index < mySquadList.Count);
        if (index >= 0 && index < mySquadList.Count)
        {
            mySquadList.RemoveAt(index);
            // Shifts the later entries down by one. For example, removing position 1 from 4
            // entries turns the former indexes 2 and 3 into 1 and 2.
            for (int i = index; i < Count; i++)
            {
                mySquadList[i].index--;
            }
        }
    }

    public eSQUADTYPE GetSquadType(int index)
    {
        ZDebug.Assert(index >= 0 && index < mySquadList.Count);
        if (index >= 0 && index < mySquadList.Count)
        {
            return mySquadList[index].squad.squadType;
        }
        return eSQUADTYPE.MAX;
    }

    public eSQUAD GetSquad(int index)
    {
        ZDebug.Assert(index >= 0 && index < mySquadList.Count);
        if (index >= 0 && index < mySquadList.Count)
        {
            return mySquadList[index].squad.squad;
        }
        return eSQUAD.MAX;
    }

    /// <summary>
    /// Groups levels in tens using integer division. Levels 1 to 10 give 0, 11 to 20 give 1 and 21
    /// gives 2; level 0 also gives 0, because C# division truncates toward zero.
    /// </summary>
    public static int GetTierByLevel(int level)
    {
        int retTier = (level - 1) / 10;
        return retTier;
    }

    /// <summary>
    /// Returns the tier of the squad at a list position, or 0 when the position is out of range.
    /// </summary>
    public int GetTier(int index)
    {
        ZDebug.Assert(index >= 0 && index < mySquadList.Count);
        if (index >= 0 && index < mySquadList.Count)
        {
            return GetTierByLevel(mySquadList[index].squad.level);
        }
        return 0;
    }

    public int GetLevel(int index)
    {
        ZDebug.Assert(index >= 0 && index < mySquadList.Count);
        if (index >= 0 && index < mySquadList.Count)
        {
            return mySquadList[index].squad.level;
        }
        return 0;
    }

    public ePASSIVESKILL GetPassiveSkill(int index)
    {
        ZDebug.Assert(index >= 0 && index < mySquadList.Count);
        if (index >= 0 && index < mySquadList.Count)
        {
            return mySquadList[index].squad.passive;
        }

        return ePASSIVESKILL.MAX;
    }

    public int GetPassiveLevel(int index)
    {
        ZDebug.Assert(index >= 0 && index < mySquadList.Count);
        if (index >= 0 && index < mySquadList.Count)
        {
            return mySquadList[index].squad.passiveLevel;
        }

        return 0;
    }

    public int GetLastBattleSet()
    {
        return lastBattleSet;
    }

    /// <summary>
    /// Records the outgoing battle set in lastBattleSet before switching.
    /// </summary>
    public void SetBattleSet(int battleSet)
    {
        // The old value must be copied first, because the next line overwrites battleSetIndex.
        this.lastBattleSet = battleSetIndex;
        this.battleSetIndex = battleSet;
    }

    public int GetBattleSet()
    {
        return battleSetIndex;
    }

    /// <summary>
    /// Switches the PvP set and stores the old PvP index in the same lastBattleSet field that
    /// SetBattleSet uses.
    /// </summary>
    public void SetPvPSet(int battleSet)
    {
        this.lastBattleSet = pvpSetIndex;
        this.pvpSetIndex = battleSet;
    }

    public int GetPvPSet()
    {
        return pvpSetIndex;
    }

    /// <summary>
    /// Changes only the defense index. Unlike the other two setters, it leaves lastBattleSet as it
    /// is.
    /// </summary>
    public void SetPvPDefenseSet(int battleSet)
    {
        this.pvpDefenseSetIndex = battleSet;
    }

    public int GetPvPDefenseSet()
    {
        return pvpDefenseSetIndex;
    }

    /// <summary>
    /// The battleSet argument indexes pvpSetVector directly, and only the squad position is
    /// range-checked.
    /// </summary>
    public void SetPVPPosition(int index, int battleSet, Vector3 position)
    {
        ZDebug.Assert(index >= 0 && index < mySquadList.Count);
        if (index >= 0 && index < mySquadList.Count)
        {
            mySquadList[index].pvpSetVector[battleSet] = position;
        }
    }

    public Vector3 GetPVPPosition(int index, int battleSet)
    {
        ZDebug.Assert(index >= 0 && index < mySquadList.Count);
        if (index >= 0 && index < mySquadList.Count)
        {
            return mySquadList[index].pvpSetVector[battleSet];
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Stores a normal-set position. Only x and y survive saving, because ToJson writes each
    /// position as a Vector2.
    /// </summary>
    public void SetPosition(int index, int battleSet, Vector3 position)
    {
        ZDebug.Assert(index >= 0 && index < mySquadList.Count);
        if (index >= 0 && index < mySquadList.Count)
        {
            mySquadList[index].battleSetVector[battleSet] = position;
        }
    }

    /// <summary>
    /// Same lookup as GetPVPPosition but on battleSetVector, and without the assert, so an
    /// out-of-range position quietly returns Vector3.zero.
    /// </summary>
    public Vector3 GetPosition(int index, int battleSet)
    {
        if (index >= 0 && index < mySquadList.Count)
        {
            return mySquadList[index].battleSetVector[battleSet];
        }
        return Vector3.zero;
    }

    public void SetSelect(int index, int battleSet, bool selected)
    {
        ZDebug.Assert(index >= 0 && index < mySquadList.Count);
        if (index >= 0 && index < mySquadList.Count)
        {
            mySquadList[index].isBattleSetSelected[battleSet] = selected;
        }
    }

    public bool GetSelect(int index, int battleSet)
    {
        ZDebug.Assert(index >= 0 && index < mySquadList.Count);
        if (index >= 0 && index < mySquadList.Count)
        {
            return mySquadList[index].isBattleSetSelected[battleSet];
        }
        return false;
    }

    /// <summary>
    /// Sets the flag for the active battle set held in battleSetIndex.
    /// </summary>
    public void SetSelect(int index, bool selected)
    {
        ZDebug.Assert(index >= 0 && index < mySquadList.Count);
        if (index >= 0 && index < mySquadList.Count)
        {
            mySquadList[index].isBattleSetSelected[battleSetIndex] = selected;
        }
    }

    public bool GetSelect(int index)
    {
        ZDebug.Assert(index >= 0 && index < mySquadList.Count);
        if (index >= 0 && index < mySquadList.Count)
        {
            return mySquadList[index].isBattleSetSelected[battleSetIndex];
        }
        return false;
    }

    public void SetPVPSelect(int index, int battleSet, bool selected)
    {
        ZDebug.Assert(index >= 0 && index < mySquadList.Count);
        if (index >= 0 && index < mySquadList.Count)
        {
            mySquadList[index].isPVPBattleSetSelected[battleSet] = selected;
        }
    }

    /// <summary>
    /// Sets the flag for the active PvP set held in pvpSetIndex.
    /// </summary>
    public void SetPVPSelect(int index, bool selected)
    {
        ZDebug.Assert(index >= 0 && index < mySquadList.Count);
        if (index >= 0 && index < mySquadList.Count)
        {
            mySquadList[index].isPVPBattleSetSelected[this.pvpSetIndex] = selected;
        }
    }

    public bool GetPvPSelect(int index)
    {
        ZDebug.Assert(index >= 0 && index < mySquadList.Count);
        if (index >= 0 && index < mySquadList.Count)
        {
            return mySquadList[index].isPVPBattleSetSelected[this.pvpSetIndex];
        }
        return false;
    }

    public bool GetPvPSelect(int index, int setIndex)
    {
        ZDebug.Assert(index >= 0 && index < mySquadList.Count);
        if (index >= 0 && index < mySquadList.Count)
        {
            return mySquadList[index].isPVPBattleSetSelected[setIndex];
        }
        return false;
    }

    /// <summary>
    /// Defense selection has no array of its own; it reads isPVPBattleSetSelected at
    /// pvpDefenseSetIndex, so it shares flags with the PvP sets.
    /// </summary>
    public bool GetPvPDefenseSelect(int index)
    {
        ZDebug.Assert(index >= 0 && index < mySquadList.Count);
        if (index >= 0 && index < mySquadList.Count)
        {
            return mySquadList[index].isPVPBattleSetSelected[this.pvpDefenseSetIndex];
        }
        return false;
    }

    /// <summary>
    /// Resets the main passive condition to the default from the squad type's parser.
    /// </summary>
    public void SetConditionMain(int index)
    {
        ZDebug.Assert(index >= 0 && index < mySquadList.Count);
        if (index >= 0 && index < mySquadList.Count)
        {
            PassiveCondition conditionMain = ZCV.m.xmlManager.GetSquadParser(mySquadList[index].squad.squadType).GetPassiveConditionMain();
            SetConditionMain(index, ref conditionMain);
        }
    }

    /// <summary>
    /// Copies the values into the existing conditionMain object rather than replacing the
    /// reference, so callers that already hold it see the change.
    /// </summary>
    public void SetConditionMain(int index, ref PassiveCondition newCondition)
    {
        ZDebug.Assert(index >= 0 && index < mySquadList.Count);
        if (index >= 0 && index < mySquadList.Count)
        {
            mySquadList[index].conditionMain.Copy(newCondition);
        }
    }

    public PassiveCondition GetConditionMain(int index)
    {
        ZDebug.Assert(index >= 0 && index < mySquadList.Count);
        if (index >= 0 && index < mySquadList.Count)
        {
            return mySquadList[index].conditionMain;
        }
        return null;
    }

    /// <summary>
    /// Resets the sub condition to the parser's entry for the squad's current passiveLevel.
    /// </summary>
    public void SetConditionSub(int index)
    {
        ZDebug.Assert(index >= 0 && index < mySquadList.Count);
        if (index >= 0 && index < mySquadList.Count)
        {
            var passiveCondition = ZCV.m.xmlManager.GetSquadParser(mySquadList[index].squad.squadType).GetPassiveCondition(mySquadList[index].squad.passiveLevel);
            SetConditionSub(index, ref passiveCondition);
        }
    }

    public void SetConditionSub(int index, ref PassiveCondition newCondition)
    {
        ZDebug.Assert(index >= 0 && index < mySquadList.Count);
        if (index >= 0 && index < mySquadList.Count)
        {
            mySquadList[index].conditionSub.Copy(newCondition);
        }
    }

    public PassiveCondition GetConditionSub(int index)
    {
        ZDebug.Assert(index >= 0 && index < mySquadList.Count);
        if (index >= 0 && index < mySquadList.Count)
        {
            return mySquadList[index].conditionSub;
        }
        return null;
    }

    /// <summary>
    /// Two limits must both hold: the passive level must not exceed the highest level the squad's
    /// level allows, and it must be below the type's absolute maximum.
    /// </summary>
    public bool CanAddPassiveLevelAt(int index)
    {
        ZDebug.Assert(index >= 0 && index < mySquadList.Count);
        SquadParser squadParser = ZCV.m.xmlManager.GetSquadParser(mySquadList[index].squad.squadType);
        int maxPotentialPassiveLevel = squadParser.GetMaxPossiblePassiveLevel(mySquadList[index].squad.level);
        // The first check uses <=, so a squad already at its level-based limit can still go one
        // step past it. For example, with a limit of 3 and passiveLevel 3, this returns true as
        // long as 3 is below the maximum.
        if (mySquadList[index].squad.passiveLevel <= maxPotentialPassiveLevel && mySquadList[index].squad.passiveLevel < squadParser.GetMaxPassiveLevel())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Raises passiveLevel by one only when CanAddPassiveLevelAt allows it, and returns whether it
    /// did. conditionSub is not refreshed here; SetConditionSub(index) does that.
    /// </summary>
    public bool AddPassiveLevelAt(int index)
    {
        ZDebug.Assert(index >= 0 && index < mySquadList.Count);
        if (CanAddPassiveLevelAt(index))
        {
            mySquadList[index].squad.passiveLevel++;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Only the first active skill is considered. It is at maximum once its level reaches the skill
    /// parser's count minus one.
    /// </summary>
    public bool IsMaxActiveLevelAt(int index)
    {
        ZDebug.Assert(index >= 0 && index < mySquadList.Count);

        SkillParser skillParser = ZCV.m.xmlManager.GetActiveSkillParser((eACTIVESKILL)mySquadList[index].squad.activeList[0].skillIndex);
        if (mySquadList[index].squad.activeList[0].level < skillParser.GetCount() - 1)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Uses the skill parser's GetMaxLevel rather than GetCount, so this can disagree with
    /// IsMaxActiveLevelAt when the two values differ.
    /// </summary>
    public bool CanAddActiveLevelAt(int index)
    {
        ZDebug.Assert(index >= 0 && index < mySquadList.Count);

        SkillParser skillParser = ZCV.m.xmlManager.GetActiveSkillParser((eACTIVESKILL)mySquadList[index].squad.activeList[0].skillIndex);
        if (mySquadList[index].squad.activeList[0].level < skillParser.GetMaxLevel() - 1)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Raises the first active skill's level by one when allowed. The derived activeSkillDataList
    /// is not rebuilt here.
    /// </summary>
    public bool AddActiveLevelAt(int index)
    {
        ZDebug.Assert(index >= 0 && index < mySquadList.Count);
        if (CanAddActiveLevelAt(index))
        {
            Debug.LogError("LEVELUP");
            mySquadList[index].squad.activeList[0].level++;
            return true;
        }

        return false;
    }

    public int GetActiveLevelAt(int index)
    {
        ZDebug.Assert(index >= 0 && index < mySquadList.Count);
        return mySquadList[index].squad.activeList[0].level;
    }

    /// <summary>
    /// Jumps a squad straight to the level after the license's minimum level. For example, a
    /// minimum level of 20 gives level 21, applied only if 21 is below the parser's maximum level.
    /// </summary>
    public bool ExpressLevelUp(int index, eLICENSE expressSubType)
    {
        ZDebug.Assert(index >= 0 && index < mySquadList.Count);
        bool goesToNextLevel = false;

        if (index >= 0 && index < mySquadList.Count)
        {
            MySquadInfo mySquadInfo = mySquadList[index];
            SquadInfo prevSquadInfo = GetSquadInfo(index);
            SquadParser squadParser = ZCV.m.xmlManager.GetSquadParser(prevSquadInfo.squadType);

            // The target comes from the license type alone, not from the squad's current level, so
            // this can also move a squad to a lower level.
            int nextLevel = ZCV.m.xmlManager.GetLicenseParser().GetMinLevel(expressSubType) + 1;
            if (nextLevel < squadParser.GetMaxLevel())
            {
                SquadInfo nextSquadInfo = squadParser.GetSquadInfo(nextLevel);
                goesToNextLevel = true;

                //Update current squad info
                mySquadInfo.squad.ap = nextSquadInfo.ap;
                mySquadInfo.squad.level = nextLevel;
                mySquadInfo.squad.hp = nextSquadInfo.hp;
                mySquadInfo.squad.damage = nextSquadInfo.damage;

                Debug.Log("BEFORE EXP : " + mySquadInfo.squad.exp + " NEXT EXP : " + nextSquadInfo.exp);
                // The squad value and exp come from the target level's row, so the squad can
                // change class and its exp matches that level's base.
                mySquadInfo.squad.squad = nextSquadInfo.squad;
                mySquadInfo.squad.exp = nextSquadInfo.exp;

                //new class reached - update high tier
                if (ZCV.m.gameData.SetHighTier(mySquadInfo.squad.squadType, mySquadInfo.squad.squad))
                {
                    Debug.Log("Refresh " + mySquadInfo.squad.squadType + " High Tier");
                }

                // Rebuilds the skills and passive data for the new level before resetting the
                // active skill from the parser.
                SetXmlData(ref mySquadInfo);
                squadParser.ResetActiveSkill(ref mySquadInfo.squad);
            }
        }

        return goesToNextLevel;
    }

    /// <summary>
    /// Raises a squad by one level. With isHero, index refers to ZCV.m.heroData's list and the hero
    /// parser is chosen by type and star. Returns true only when the level was applied.
    /// </summary>
    public bool AddLevelAt(int index, bool goNextClass = false, bool isHero = false)
    {
        ZDebug.Assert(index >= 0 && index < mySquadList.Count);
        bool goesToNextLevel = false;

        if (index >= 0 && index < mySquadList.Count)
        {
            MySquadInfo mySquadInfo;
            SquadInfo prevSquadInfo;
            SquadParser squadParser;
            // Heroes use a parser keyed by both squad type and star, while normal squads use the
            // type alone.
            if (isHero)
            {
                mySquadInfo = ZCV.m.heroData.GetMySquadInfo(index);
                prevSquadInfo = mySquadInfo.squad;
                squadParser = ZCV.m.xmlManager.GetHeroParser(prevSquadInfo.squadType, prevSquadInfo.star);
                Debug.Log("squadInfo.squadType : " + prevSquadInfo.squadType + " squadInfo.star : " + prevSquadInfo.star);
            }
            else
            {
                mySquadInfo = mySquadList[index];
                prevSquadInfo = GetSquadInfo(index);
                squadParser = ZCV.m.xmlManager.GetSquadParser(prevSquadInfo.squadType);
            }

            // The level must stay strictly below the parser's GetMaxLevel. For example, if
            // GetMaxLevel is 60, a squad at 59 cannot rise.
            int nextLevel = mySquadInfo.squad.level + 1;
            Debug.Log("nextLevel : " + nextLevel + " squadParser.GetMaxLevel() : " + squadParser.GetMaxLevel() + " index : " + index);

            if (nextLevel < squadParser.GetMaxLevel())
            {
                SquadInfo nextSquadInfo = squadParser.GetSquadInfo(nextLevel);
                // A level whose row changes the squad class is refused unless goNextClass is
                // passed. For example, if 10 to 11 changes class, a plain call returns false and
                // changes nothing.
                if (prevSquadInfo.squad == nextSquadInfo.squad || goNextClass)
                {
                    goesToNextLevel = true;

                    //Update current squad info
                    mySquadInfo.squad.ap = nextSquadInfo.ap;
                    mySquadInfo.squad.level = nextLevel;
                    mySquadInfo.squad.hp = nextSquadInfo.hp;
                    mySquadInfo.squad.damage = nextSquadInfo.damage;

                    Debug.Log("BEFORE EXP : " + mySquadInfo.squad.exp + " NEXT EXP : " + nextSquadInfo.exp);
                    // The level-up achievement is counted and saved only for normal squads.
                    if (!isHero)
                    {
                        ZCV.m.questManager.AddAchieve(eQUEST.LEVELUP, 1, 0, 0);
                        ZCV.m.questManager.SaveData();
                    }

                    //Level up
                    if (goNextClass)
                    {
                        // For heroes the squad value and exp stay unchanged; only the stats above
                        // change.
                        if (!isHero)
                        {
                            mySquadInfo.squad.squad = nextSquadInfo.squad;
                            mySquadInfo.squad.exp = nextSquadInfo.exp;
                        }

                        //new class reached - update high tier
                        if (ZCV.m.gameData.SetHighTier(mySquadInfo.squad.squadType, mySquadInfo.squad.squad))
                        {
                            Debug.Log("Refresh " + mySquadInfo.squad.squadType + " High Tier");
                        }
                        // Heroes rebuild their derived data through MyHeroData's version, squads
                        // through this class's version.
                        if (isHero)
                        {
                            MyHeroData.SetXmlData(ref mySquadInfo);
                        }
                        else
                        {
                            SetXmlData(ref mySquadInfo);
                        }
                        // The active skill is reset only on a class change; a same-class level-up
                        // keeps the current skill levels.
                        squadParser.ResetActiveSkill(ref mySquadInfo.squad);
                    }
                }
            }

            Debug.Log("AddLevelAt: " + index + " to level: " + mySquadInfo.squad.level + " " + goesToNextLevel + " squad : " + mySquadInfo.squad.squad);
        }

        return goesToNextLevel;
    }

    /// <summary>
    /// A class change needs three things: a level that is a multiple of 10, a level below the
    /// parser's row count minus one, and an exp ratio above 0.99. For example, level 20 with a full
    /// exp bar qualifies, but level 21 does not.
    /// </summary>
    public bool CanGoNextClassAt(int index)
    {
        bool canLvUp = false;

        ZDebug.Assert(index >= 0 && index < mySquadList.Count);
        if (index >= 0 && index < mySquadList.Count)
        {
            if (mySquadList[index].squad.level % 10 == 0 && mySquadList[index].squad.level < (ZCV.m.xmlManager.GetSquadParser(mySquadList[index].squad.squadType).GetCount() - 1) && mySquadList[index].squad.GetExpRatio() > 0.99f)
            {
                canLvUp = true;
            }
        }

        return canLvUp;
    }

    /// <summary>
    /// Returns true for any squad above level 10.
    /// </summary>
    public bool CanReLicenseAt(int index)
    {
        bool canReLicense = false;

        ZDebug.Assert(index >= 0 && index < mySquadList.Count);
        if (index >= 0 && index < mySquadList.Count)
        {
            if (mySquadList[index].squad.level > 10)
            {
                canReLicense = true;
            }
        }

        return canReLicense;
    }

    /// <summary>
    /// Opens the first slotCount of the four slots and closes the rest. For example, 2 opens slots
    /// 0 and 1 and closes 2 and 3; a value of 4 or more opens all four.
    /// </summary>
    public void SetSlotCountAt(int index, int slotCount)
    {
        ZDebug.Assert(index >= 0 && index < mySquadList.Count);
        ZDebug.Assert(slotCount >= 0 && index < mySquadList.Count);

        if (index >= 0 && index < mySquadList.Count)
        {
            // Slots are only toggled when their state differs, so calling this again with the same
            // count changes nothing.
            for (int i = 0; i < 4; i++)
            {
                if (i < slotCount)
                {
                    if (mySquadList[index].squad.IsSlotOpen(i) == false)
                    {
                        mySquadList[index].squad.SetSlotOpen(i);
                    }
                }
                else
                {
                    if (mySquadList[index].squad.IsSlotOpen(i) == true)
                    {
                        mySquadList[index].squad.SetSlotClose(i);
                    }
                }
            }
        }
    }

    // Multi-data methods ------------------------------------------------------
    public override void Initialize(ZNetData newNetData)
    {
        // Lists are cleared and the key is set before loading, because LoadData and the network
        // callbacks read strPrefKey.
        isReady = false;
        mySquadList.Clear();
        myTutorialSquadList.Clear();
        strPrefKey = PrefString.SQUAD_DATA;
        base.Initialize(newNetData);

        // Set after the base call; Add and Add_Tutorial check it when the loaded data is built.
        maxSlotCount = int.MaxValue;
        LoadData();
    }

    /// <summary>
    /// Builds the starting roster from the first-time parser and saves it. It runs when no saved
    /// squad data exists.
    /// </summary>
    public override void FirsttimeLoad()
    {
        Debug.Log("FirsttimeLoad setting: " + strPrefKey);

        int selectedCount = 0;
        //Get eSQUAD
        List<SpawnSquadData> squadDataList = ZCV.m.firsttimeParser.squadList;
        for (int i = 0; i < squadDataList.Count; i++)
        {
            eSQUAD squad = squadDataList[i].squad;
            eSQUADTYPE squadType = DataInfo.GetSquadType(squad);
            SquadParser squadParser = ZCV.m.xmlManager.GetSquadParser(squadType);

            //get squadInfo by level
            SquadInfo squadInfo = squadParser.GetSquadInfo(squadDataList[i].level);
            squadInfo.unitType = eUNIT.ALLY;
            squadInfo.prefabIndex = squadDataList[i].prefabIndex;

            // Rolls random tech, speed and range and resets the active skill for each starting
            // squad.
            squadParser.GetRandTechSpeedRange(ref squadInfo);
            squadParser.ResetActiveSkill(ref squadInfo);

            //Get Exp from level
            if (squadDataList[i].level > 1)
            {
                // A squad starting above level 1 gets the exp total from the parser for the level
                // below. For example, a level-5 squad receives GetExp(4, false).
                squadInfo.exp = squadParser.GetExp(squadDataList[i].level - 1, false);
            }

            Add(squadInfo);

            // Uses i as the list position, which relies on each Add appending at position i into
            // the list that Initialize cleared. Only battle set 0 gets the configured selection.
            SetSelect(i, 0, squadDataList[i].isSelect);

            // Every starting squad is selected in PvP sets 0 to 2.
            for (int pvpIndex = 0; pvpIndex < 3; pvpIndex++)
            {
                SetPVPSelect(i, pvpIndex, true);
            }

            if (squadDataList[i].isSelect == true)
            {
                selectedCount++;
            }
        }

        // If the config selects no squad, the first one is selected in the current battle set so
        // that at least one squad is active.
        if (selectedCount == 0)
        {
            Debug.LogError("Select Default Squad Select");
            ZDebug.Assert(false, "Select Default Squad Select");
            if (mySquadList.Count > 0)
            {
                SetSelect(0, true);
            }
        }

        // Saving right away stores the generated roster, so the next load parses it instead of
        // rolling new random stats.
        SaveData();
    }

    /// <summary>
    /// Requests the squad data and the three set indices in one call; the result arrives in
    /// OnGetValueComplete or OnGetValError.
    /// </summary>
    public override void LoadData(OnNetCompleteDelegate onComplete = null)
    {
        List<string> strKeys = new List<string>();
        strKeys.Add(strPrefKey);
        strKeys.Add(PrefString.BATTLE_SET);
        strKeys.Add(PrefString.PVP_SET);
        strKeys.Add(PrefString.PVP_DEFENSE_SET);

        GetNetworkData(strKeys);
    }

    /// <summary>
    /// Rebuilds the derived data of one entry: two skill entries for the main skill, the squad's
    /// passive, and copies of the main and sub passive conditions.
    /// </summary>
    public static void SetXmlData(ref MySquadInfo mySquadInfo)
    {
        // The first active skill's level is clamped to 1 to 10 before it is looked up. For
        // example, 0 becomes 1 and 12 becomes 10.
        int subSkillLevel = mySquadInfo.squad.activeList[0].level;
        if (subSkillLevel < 1)
        {
            subSkillLevel = 1;
        }
        else if (subSkillLevel > 10)
        {
            subSkillLevel = 10;
        }

        // The list is cleared first, so repeated calls always leave exactly the two entries added
        // below.
        mySquadInfo.activeSkillDataList.Clear();

        SquadParser squadParser = ZCV.m.xmlManager.GetSquadParser(mySquadInfo.squad.squadType);
        List<eACTIVESKILL> activeSkillList = squadParser.GetActiveSkill(mySquadInfo.squad.level);

        mySquadInfo.activeSkillDataList.Add(ZCV.m.xmlManager.GetActiveSkillParser(activeSkillList[ZCV.MAIN_INDEX]).GetMainSkill());
        mySquadInfo.activeSkillDataList.Add(ZCV.m.xmlManager.GetActiveSkillParser(activeSkillList[ZCV.MAIN_INDEX]).GetActiveSkill(subSkillLevel));

        // The passive comes from the squad type's parser, so any saved passive is replaced.
        mySquadInfo.squad.passive = squadParser.GetPassive();
        mySquadInfo.conditionMain.Copy(ZCV.m.xmlManager.GetSquadParser(mySquadInfo.squad.squadType).GetPassiveConditionMain());
        mySquadInfo.conditionSub.Copy(ZCV.m.xmlManager.GetSquadParser(mySquadInfo.squad.squadType).GetPassiveCondition(mySquadInfo.squad.passiveLevel));
    }

    /// <summary>
    /// Writes four keys: the roster text from ToString and the three set indices as integer
    /// strings.
    /// </summary>
    public override void SaveData(OnNetCompleteDelegate onComplete = null)
    {
        Dictionary<string, string> strData = new Dictionary<string, string>();
        strData.Add(strPrefKey, this.ToString());
        strData.Add(PrefString.BATTLE_SET, battleSetIndex.ToString());
        strData.Add(PrefString.PVP_SET, pvpSetIndex.ToString());
        strData.Add(PrefString.PVP_DEFENSE_SET, pvpDefenseSetIndex.ToString());

        SetNetworkData(strData);
    }

    /// <summary>
    /// A missing or empty squad string counts as a first run and creates a new roster; otherwise
    /// the saved roster and set indices are restored.
    /// </summary>
    public override void OnGetValueComplete(SimpleJson.JsonObject result)
    {
        Debug.Log("OnGetValueComplete: " + strPrefKey + ": " + result);
        string strData = null;
        if (result.ContainsKey(strPrefKey))
        {
            strData = ZUtil.TryGetString(strPrefKey, result);
        }

        if (string.IsNullOrEmpty(strData))
        {
            FirsttimeLoad();
        }
        else
        {
            // The set indices are read only when saved data exists; after FirsttimeLoad they keep
            // their current values.
            Parse(strData);
            battleSetIndex = ZUtil.TryGetInt(PrefString.BATTLE_SET, result);
            pvpSetIndex = ZUtil.TryGetInt(PrefString.PVP_SET, result);
            pvpDefenseSetIndex = ZUtil.TryGetInt(PrefString.PVP_DEFENSE_SET, result);
        }

        //Tutorial init
        TutorialInit();

        // isReady is set only after the main and tutorial rosters are both built.
        isReady = true;
    }

    /// <summary>
    /// A read failure logs the key and hands off to ZCV.NetDataError; isReady stays false.
    /// </summary>
    public override void OnGetValError(SimpleJson.JsonObject result)
    {
        Debug.LogError("OnGetValError: " + strPrefKey);

        ZCV.NetDataError();
    }

    public override void OnSetValueComplete(SimpleJson.JsonObject result)
    {
        Debug.Log("OnSetValueComplete: " + strPrefKey);
    }

    public override void OnSetValError(SimpleJson.JsonObject result)
    {
        Debug.LogError("OnSetValError: " + strPrefKey);

        ZCV.NetDataError();
    }

    /// <summary>
    /// Clears the roster so the parsed entries replace it rather than being added after it.
    /// </summary>
    protected override void Parse(string strData)
    {
        mySquadList.Clear();
        ParseData(strData, ref mySquadList, false);
    }

    /// <summary>
    /// Reads the array under STR_DATA_ROOT and appends one entry per element to dataList, which is
    /// not cleared here. isHero selects the hero prefab enum, the hero parser and the hero field
    /// layout.
    /// </summary>
    public static void ParseData(string strData, ref List<MySquadInfo> dataList, bool isHero)
    {
        SimpleJSON.JSONNode rootNode = SimpleJSON.JSON.Parse(strData);

        // Each element holds the index, the set flags, the positions, a stats array, the active
        // levels and the addons, matching what ToJson writes.
        SimpleJSON.JSONNode arrayNode = rootNode[StaticString.STR_DATA_ROOT];
        for (int i = 0; i < arrayNode.Count; i++)
        {
            SimpleJSON.JSONNode currNode = arrayNode[i];

            MySquadInfo squadInfo = new MySquadInfo();

            SimpleJSON.JSONNode tmpNode = currNode[StaticString.STR_DATA_INFO];
            // The saved index is restored as written; it is not checked against the entry's list
            // position.
            squadInfo.index = tmpNode.AsInt;

            tmpNode = currNode[StaticString.STR_DATA_SET];
            for (int battleSetIndex = 0; battleSetIndex < tmpNode.Count; battleSetIndex++)
            {
                squadInfo.isBattleSetSelected[battleSetIndex] = tmpNode[battleSetIndex].AsBool;
            }

            tmpNode = currNode[StaticString.STR_DATA_PVP_SET];
            for (int battleSetIndex = 0; battleSetIndex < tmpNode.Count; battleSetIndex++)
            {
                squadInfo.isPVPBattleSetSelected[battleSetIndex] = tmpNode[battleSetIndex].AsBool;
            }

            // Positions are read as two-component vectors, matching the Vector2 text that ToJson
            // writes.
            tmpNode = currNode[StaticString.STR_DATA_POSITION];
            for (int battleSetIndex = 0; battleSetIndex < tmpNode.Count; battleSetIndex++)
            {
                squadInfo.battleSetVector[battleSetIndex] = ZUtil.GetVector2WithBracket(tmpNode[battleSetIndex]);
            }

            tmpNode = currNode[StaticString.STR_DATA_PVP_POSITION];
            for (int battleSetIndex = 0; battleSetIndex < tmpNode.Count; battleSetIndex++)
            {
                squadInfo.pvpSetVector[battleSetIndex] = ZUtil.GetVector2WithBracket(tmpNode[battleSetIndex]);
            }

            // Stats array layout: 0 tech, 1 speed, 2 range, 3 star, 4 level, 5 squad, 6 exp, 7
            // passiveLevel, 8 prefab name, and for heroes 9 cooltime and 10 main-selected.
            tmpNode = currNode[StaticString.STR_DATA_SQUAD];
            // The squad and its level are read first, because they decide which parser supplies
            // the base row.
            eSQUAD mySquad = ZUtil.ParseEnum<eSQUAD>(tmpNode[5]);
            eSQUADTYPE squadType = DataInfo.GetSquadType(mySquad);
            int squadLevel = tmpNode[4].AsInt;

            // The prefab is saved as an enum name and converted back to an int through the hero or
            // unit prefab enum.
            string strPrefab = tmpNode[8];
            int prefabIndex = 0;
            if (isHero)
            {
                prefabIndex = (int)ZUtil.ParseEnum<eHEROPREFAB>(strPrefab);
            }
            else
            {
                prefabIndex = (int)ZUtil.ParseEnum<eUNITPREFAB>(strPrefab);
            }

            SquadParser squadParser = ZCV.m.xmlManager.GetSquadParser(squadType);
            // For heroes the star comes from the prefab, and the parser is replaced by the hero
            // parser for that type and star.
            if (isHero)
            {
                eHEROPREFAB hPrefab = (eHEROPREFAB)prefabIndex;
                eHEROSTAR star = PrefabInfo.GetStar(hPrefab);
                squadParser = ZCV.m.xmlManager.GetHeroParser(squadType, star);
            }

            squadInfo.squad = squadParser.GetSquadInfo(squadLevel);
            SquadInfo mySquadInfo = squadInfo.squad;
            mySquadInfo.unitType = eUNIT.ALLY;
            // The base row from the parser is loaded and its active skill reset, then the saved
            // values below override its fields.
            squadParser.ResetActiveSkill(ref mySquadInfo);

            // The saved squad, type and level are restored after the reset so that the reset
            // cannot overwrite them.
            mySquadInfo.squad = mySquad;
            mySquadInfo.squadType = squadType;
            mySquadInfo.level = squadLevel;
            mySquadInfo.star = ZUtil.ParseEnum<eHEROSTAR>(tmpNode[3]);

            mySquadInfo.tech = tmpNode[0].AsFloat;
            mySquadInfo.speed = tmpNode[1].AsFloat;
            mySquadInfo.range = tmpNode[2].AsFloat;
            mySquadInfo.passiveLevel = tmpNode[7].AsInt;
            mySquadInfo.exp = tmpNode[6].AsFloat;
            // For normal squads, exp below the base of the saved level is raised to that base. For
            // example, saved exp 80 with a base of 100 becomes 100.
            if (isHero == false)
            {
                SquadInfo tmpInfo = squadParser.GetSquadInfo(mySquadInfo.level);
                if (mySquadInfo.exp < tmpInfo.exp)
                {
                    Debug.LogError("Fixing data: " + mySquadInfo.exp + " to " + tmpInfo.exp);
                    mySquadInfo.exp = tmpInfo.exp;
                }
            }
            mySquadInfo.prefabIndex = prefabIndex;
            if (isHero)
            {
                mySquadInfo.heroCooltime = tmpNode[9].AsInt;
                mySquadInfo.heroMainSelected = tmpNode[10].AsInt;
            }

            // Active skill levels are restored by position into the activeList that
            // ResetActiveSkill produced.
            tmpNode = currNode[StaticString.STR_KEY_ACTIVE];
            for (int k = 0; k < tmpNode.Count; k++)
            {
                mySquadInfo.activeList[k].level = tmpNode[k].AsInt;
            }

            // Each addon is written to addonList and also applied through SetSlotAddon.
            tmpNode = currNode[StaticString.STR_DATA_ADDON];
            for (int k = 0; k < tmpNode.Count; k++)
            {
                mySquadInfo.addonList[k] = ZUtil.ParseEnum<eADDON>(tmpNode[k]);
                eADDON myAddOn = ZUtil.ParseEnum<eADDON>(tmpNode[k]);
                mySquadInfo.SetSlotAddon(k, myAddOn);
            }

            // The derived skill data is rebuilt last, after all saved fields are in place, and the
            // unit type is set to HERO or ALLY.
            if (isHero)
            {
                MyHeroData.SetXmlData(ref squadInfo);
                squadInfo.squad.unitType = eUNIT.HERO;
            }
            else
            {
                SetXmlData(ref squadInfo);
                squadInfo.squad.unitType = eUNIT.ALLY;
            }
            dataList.Add(squadInfo);
        }
    }

    /// <summary>
    /// Builds the tutorial roster from the first-time parser's tutorial list in the same way as
    /// FirsttimeLoad, but it sets no selections and does not save.
    /// </summary>
    private void TutorialInit()
    {
        int selectedCount = 0;
        //Get eSQUAD
        List<SpawnSquadData> squadDataList = ZCV.m.firsttimeParser.tutorial_squadList;
        for (int i = 0; i < squadDataList.Count; i++)
        {
            eSQUAD squad = squadDataList[i].squad;
            eSQUADTYPE squadType = DataInfo.GetSquadType(squad);
            SquadParser squadParser = ZCV.m.xmlManager.GetSquadParser(squadType);

            //get squadInfo by level
            SquadInfo squadInfo = squadParser.GetSquadInfo(squadDataList[i].level);
            squadInfo.unitType = eUNIT.ALLY;
            squadInfo.prefabIndex = squadDataList[i].prefabIndex;

            squadParser.GetRandTechSpeedRange(ref squadInfo);
            squadParser.ResetActiveSkill(ref squadInfo);

            //Get Exp from level
            if (squadDataList[i].level > 1)
            {
                squadInfo.exp = squadParser.GetExp(squadDataList[i].level - 1, false);
            }

            // Add_Tutorial drops the squad when the tutorial roster has reached maxSlotCount.
            Add_Tutorial(squadInfo);

            if (squadDataList[i].isSelect == true)
            {
                selectedCount++;
            }
        }
    }

    /// <summary>
    /// Writes one object per roster entry under STR_DATA_ROOT, in the same layout that ParseData
    /// reads. The tutorial roster is not included.
    /// </summary>
    public override SimpleJSON.JSONClass ToJson()
    {
        SimpleJSON.JSONClass retNode = base.ToJson();
        SimpleJSON.JSONArray arrayNode = new SimpleJSON.JSONArray();

        for (int i = 0; i < mySquadList.Count; i++)
        {
            MySquadInfo mySquadInfo = mySquadList[i];
            SquadInfo squadInfo = mySquadInfo.squad;
            SimpleJSON.JSONClass tempClass = new SimpleJSON.JSONClass();
            SimpleJSON.JSONArray battleSetArray = new SimpleJSON.JSONArray();

            for (int j = 0; j < mySquadInfo.isBattleSetSelected.Length; j++)
            {
                battleSetArray.Add(mySquadInfo.isBattleSetSelected[j].ToString());
            }

            tempClass[StaticString.STR_DATA_SET] = battleSetArray;

            SimpleJSON.JSONArray pvpBattleSetArray = new SimpleJSON.JSONArray();

            for (int j = 0; j < mySquadInfo.isPVPBattleSetSelected.Length; j++)
            {
                pvpBattleSetArray.Add(mySquadInfo.isPVPBattleSetSelected[j].ToString());
            }

            tempClass[StaticString.STR_DATA_PVP_SET] = pvpBattleSetArray;

            SimpleJSON.JSONArray battleSetPositionArray = new SimpleJSON.JSONArray();

            for (int j = 0; j < mySquadInfo.battleSetVector.Length; j++)
            {
                // The cast to Vector2 drops z, so a reloaded position always has z equal to 0.
                Vector2 tmpVector = (Vector2)mySquadInfo.battleSetVector[j];
                battleSetPositionArray.Add(tmpVector.ToString());
            }

            tempClass[StaticString.STR_DATA_POSITION] = battleSetPositionArray;

            SimpleJSON.JSONArray pvpPositionArray = new SimpleJSON.JSONArray();

            for (int j = 0; j < mySquadInfo.pvpSetVector.Length; j++)
            {
                Vector2 tmpVector = (Vector2)mySquadInfo.pvpSetVector[j];
                pvpPositionArray.Add(tmpVector.ToString());
            }

            tempClass[StaticString.STR_DATA_PVP_POSITION] = pvpPositionArray;

            // Order matters: ParseData reads these entries by fixed position, so a new stat must
            // go at the end.
            SimpleJSON.JSONArray squadStatsArray = new SimpleJSON.JSONArray();

            squadStatsArray.Add(squadInfo.tech.ToString());
            squadStatsArray.Add(squadInfo.speed.ToString());
            squadStatsArray.Add(squadInfo.range.ToString());
            squadStatsArray.Add(squadInfo.star.ToString());
            squadStatsArray.Add(squadInfo.level.ToString());
            squadStatsArray.Add(squadInfo.squad.ToString());
            squadStatsArray.Add(squadInfo.exp.ToString());
            squadStatsArray.Add(squadInfo.passiveLevel.ToString());
            // The hero layout adds the cooltime and main-selected entries after the prefab name;
            // the normal layout stops at the prefab.
            if (amIHero)
            {
                squadStatsArray.Add(((eHEROPREFAB)squadInfo.prefabIndex).ToString());
                squadStatsArray.Add(squadInfo.heroCooltime.ToString());
                squadStatsArray.Add(squadInfo.heroMainSelected.ToString());
            }
            else
            {
                squadStatsArray.Add(((eUNITPREFAB)squadInfo.prefabIndex).ToString());
            }

            tempClass[StaticString.STR_DATA_SQUAD] = squadStatsArray;

            SimpleJSON.JSONArray activeLevelArray = new SimpleJSON.JSONArray();

            for (int j = 0; j < squadInfo.activeList.Count; j++)
            {
                activeLevelArray.Add(squadInfo.activeList[j].level.ToString());
            }

            tempClass[StaticString.STR_KEY_ACTIVE] = activeLevelArray;

            SimpleJSON.JSONArray addonArray = new SimpleJSON.JSONArray();

            for (int j = 0; j < squadInfo.addonList.Length; j++)
            {
                addonArray.Add(squadInfo.addonList[j].ToString());
            }

            tempClass[StaticString.STR_DATA_ADDON] = addonArray;

            // Saves the entry's index field, which ParseData restores directly.
            tempClass[StaticString.STR_DATA_INFO] = mySquadInfo.index.ToString();

            arrayNode[i.ToString()] = tempClass;
        }

        retNode[StaticString.STR_DATA_ROOT] = arrayNode;

        return retNode;
    }
}
