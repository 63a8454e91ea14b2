/*
 * Treats a fixed row of Unit children as one fighting body with a single pooled HP value, shared
 * timed conditions and per-unit damage figures. Initialize builds the units, a follower object
 * that tracks the leader, the condition icon and the HP bar, so it must run before Spawn, which
 * reads unitList and hpBar. Spawn and Respawn load the squad data, split HP and damage across the
 * units, spawn every unit and set the squad to IDLE. Every heal or hit goes through AddHP, which
 * applies condition modifiers, parry and ward before SetHP clamps HP and kills units from the back
 * of the list as HP falls. FrameUpdate ticks living units, counts condition timers down and
 * applies damage-over-time and regen.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

/// <summary>
/// Unit index 0 is the leader; it decides which side the squad is on, runs active skills, receives
/// parry and is what the follower, labels and FX track.
/// </summary>
public class Squad : ZObject
{
    /// <summary>
    /// Default index for GetLeader and the fallback used by GetUnit and GetUnitPosition when an
    /// index is out of range.
    /// </summary>
    private const int UNIT_LEADER_INDEX = 0;
    /// <summary>
    /// Number of units MakeSquad places and the default size of unitList through initUnitCout.
    /// </summary>
    public const int NUM_OF_UNIT = 5;
    protected const int DEFAULT_HP = 100;

    /// <summary>
    /// Both the delay before the first attack tint swap and the interval between swaps, passed to
    /// InvokeRepeating in SetCondition.
    /// </summary>
    private const float ATTACK_TINT_BLINK_TIME = 0.5f;

    public Squad lockingSquad;
    public Squad attackSquad;

    /// <summary>
    /// Assigned in Spawn from a non-null param; AddExp, SetHPBar and IamPrisoner read it for the
    /// level, list index and prisoner flag.
    /// </summary>
    public MySquadInfo mySquadInfo;

    /// <summary>
    /// Replaced in Spawn by mySquadInfo.squad, or by a new SquadInfo with 1500 HP when Spawn gets
    /// no param.
    /// </summary>
    public SquadInfo squadInfo = new SquadInfo();
    /// <summary>
    /// Seconds left for each condition, indexed by eCONDITION; FrameUpdate counts it down only
    /// while the matching stack count is above zero.
    /// </summary>
    private float[] conditionTimeCounter = new float[(int)eCONDITION.MAX];
    /// <summary>
    /// A condition is active exactly while its entry here is above zero; most conditions use 1,
    /// BLOCK starts at 5 and loses one per blocked hit.
    /// </summary>
    private int[] conditionStackCount = new int[(int)eCONDITION.MAX];

    static readonly string STR_PREFAB_CONDITIONICON = "prefab/ConditionIcon";
    static readonly string STR_PREFAB_PROGRESSBAR = "prefab/ProgressBar";

    public ConditionIcon conditionIcon;
    private ObjectFollower objectFollower;
    protected ProgressBar hpBar;

    public bool isPhantasm = false;
    public bool isBossCarriage = false;

    /// <summary>
    /// Static, so SetSquadInfo on any squad changes the fallback prefab that every later Initialize
    /// with an empty prefab name uses.
    /// </summary>
    protected static string strPrefabName = "prefab_unit/Unit_W1_PAWN";

    /// <summary>
    /// Pooled HP of the whole squad, kept in [0, total HP] by SetHP.
    /// </summary>
    private float hp = 100f;
    /// <summary>
    /// One percent of total HP, set in ResetData; poison, bleed and burn each remove this much per
    /// tick.
    /// </summary>
    private float hp1percent = 1f;
    /// <summary>
    /// Two percent of total HP, set in ResetData; REGEN heals this much per tick.
    /// </summary>
    private float regenHP = 1f;
    /// <summary>
    /// Tick interval for damage-over-time and regen: with 1000 total HP, poison removes 10 HP per
    /// tick, four ticks a second, so 40 HP/s.
    /// </summary>
    private float CONDITION_REDUCE_HP_TIME = 0.25f;

    /// <summary>
    /// HP share of one unit (total HP divided by unit count); SetHP uses it to decide how many
    /// units stay alive.
    /// </summary>
    protected float unitHp;
    protected float unitDamage;
    /// <summary>
    /// Per-unit damage after increaseDamage; GetUnitDamage returns it unless DISARM is active.
    /// </summary>
    public float totalDamage;
    protected float criticalDamage;
    protected float disarmDamage;
    protected float increaseDamage;

    /// <summary>
    /// Countdown to the next damage-over-time or regen tick, indexed by eTIMECHECK, so each effect
    /// ticks on its own clock.
    /// </summary>
    private float[] timeCheckContionCounter = new float[(int)eTIMECHECK.MAX];
    static readonly string STR_PREFAB_MINIMAP_DOT = "prefab/Minimap_Sprite";
    static readonly string STR_PREFAB_PRESSED_SKILL = "prefab/Pressed_Skill";
    public GameObject pressedSkillObject;

    private int liveCount;

	/// <summary>
	/// Sets the length of unitList when Initialize builds the units.
	/// </summary>
	protected int initUnitCout = NUM_OF_UNIT;
    protected Unit[] unitList;
    private int lastKillCount;

    /// <summary>
    /// Toggled by GodMode; while set, SetHP refills an ally squad whose HP reaches zero.
    /// </summary>
    private bool godModeFlag = false;
    /// <summary>
    /// One flag per eOBSTACLE, read and written only through GetObstacleActivated and
    /// SetObstacleActivated.
    /// </summary>
    private bool[] isObstacleActivated = new bool[(int)eOBSTACLE.MAX];

    /// <summary>
    /// Remaining absorb pool while WARD is active; AddHP adds every change into it and lets HP move
    /// only once it drops below 1.
    /// </summary>
    private float passiveWardHP;

    public static Color SKILL_FX_COLOR = new Color(0.3f, 0.3f, 0.3f, 1);

    // Color ColorChange when got a attack
    private int attackTintColorIndex;
    // for squad making/show on editor.. 
    private static readonly float UNIT_GAP = 0.3f;

    #region minimap
    /// <summary>
    /// Local offset of the minimap dot under the follower object, applied in AddMinimapObject.
    /// </summary>
    Vector3 minimapLocalposition = new Vector3(0, 0, -5f);
    #endregion  minimap

    #region pressed_skill
    /// <summary>
    /// Local offset of the pressed-skill marker under the follower object, applied in
    /// AddPressedSkill.
    /// </summary>
    Vector3 pressed_Skill_Localposition = new Vector3(0, 1f, -5f);
    #endregion

    #region Color
    /// <summary>
    /// Base tint that SetColor restores in ResetColor and when ATTACK or INVINCIBLE/STEALTH ends.
    /// </summary>
    private Color settingColor = Color.white;
    private Color COLOR_INVINCIBLE = new Color(1f, 1f, 1f, 0.5f);
    private Color COLOR_STEALTH = new Color(0.25f, 0.25f, 0.25f, 1);
    /// <summary>
    /// The two tints SetAttackTint alternates between while ATTACK is active.
    /// </summary>
    private Color[] COLOR_ATTACK = new Color[] { new Color(1, 0.65882355f, 0.14901961f, 1), Color.white };
    #endregion

    #region CONDITIONS
    private eCONDITION[] conditions = new eCONDITION[]
	{
		eCONDITION.BARRIER, 
		eCONDITION.INVINCIBLE, 
		eCONDITION.WARD, 
		eCONDITION.STEALTH, 
		eCONDITION.BLOCK, 
		eCONDITION.BLESSED, 
		eCONDITION.DEFLECT, 
		eCONDITION.STABLE, 
		eCONDITION.HASTE, 
		eCONDITION.REGEN, 
		eCONDITION.CLEANSE
	};
	private eCONDITION[] buffs = new eCONDITION[]
	{
		eCONDITION.STUN, 
		eCONDITION.POISON, 
		eCONDITION.BLEED, 
		eCONDITION.BURN, 
		eCONDITION.WOUND, 
		eCONDITION.BLIND, 
		eCONDITION.DISARM, 
		eCONDITION.PENETRATE, 
		eCONDITION.DISPEL
	};

    /// <summary>
    /// Setting a new state copies it to living units only; dead units keep DIE or DEAD. SetHP
    /// writes _state directly on death so it can kill units itself.
    /// </summary>
    public override ZObjectBase.eSTATE state
    {
        get { return _state; }
        set
        {
            // Assigning the same state again does nothing, so units are not reset to a state the
            // squad already holds.
            if (_state != value)
            {
                _state = value;
                for (int i = 0; i < unitList.Length; i++)
                {
                    if (unitList[i].IsAlive())
                        unitList[i].state = _state;
                }
            }
        }
    }
    #endregion

    public bool GetObstacleActivated(eOBSTACLE obstacle)
    {
        return isObstacleActivated[(int)obstacle];
    }

    public void SetObstacleActivated(eOBSTACLE obstacle, bool enable)
    {
        isObstacleActivated[(int)obstacle] = enable;
    }

    /// <summary>
    /// Forwards the sorting base order to the HP bar only; units are not touched.
    /// </summary>
    public void ZaxisControl(int baseOrder)
    {
        hpBar.ZaxisControl(baseOrder);
    }

    /// <summary>
    /// Decided by the leader unit alone, whether or not it is alive.
    /// </summary>
    public bool IamEnemy()
    {
        return unitList[0].IamEnemy();
    }

    public bool IamPrisoner()
    {
        return mySquadInfo.isPrisoner;
    }

    public Unit GetLeader()
    {
        return unitList[UNIT_LEADER_INDEX];
    }

    /// <summary>
    /// Any index outside the list returns the leader rather than throwing.
    /// </summary>
    public Unit GetUnit(int index)
    {
        if (index < 0 || index >= unitList.Length)
        {
            index = UNIT_LEADER_INDEX;
        }
        return unitList[index];
    }

    public Unit[] GetUnitList()
    {
        return unitList;
    }

    public Vector3 GetLeaderPosition()
    {
        return GetUnitPosition(UNIT_LEADER_INDEX);
    }

    /// <summary>
    /// Clamps differently from GetUnit: a negative index gives the leader, a too-large index gives
    /// the last unit.
    /// </summary>
    public Vector3 GetUnitPosition(int index)
    {
        if (index < 0)
        {
            index = UNIT_LEADER_INDEX;
        }
        if (index >= unitList.Length)
        {
            index = unitList.Length - 1;
        }
        return unitList[index].GetPosition();
    }

    /// <summary>
    /// Moves the squad so the leader lands on position while every living unit keeps its offset
    /// from the leader. All offsets are read in the first loop before anyone moves, because moving
    /// the leader first would change them. Example: leader at (2,0), unit at (3,1), target (10,0)
    /// puts that unit at (11,1). Dead units are not moved but still get an offset.
    /// </summary>
    public void SetUnitPosition(Vector3 position)
    {
        System.Collections.Generic.List<Vector3> gapList = new System.Collections.Generic.List<Vector3>();
        for (int i = 0; i < unitList.Length; i++)
        {
            Vector3 pos = unitList[i].GetPosition() - unitList[UNIT_LEADER_INDEX].GetPosition();
            gapList.Add(pos);
        }
        for (int i = 0; i < unitList.Length; i++)
        {
            if (unitList[i].IsAlive())
            {
                Vector3 newPosition = position + gapList[i];
                unitList[i].SetPosition(newPosition);
            }
        }
    }

    /// <summary>
    /// Only for a living squad: puts it back on the position stored by Spawn and sets every unit,
    /// dead ones included, to IDLE.
    /// </summary>
    public void SetRebirthUnitPosition()
    {
        if (IsAlive())
        {
            SetUnitPosition(initPos);
            for (int i = 0; i < unitList.Length; i++)
            {
                unitList[i].state = ZObjectBase.eSTATE.IDLE;
            }
        }
    }

    /// <summary>
    /// Counts units whose IsAlive is true; CheckActivateParry uses it to scale the parry chance.
    /// </summary>
    public int GetNumberAliveUnit()
    {
        int total = 0;
        for (int i = 0; i < unitList.Length; i++)
        {
            if (unitList[i].IsAlive())
                total++;
        }
        return total;
    }

    #region UNIT ANIMTION AND OTHER THANGS ABOUT UNIT FUNCTION
    /// <summary>
    /// Only living units play the animation, so dead units keep their death pose.
    /// </summary>
    public void AnimationPlay(ZObjectBase.eSTATE aniState)
    {
        for (int i = 0; i < unitList.Length; i++)
        {
            if (unitList[i].IsAlive())
                unitList[i].AnimationPlay(aniState);
        }
    }

    public void StartAnimationAttack()
    {
        for (int i = 0; i < unitList.Length; i++)
        {
            if (unitList[i].IsAlive())
                unitList[i].StartAnimationAttack();
        }
    }

    /// <summary>
    /// Sets the approching.
    /// </summary>
    /// <param name="approching"> </param>
    public void SetApproching(bool approching)
    {
        for (int i = 0; i < unitList.Length; i++)
        {
            unitList[i].isApproching = approching;
            if (i != UNIT_LEADER_INDEX)
            {
                if (approching == false)
                    unitList[i].UpdatePath();
            }
            if (approching)
            {
                unitList[i].isApprochingOnceDone = false;
            }
        }
    }

    /// <summary>
    /// rageBuff is a percent bonus on tech: tech 20 with rageBuff 50 gives 20 + 20*50*0.01 = 30. A
    /// rageBuff of 0 returns tech unchanged.
    /// </summary>
    public float GetTech()
    {
        float value = squadInfo.tech;
        if (squadInfo.rageBuff != 0)
        {
            value += (squadInfo.tech * squadInfo.rageBuff * (float)(0.01));
        }
        return value;
    }

    /// <summary>
    /// Same percent rage bonus as GetTech, applied to range: range 10 with rageBuff 50 gives 15.
    /// </summary>
    public float GetRange()
    {
        float value = squadInfo.range;
        if (squadInfo.rageBuff != 0)
        {
            value += (squadInfo.range * squadInfo.rageBuff * (float)(0.01));
        }
        return value;
    }

    /// <summary>
    /// Splits the squad's total damage evenly across units and scales it by 1 + increaseDamage.
    /// Example: total 500 over 5 units gives 100; increaseDamage 3 (ATTACK) gives 400. Critical
    /// damage is totalDamage times (critical value + range) percent, so critical value 50 and range
    /// 10 give 400*0.6 = 240. Disarm damage is half of totalDamage. unitList must already exist.
    /// </summary>
    public void SetIncreaseDamage(float newIncreaseDamage)
    {
        increaseDamage = newIncreaseDamage;
        unitDamage = squadInfo.GetTotalDamage() / unitList.Length;
        totalDamage = unitDamage + (unitDamage * increaseDamage);
        criticalDamage = totalDamage * (((ZCV.m.xmlManager.GetPlayInfoParser().GetCriticalAttackValue()) + GetRange()) * (float)(0.01));
        disarmDamage = totalDamage / 2;
    }

    /// <summary>
    /// Only clamps indexes past the end to the last unit; a negative index is not corrected here.
    /// </summary>
    public bool IsUnitAlive(int index)
    {
        if (index >= unitList.Length)
        {
            index = unitList.Length - 1;
        }
        return unitList[index].IsAlive();
    }

    /// <summary>
    /// DISARM halves outgoing damage by returning the precomputed disarmDamage.
    /// </summary>
    public float GetUnitDamage()
    {
        if (GetCondition(eCONDITION.DISARM))
        {
            return disarmDamage;
        }
        return totalDamage;
    }

    public float GetUnitCriticalDamage()
    {
        return criticalDamage;
    }

    public float GetExp()
    {
        return squadInfo.exp;
    }

    public float SetExp(float newValue)
    {
        squadInfo.exp = newValue;
        return squadInfo.exp;
    }

    /// <summary>
    /// Returns 0 without touching exp for phantasms, PVP stages and the tutorial; for a dead squad
    /// it returns the current exp unchanged. Otherwise it adds the exp, shows label, FX and sound,
    /// then compares the new total with the exp needed for the next level from the hero or squad
    /// parser. Level-up is asked of hero or squad data by list index, and FX and the HP bar level
    /// are updated only when that call reports a level gained.
    /// </summary>
    public float AddExp(float addValue)
    {
        if (isPhantasm || ZCV.m.isPVPStage || ZCV.m.isTutorial)
        {
            return 0;
        }
        float retValue = GetExp();
        Debug.Log(name + " Before EXP : " + retValue + " addValue: " + addValue);
        if (IsAlive())
        {
            SquadParser squadParser;
            bool isHero = false;

            retValue = SetExp(retValue + addValue);

            Vector3 pos = GetLeaderPosition();
            pos.x = pos.x - .2f;
            pos.y = pos.y + 1;
            GS.m.labelManager.SpawnString(pos, LabelManager.eFONTCOLOR.EXP, "EXP+" + ((int)addValue).ToString());

            GS.m.fxManager.Spawn(GetLeaderPosition(), FX.EXP);
            GS.m.soundManager.PlayEffectByTypeOnce(SOUNDTYPE.EXP_UP);

            Debug.Log("New EXP : " + retValue + " ADD VALUE : " + addValue);
            if (squadInfo.unitType == eUNIT.HERO)
            {
                squadParser = ZCV.m.xmlManager.GetHeroParser(squadInfo.squadType, squadInfo.star);
                Debug.Log("squadInfo.squadType : " + squadInfo.squadType + " squadInfo.star : " + squadInfo.star);
                isHero = true;
            }
            else
            {
                squadParser = ZCV.m.xmlManager.GetSquadParser(squadInfo.squadType);
            }
            // Threshold for level + 1; level-up needs exp strictly greater than it, so an equal
            // value does not level.
            float nextExp = squadParser.GetExp(squadInfo.level + 1);

            bool isLevelUp = false;
            if (isHero)
            {
                if (retValue > nextExp)
                {
                    isLevelUp = ZCV.m.heroData.AddLevelAt(mySquadInfo.index, true, true);
                }
            }
            else
            {
                // Non-hero squads level only while CanGoNextClassAt reports false for their index.
                if (retValue > nextExp && !ZCV.m.squadData.CanGoNextClassAt(mySquadInfo.index))
                {
                    isLevelUp = ZCV.m.squadData.AddLevelAt(mySquadInfo.index, false);
                }
            }
            Debug.Log("squadInfo.unitType : " + squadInfo.unitType + " squadInfo.squadType : " + squadInfo.squadType + " retValue : " + retValue + " nextExp : " + nextExp);

            if (isLevelUp)
            {
                Vector3 fxPos = GetLeaderPosition();
                fxPos.y += 0.5f;
                GS.m.fxManager.Spawn(GetLeaderPosition(), FX.LEVELUP);
                GS.m.soundManager.PlayEffectByType(SOUNDTYPE.LEVEL_UP);
                hpBar.SetLevel(mySquadInfo.squad.level);
            }
        }
        return retValue;
    }

    /// <summary>
    /// Exact float equality with total HP; SetHP clamps to total HP, so a full heal lands on it.
    /// </summary>
    public bool HasFullHP()
    {
        return hp == squadInfo.GetTotalHP();
    }

    /// <summary>
    /// Fraction in [0, 1] since SetHP keeps hp between 0 and total HP.
    /// </summary>
    public float GetPercentHP()
    {
        return hp / squadInfo.GetTotalHP();
    }

    public float GetHP()
    {
        return hp;
    }

    /// <summary>
    /// percent is a fraction of total HP, not 0 to 100: with 1000 total HP, -0.05 applies -50 with
    /// the OBJECTDAMAGE label, 0.1 heals 100 with the HEAL label. A label is always shown.
    /// </summary>
    public float AddPercentHP(float percent, bool isLeader)
    {
        float add = squadInfo.GetTotalHP() * percent;
        if (add > 0)
        {
            return AddHP(add, isLeader, true, LabelManager.eFONTCOLOR.HEAL);
        }
        else
        {
            return AddHP(add, isLeader, true, LabelManager.eFONTCOLOR.OBJECTDAMAGE);
        }
    }

    /// <summary>
    /// Negative addValue is damage, positive is healing. Checks run in order: tutorial allies and
    /// enemyGod ignore all changes and return 0; INVINCIBLE returns HP unchanged; BLOCK uses up one
    /// stack per call whatever the sign and returns HP unchanged; PENETRATE multiplies by 1.3 and
    /// BARRIER then halves, so -100 with both becomes -65. Damage then wakes the leader's enemy
    /// search and may be cut by parry. WARD and the PVP boost come last, and SetHP returns the
    /// clamped HP.
    /// </summary>
    public float AddHP(float addValue, bool isLeader, bool onLabel = false, LabelManager.eFONTCOLOR eColor = LabelManager.eFONTCOLOR.DEFAULT)
    {
        if (ZCV.m.isTutorial && !IamEnemy() || ZCV.m.enemyGod)
        {
            return 0;
        }
        if (GetCondition(eCONDITION.INVINCIBLE))
        {
            Debug.Log("Iam INVINCIBLE || WARD");
            return GetHP();
        }
        else
        {
            if (GetCondition(eCONDITION.BLOCK))
            {
                // When the last of BLOCK's stacks is spent its icon is removed; GetCondition then
                // reports BLOCK as off.
                conditionStackCount[(int)eCONDITION.BLOCK]--;
                if (conditionStackCount[(int)eCONDITION.BLOCK] <= 0)
                {
                    conditionIcon.DelIcon(eCONDITION.BLOCK);
                }
                Debug.Log("Iam BLOCK: " + GetCondition(eCONDITION.BLOCK));
                return GetHP();
            }

			if(GetCondition(eCONDITION.PENETRATE))
			{
				addValue *= 1.3f;
			}

			if(GetCondition(eCONDITION.BARRIER))
			{
				addValue /= 2;
			}
        }
        if (addValue < 0)
        {
            // Any incoming damage turns on the leader's enemy search, so a hit squad starts
            // looking for targets.
            unitList[UNIT_LEADER_INDEX].findEnemyAI = true;
            // Parry is only tried for hits flagged as reaching the leader, and only while the
            // squad is alive.
            if (isLeader && IsAlive())
                addValue = CheckActivateParry(addValue);

            if (isBossCarriage)
                GS.m.bossCarriage.AttackTint();
        }

        // The change is added to the ward pool first. Example: pool 200, hit -50 leaves 150 and HP
        // is unchanged; a later hit of -180 leaves -30, which is below 1, so -30 reaches HP.
        if (GetCondition(eCONDITION.WARD))
        {
            passiveWardHP += addValue;
            if (passiveWardHP < 1f)
            {
                addValue = passiveWardHP;
            }
            else
            {
                return GetHP();
            }
        }
        float retValue = 0;
        // In PVP every change, heal or damage, is multiplied by the parser's PVP boost; the label
        // below shows the value before that boost.
        if (ZCV.m.isPVPStage)
        {
            retValue = SetHP(GetHP() + (addValue * ZCV.m.xmlManager.GetPlayInfoParser().GetPVPHpBoost()));
        }
        else
        {
            retValue = SetHP(GetHP() + addValue);
        }
        if (onLabel && gameObject.activeInHierarchy)
        {
            GS.m.labelManager.SpawnFloat(GetLeaderPosition(), eColor, addValue, GetLeader().thisTransform);
        }

        return retValue;
    }

    public void GodMode()
    {
        if (godModeFlag == false)
        {
            godModeFlag = true;
        }
        else
        {
            godModeFlag = false;
        }
    }

    /// <summary>
    /// Clamps to [0, total HP], updates the bar, and on zero HP kills every living unit and settles
    /// rewards through the leader: a dead enemy leader gives squad exp to the game manager outside
    /// PVP and tutorial, otherwise refreshes skills with true; a dead ally leader refreshes skills
    /// with false. Above zero, units beyond the survivor count die. Units are never revived here
    /// when HP rises.
    /// </summary>
    public virtual float SetHP(float newValue)
    {
        float retValue = newValue;
        if (newValue < 0) newValue = 0;
        if (newValue > squadInfo.GetTotalHP()) newValue = squadInfo.GetTotalHP();
        hp = newValue;
        hpBar.SetValue(hp / squadInfo.GetTotalHP());
        // God mode refills only ally squads, and only after the bar has already been set to the
        // unclamped-to-zero value.
        if (godModeFlag == true)
        {
            if (hp <= 0 && unitList[0].IamEnemy() == false)
            {
                hp = squadInfo.GetTotalHP();
            }
        }

        if (hp <= 0)
        {
            hp = 0;
            _state = ZObjectBase.eSTATE.DIE;
            hpBar.Enable(false);
            for (int i = 0; i < unitList.Length; i++)
            {
                if (unitList[i].IsAlive())
                {
                    unitList[i].state = ZObjectBase.eSTATE.DIE;
                    ZUtil.SpawnParticle(unitList[i].GetPosition(), "cfx/CFXM_Hit_C White");
                    if (unitList[i].isLeader == true)
                    {
                        if (unitList[i].IamEnemy() == true)
                        {
                            if (ZCV.m.isPVPStage == false && ZCV.m.isTutorial == false)
                            {
                                GS.m.gameManager.AddExp(squadInfo.exp);
                            }
                            else
                            {
                                GS.m.gameLayer.activeSkillManager.RefreshSkillStatus(true);
                            }
                        }
                        else
                        {
                            GS.m.gameLayer.activeSkillManager.RefreshSkillStatus(false);
                        }
                    }
                }
            }
        }
        else
        {
            // Survivors are floor(hp / unitHp) + 1. Example: 500 total over 5 units gives unitHp
            // 100; hp 250 gives 3, so units 3 and 4 die; hp exactly 100 gives 2, so units 2 to 4
            // die.
            int aliveUnit = ((int)(hp / unitHp)) + 1;
            if (aliveUnit < unitList.Length)
            {
                for (int i = aliveUnit; i < unitList.Length; i++)
                {
                    if (unitList[i].IsAlive())
                    {
                        unitList[i].state = ZObjectBase.eSTATE.DIE;
                        ZUtil.SpawnParticle(unitList[i].GetPosition(), "cfx/CFXM_Hit_C White");
                    }
                }
            }
        }
        return hp;
    }

    /// <summary>
    /// Parry chance is tech scaled by the share of living units, passed to ZUtil.IsRandSuccess with
    /// 100: tech 40 with 3 of 5 units alive gives 24. The PARRY label is shown only for ally
    /// squads.
    /// </summary>
    protected virtual float CheckActivateParry(float damage)
    {
        float percent = (GetTech() * GetNumberAliveUnit()) / GetUnitList().Length;
        float retValue = damage;
        if (ZUtil.IsRandSuccess(percent, 100))
        {
            retValue = ActivateParry(damage);
            if (!IamEnemy())
            {
                GS.m.labelManager.SpawnString(GetLeaderPosition(), LabelManager.eFONTCOLOR.PARRY, "PARRY");
            }
        }
        return retValue;
    }

    /// <summary>
    /// Cuts damage by (critical value + range) percent, the same percentage SetIncreaseDamage uses
    /// for critical hits: -100 with 60 percent becomes -40. With a dead leader it returns 0, so the
    /// whole hit is cancelled.
    /// </summary>
    protected virtual float ActivateParry(float damage)
    {
        float retValue = 0;
        if (GetLeader().IsAlive())
        {
            retValue = damage - (damage * (((ZCV.m.xmlManager.GetPlayInfoParser().GetCriticalAttackValue()) + GetRange()) * (float)(0.01)));
        }
        return retValue;
    }

    #endregion

    #region Squad FX && ActiveSkill && NormalSkill
    /// <summary>
    /// Virtual hook with an empty body in this class.
    /// </summary>
    public virtual void EnableAcvtiveSkillFx(Vector3 position)
    {

    }

    /// <summary>
    /// Returns false without acting when the leader is dead; the bubble particle is shown except
    /// for a PVP enemy, then the leader's result is returned.
    /// </summary>
    public virtual bool ActiveSkill(bool isPVPEnemy = false)
    {
        bool retValue = false;
        if (unitList[UNIT_LEADER_INDEX].IsAlive())
        {
            if (isPVPEnemy == false)
            {
                ZUtil.SpawnParticle(unitList[UNIT_LEADER_INDEX].GetLeaderPosition(), "cfx_as/Squad_Bubble");
            }
            retValue = unitList[UNIT_LEADER_INDEX].ActiveSkill(isPVPEnemy);
        }
        return retValue;
    }

    public virtual void ActiveSkill2()
    {
        if (unitList[UNIT_LEADER_INDEX].IsAlive())
        {
            unitList[UNIT_LEADER_INDEX].ActiveSkill2();
        }
    }

    /// <summary>
    /// Leader-only variant choosing a skill by number; no particle is shown.
    /// </summary>
    public virtual bool ActiveSkill(int whatSkill, bool isPVPEnemy)
    {
        bool retValue = false;
        if (unitList[UNIT_LEADER_INDEX].IsAlive())
        {
            retValue = unitList[UNIT_LEADER_INDEX].ActiveSkill(whatSkill, isPVPEnemy);
        }
        return retValue;
    }
    #endregion Squad FX && ActiveSkill && NormalSkill

    /// <summary>
    /// go is only used for the log; phantasms are removed through KillObject_EX, all other squads
    /// through KillObject on the owning manager.
    /// </summary>
    public void RequestToKill(GameObject go)
    {
        Debug.LogWarning(go.name);
        if (!isPhantasm)
        {
            _myManager.KillObject(this);
        }
        else
        {
            _myManager.KillObject_EX(this);
        }
    }

    #region SQUAD INFO
    public void SetDirectionToLeft(bool isLeftNew)
    {
        for (int i = 0; i < unitList.Length; i++)
        {
            unitList[i].SetDirectionToLeft(isLeftNew);
        }
    }

    /// <summary>
    /// Also overwrites the static prefab name shared by every Squad, not just this one.
    /// </summary>
    public virtual void SetSquadInfo(string strPrefab, eSQUADTYPE newSquadType, eSQUAD newSquad)
    {
        strPrefabName = strPrefab;
        squadInfo.squadType = newSquadType;
        squadInfo.squad = newSquad;
    }

    public eSQUADTYPE GetSquadType()
    {
        return squadInfo.squadType;
    }

    public eSQUAD GetSquad()
    {
        return squadInfo.squad;
    }

    /// <summary>
    /// Restores full HP and derives the tick amounts: 1500 total HP gives hp1percent 15 and regenHP
    /// 30. Every unit is set DEAD and moved to the origin, and the damage bonus is cleared, until
    /// Spawn brings the squad back.
    /// </summary>
    public override void ResetData()
    {
        base.ResetData();
        liveCount = initUnitCout;
        thisTransform.localScale = new Vector3(1f, 1f, 1f);
        hp = squadInfo.GetTotalHP();
        hp1percent = hp * 0.01f;
        regenHP = hp * 0.02f;
        hpBar.SetValue(hp, hp);
        for (int i = 0; i < unitList.Length; i++)
        {
            unitList[i].state = ZObjectBase.eSTATE.DEAD;
            unitList[i].GetTransform().position = Vector3.zero;
        }
        increaseDamage = 0;
    }

    public ProgressBar GetProgressBar()
    {
        return hpBar;
    }

    /// <summary>
    /// Starts every unit, dead ones included, hides the range cover if it is showing and resets the
    /// squad scale.
    /// </summary>
    public override void StartGame()
    {
        base.StartGame();
        for (int i = 0; i < unitList.Length; i++)
        {
            unitList[i].StartGame();
        }
        if (objectFollower != null)
        {
            if (objectFollower.rangeCover != null && objectFollower.rangeCover.activeInHierarchy)
            {
                objectFollower.rangeCover.gameObject.SetActive(false);
            }
            thisTransform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Runs the base start but, unlike StartGame, starts units with StartPhantasm and leaves the
    /// follower and scale untouched.
    /// </summary>
    public void StartPhantasm()
    {
        base.StartGame();
        for (int i = 0; i < unitList.Length; i++)
        {
            unitList[i].StartPhantasm();
        }
    }
    #endregion

    #region Additional
    /// <summary>
    /// Enemy squads get a red dot on the "Minimap" layer, allies a green dot on "Minimap_Ally";
    /// nothing is added if the prefab cannot be made.
    /// </summary>
    public void AddMinimapObject(Transform parent)
    {
        GameObject minimap_dot = ZUtil.MakePrefabObject(STR_PREFAB_MINIMAP_DOT, parent);
        if (minimap_dot != null)
        {
            Transform trans = minimap_dot.transform;
            trans.localPosition = minimapLocalposition;
            trans.localRotation = Quaternion.identity;
            trans.localScale = Vector3.one * 10;

            if (unitList[0].IamEnemy())
            {
                minimap_dot.layer = LayerMask.NameToLayer("Minimap");
                minimap_dot.GetComponent<SpriteRenderer>().color = Color.red;

            }
            else
            {
                minimap_dot.layer = LayerMask.NameToLayer("Minimap_Ally");
                minimap_dot.GetComponent<SpriteRenderer>().color = Color.green;

            }
        }
    }

    /// <summary>
    /// Only ally squads get the marker; it starts inactive and is kept in pressedSkillObject for
    /// callers to show.
    /// </summary>
    public void AddPressedSkill(Transform parent)
    {
        if (!unitList[0].IamEnemy())
        {
            GameObject pressed_skill = ZUtil.MakePrefabObject(STR_PREFAB_PRESSED_SKILL, parent);
            if (pressed_skill != null)
            {
                Transform trans = pressed_skill.transform;
                trans.localPosition = pressed_Skill_Localposition;
                trans.localRotation = Quaternion.identity;
                trans.localScale = Vector3.one;
                pressed_skill.layer = LayerMask.NameToLayer("Ally");
                pressedSkillObject = pressed_skill;
                pressedSkillObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// While ATTACK is active the color is only stored, so the blinking tint is not overwritten; it
    /// is applied when ATTACK expires.
    /// </summary>
    private void SetDefaultColor(Color color)
    {
        settingColor = color;
        if (!GetCondition(eCONDITION.ATTACK))
        {
            SetColor(settingColor);
        }
    }

    /// <summary>
    /// Sets the clear.
    /// </summary>
    public void SetClear()
    {
        if (objectFollower != null)
        {
            objectFollower.gameObject.SetActive(false);
        }
        for (int i = 0; i < unitList.Length; i++)
        {
            unitList[i].SetColor(Color.clear);
        }
    }

    /// <summary>
    /// Sets the color.
    /// </summary>
    /// <param name="color">The color.</param>
    public void SetColor(Color color)
    {
        for (int i = 0; i < unitList.Length; i++)
        {
            unitList[i].SetColor(color);
        }
    }

    /// <summary>
    /// Resets the color.
    /// </summary>
    public void ResetColor()
    {
        if (objectFollower != null)
        {
            objectFollower.gameObject.SetActive(true);
        }
        SetColor(settingColor);
    }

    /// <summary>
    /// Steps through COLOR_ATTACK and wraps to 0. It is called by name through InvokeRepeating and
    /// CancelInvoke, so renaming it stops the blinking.
    /// </summary>
    private void SetAttackTint()
    {
        attackTintColorIndex++;
        if (attackTintColorIndex >= COLOR_ATTACK.Length)
        {
            attackTintColorIndex = 0;
        }
        SetColor(COLOR_ATTACK[attackTintColorIndex]);
    }
    #endregion
    // Stand Effect Turn ON/OFF
    public void SetSkillFx(bool enable)
    {
        if (IsAlive())
        {
            for (int i = 0; i < unitList.Length; i++)
            {
                if (unitList[i].IsAlive())
                {
                    unitList[i].SetSkillFx(enable);
                }
            }
        }
    }

    #region INITIALIZE & SPAWN
    /// <summary>
    /// Builds the squad once per pooled object: creates initUnitCout units from strPrefab or the
    /// static fallback, links each to this squad and to the leader, then adds a follower that
    /// tracks the leader and parents the condition icon, HP bar and pressed-skill marker to it so
    /// they move with the leader. Condition and tick timers start at zero.
    /// </summary>
    public override void Initialize(ZObjectManagerBase myManager, string strPrefab)
    {
        base.Initialize(myManager, strPrefab);
        for (int i = 0; i < timeCheckContionCounter.Length; i++)
        {
            timeCheckContionCounter[i] = 0;
        }
        unitList = new Unit[initUnitCout];
        GameObject childObj;
        for (int i = 0; i < unitList.Length; i++)
        {
            if (string.IsNullOrEmpty(strPrefab))
            {
                childObj = ZUtil.MakePrefabObject(strPrefabName, thisTransform);
            }
            else
            {
                childObj = ZUtil.MakePrefabObject(strPrefab, thisTransform);
            }
            unitList[i] = childObj.GetComponent<Unit>();
            unitList[i].mySquad = this;
            // unitList[0] is assigned before this call for i = 0, so the leader receives a
            // reference to itself.
            unitList[i].SetPreInitData(i, ref unitList[0]);
            unitList[i].Initialize(null, null);
        }

        childObj = new GameObject();
        objectFollower = childObj.AddComponent<ObjectFollower>();
        childObj.name = "ObjectFollower";

        Transform thisTransformFollower = childObj.transform;
        thisTransformFollower.parent = thisTransform;

        objectFollower.targetOjbect = unitList[UNIT_LEADER_INDEX].gameObject;

        childObj = ZUtil.MakePrefabObject(STR_PREFAB_CONDITIONICON, thisTransformFollower);
        conditionIcon = childObj.GetComponent<ConditionIcon>();
        conditionIcon.transform.localPosition = new Vector3(0.2f, 0.9f, 0f);
        conditionIcon.Initialize(null, null);

        // Both condition arrays are sized by eCONDITION.MAX, so one loop clears both.
        for (int i = 0; i < conditionTimeCounter.Length; i++)
        {
            conditionStackCount[i] = 0;
            conditionTimeCounter[i] = 0;
        }

        childObj = ZUtil.MakePrefabObject(STR_PREFAB_PROGRESSBAR, thisTransformFollower);
        hpBar = childObj.GetComponent<ProgressBar>();
        // Sets world position, not local position, on the newly parented bar.
        hpBar.transform.position = new Vector3(0f, 0.75f, 0f);


        AddPressedSkill(thisTransformFollower);

    }

    /// <summary>
    /// Heroes are not respawned here. For other squads it reuses the spawn position, type and param
    /// saved by Spawn, recomputes unit HP and damage, and spawns every unit; unlike Spawn it adds
    /// no minimap dot.
    /// </summary>
    public void Respawn()
    {
        if (squadInfo.unitType != eUNIT.HERO)
        {
            unitHp = squadInfo.GetTotalHP() / unitList.Length;
            SetIncreaseDamage(0);
            base.Spawn(initPos, initSpawnType, initparam);
            if (unitList != null)
            {
                for (int i = 0; i < unitList.Length; i++)
                {
                    unitList[i].Spawn(initPos, eSPAWNTYPE.DEFAULT, initparam);
                }
            }
            SetHPBar();
            state = ZObjectBase.eSTATE.IDLE;
        }
    }

    private void SetHPBar()
    {
        eWORLD eworld = ZCV.m.gameData.GetSelectWorld();
        hpBar.SetData(eworld, mySquadInfo.squad.level, IamEnemy(), DataInfo.IsHeroBoss(mySquadInfo.squad.unitType));
        hpBar.Enable(true);
    }

    /// <summary>
    /// Saved by Spawn and reused by Respawn and SetRebirthUnitPosition.
    /// </summary>
    Vector3 initPos;
    eSPAWNTYPE initSpawnType;
    object initparam;
    /// <summary>
    /// param, when given, must be a MySquadInfo whose squad type and squad match the values set
    /// earlier; its SquadInfo then replaces squadInfo. unitHp and damage are derived before the
    /// base spawn and unit spawns, then the HP bar, minimap dot and IDLE state are set.
    /// </summary>
    public override void Spawn(Vector3 position, eSPAWNTYPE spawnType, object param)
    {
        initPos = position;
        initSpawnType = spawnType;
        initparam = param;
        if (param != null)
        {
            mySquadInfo = (MySquadInfo)param;
            ZDebug.Assert(squadInfo.squadType == mySquadInfo.squad.squadType, null);
            ZDebug.Assert(squadInfo.squad == mySquadInfo.squad.squad, null);
            squadInfo = mySquadInfo.squad;
        }
        else
        {
            squadInfo = new SquadInfo();
            squadInfo.hp = 1500f;
        }
        unitHp = squadInfo.GetTotalHP() / unitList.Length;
        SetIncreaseDamage(0);
        base.Spawn(position, spawnType, param);
        if (unitList != null)
        {
            for (int i = 0; i < unitList.Length; i++)
            {
                unitList[i].Spawn(position, eSPAWNTYPE.DEFAULT, param);
            }
        }
        SetHPBar();
        AddMinimapObject(objectFollower.transform);
        state = ZObjectBase.eSTATE.IDLE;
    }
    #endregion

    /// <summary>
    /// Units in DIE still update; only DEAD units are skipped. Each active condition loses
    /// deltaTime; on expiry its visual effect is undone and one stack is removed, which clears
    /// conditions set to 1 stack. BLOCK's timer is infinite, so it ends only through hits or
    /// clearing. While active, poison, bleed and burn each remove hp1percent and regen adds regenHP
    /// once per CONDITION_REDUCE_HP_TIME.
    /// </summary>
    public override void FrameUpdate()
    {
        base.FrameUpdate();
        if (unitList != null)
        {
            for (int i = 0; i < unitList.Length; i++)
            {
                if (unitList[i].state != ZObjectBase.eSTATE.DEAD)
                {
                    unitList[i].FrameUpdate();
                }
            }
        }
        for (int i = 0; i < (int)eCONDITION.MAX; i++)
        {
            if (GetCondition((eCONDITION)i))
            {
                conditionTimeCounter[i] -= GS.m.gameManager.deltaTime;
                if (conditionTimeCounter[i] < 0)
                {
                    switch ((eCONDITION)i)
                    {
                        case eCONDITION.INVINCIBLE:
                        case eCONDITION.STEALTH:
                            SetDefaultColor(Color.white);
                            break;
                        // Ending ATTACK stops the blinking, restores the base tint and drops the
                        // damage bonus back to zero.
                        case eCONDITION.ATTACK:
                            CancelInvoke("SetAttackTint");
                            SetDefaultColor(Color.white);
                            SetColor(settingColor);
                            SetIncreaseDamage(0f);
                            break;
                        default:
                            {
                                break;
                            }
                    }
                    conditionStackCount[i]--;
                    if (conditionStackCount[i] <= 0)
                    {
                        conditionIcon.DelIcon((eCONDITION)i);
                    }
                }
                else
                {
                    switch ((eCONDITION)i)
                    {
                        case eCONDITION.POISON:
                            timeCheckContionCounter[(int)eTIMECHECK.POISON] -= GS.m.gameManager.deltaTime;
                            if (timeCheckContionCounter[(int)eTIMECHECK.POISON] < 0)
                            {
                                // Ticks are sent as leader hits, so damage-over-time can be
                                // reduced by parry and absorbed by BLOCK, WARD or INVINCIBLE like
                                // any other change.
                                AddHP(-hp1percent, true);
                                timeCheckContionCounter[(int)eTIMECHECK.POISON] = CONDITION_REDUCE_HP_TIME;
                            }
                            break;
                        case eCONDITION.BLEED:
                            timeCheckContionCounter[(int)eTIMECHECK.BLEED] -= GS.m.gameManager.deltaTime;
                            if (timeCheckContionCounter[(int)eTIMECHECK.BLEED] < 0)
                            {
                                AddHP(-hp1percent, true);
                                timeCheckContionCounter[(int)eTIMECHECK.BLEED] = CONDITION_REDUCE_HP_TIME;
                            }
                            break;
                        case eCONDITION.BURN:
                            timeCheckContionCounter[(int)eTIMECHECK.BURN] -= GS.m.gameManager.deltaTime;
                            if (timeCheckContionCounter[(int)eTIMECHECK.BURN] < 0)
                            {
                                AddHP(-hp1percent, true);
                                timeCheckContionCounter[(int)eTIMECHECK.BURN] = CONDITION_REDUCE_HP_TIME;
                            }
                            break;
                        case eCONDITION.REGEN:
                            timeCheckContionCounter[(int)eTIMECHECK.REGEN] -= GS.m.gameManager.deltaTime;
                            if (timeCheckContionCounter[(int)eTIMECHECK.REGEN] < 0)
                            {
                                AddHP(regenHP, true);
                                timeCheckContionCounter[(int)eTIMECHECK.REGEN] = CONDITION_REDUCE_HP_TIME;
                            }
                            break;
                        default:
                            {
                                break;
                            }
                    }
                }
            }
        }

        if (conditionIcon != null)
        {
            conditionIcon.FrameUpdate();
        }
    }

    #region Condition
    /// <summary>
    /// Removes the condition.
    /// </summary>
    /// <param name="newCondition">The new condition.</param>
    public void RemoveCondition(eCONDITION newCondition)
    {
        // Only zeroes the timer; the condition stays active until the next FrameUpdate that
        // subtracts a positive deltaTime, which then runs the normal expiry.
        conditionTimeCounter[(int)newCondition] = 0;
    }

    /// <summary>
    /// Indexes timeCheckContionCounter; MAX sizes that array.
    /// </summary>
    private enum eTIMECHECK
    {
        POISON,
        BLEED,
        BURN,
        REGEN,
        MAX
    }

    /// <summary>
    /// Gets the condition.
    /// </summary>
    /// <param name="checkCondition">The check condition.</param>
    /// <returns></returns>
    public bool GetCondition(eCONDITION checkCondition)
    {
        if (conditionStackCount[(int)checkCondition] > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sets the condition.
    /// </summary>
    /// <param name="newCondition">The new condition.</param>
    /// <param name="sec">The sec.</param>
    /// <param name="value">The value.</param>
    public void SetCondition(eCONDITION newCondition, float sec, float value = 0, eSQUAD sendingSquad = eSQUAD.MAX)
    {
        if (newCondition < 0 || newCondition >= eCONDITION.MAX)
        {
            Debug.LogError("SetCondition error: newCondition < 0 || newCondition > eCONDITION.MAX : " + newCondition);
            return;
        }
        ZDebug.Assert(newCondition >= 0 && newCondition < eCONDITION.MAX, "newCondition < 0 || newCondition > eCONDITION.MAX");
        if (GetCondition(eCONDITION.STABLE) && DataInfo.IsCondition(newCondition))
        {
            Debug.LogWarning("I am in STABLE immune: " + newCondition);
            return;
        }
        conditionStackCount[(int)newCondition] = 1;
        conditionTimeCounter[(int)newCondition] = sec;
        float conditionValue = ZCV.m.xmlManager.GetConditionParser().GetConditionValue(newCondition);
        Debug.LogWarning("SetCondition: " + newCondition + ": " + conditionValue);
        switch (newCondition)
        {
            case eCONDITION.BARRIER:
                for (int i = 0; i < unitList.Length; i++)
                {
                    if (unitList[i].IsAlive())
                    {
                        if (sendingSquad == eSQUAD.G5_PALADIN)
                        {
                            GS.m.fxManager.SpawnWithFollowObject(unitList[i].GetPosition(), FX.KNIGHT_05, sec, unitList[i]);
                        }
                        else
                        {
                            GS.m.fxManager.SpawnWithFollowObject(unitList[i].GetPosition(), FX.KNIGHT_03, sec, unitList[i]);
                        }
                    }
                }
                break;
            case eCONDITION.INVINCIBLE:
                SetDefaultColor(COLOR_INVINCIBLE);
                break;
            case eCONDITION.WARD:
                {
                    passiveWardHP = 0f;
                    // value is passed to squadInfo.GetPercentHP to size the ward pool that AddHP
                    // drains.
                    passiveWardHP = squadInfo.GetPercentHP(value);
                }
                break;
            case eCONDITION.STEALTH:
                SetDefaultColor(COLOR_STEALTH);
                break;
            case eCONDITION.BLOCK:
                {
                    // BLOCK absorbs five separate calls to AddHP and has no time limit.
                    conditionStackCount[(int)newCondition] = 5;
                    conditionTimeCounter[(int)newCondition] = float.PositiveInfinity;
                }
                break;
            case eCONDITION.BLESSED:
            case eCONDITION.DEFLECT:
            case eCONDITION.STABLE:
            case eCONDITION.HASTE:
                break;
            case eCONDITION.REGEN:
                timeCheckContionCounter[(int)eTIMECHECK.REGEN] = CONDITION_REDUCE_HP_TIME;
                break;
            case eCONDITION.CLEANSE:
                for (int i = 0; i < DataInfo.CLEANSE_CONDITIONS.Length; i++)
                {
                    conditionStackCount[(int)DataInfo.CLEANSE_CONDITIONS[i]] = 0;
                    conditionTimeCounter[(int)DataInfo.CLEANSE_CONDITIONS[i]] = -1;
                }
                break;
            case eCONDITION.STUN:
                break;
            case eCONDITION.POISON:
                timeCheckContionCounter[(int)eTIMECHECK.POISON] = CONDITION_REDUCE_HP_TIME;
                break;
            case eCONDITION.BLEED:
                timeCheckContionCounter[(int)eTIMECHECK.BLEED] = CONDITION_REDUCE_HP_TIME;
                break;
            case eCONDITION.BURN:
                timeCheckContionCounter[(int)eTIMECHECK.BURN] = CONDITION_REDUCE_HP_TIME;
                break;
            case eCONDITION.WOUND:
            case eCONDITION.BLIND:
            case eCONDITION.DISARM:
            case eCONDITION.PENETRATE:
                break;
            case eCONDITION.DISPEL:
                for (int i = 0; i < DataInfo.DISPEL_CONDITIONS.Length; i++)
                {
                    conditionStackCount[(int)DataInfo.DISPEL_CONDITIONS[i]] = 0;
                    conditionTimeCounter[(int)DataInfo.DISPEL_CONDITIONS[i]] = -1;
                }
                break;
            case eCONDITION.ATTACK:
				attackTintColorIndex = 0;
				// ATTACK sets increaseDamage to 3, so each unit deals four times its base share
				// until the condition expires.
				SetIncreaseDamage(3f);
				InvokeRepeating("SetAttackTint", ATTACK_TINT_BLINK_TIME, ATTACK_TINT_BLINK_TIME);
                break;
            default:
                break;
        }
        conditionIcon.SetIcon(newCondition);
    }
    #endregion

    #region PHYSICS

    public float explosionForce = 100f;
    public float explosionRadius = 10f;
    public void AddExplosionForce()
    {
        for (int i = 0; i < unitList.Length; i++)
        {
            if (unitList[i].IsAlive())
            {
            }
        }
    }
    #endregion

    #region SQUAD MAKER

    /// <summary>
    /// Makes the unit.
    /// </summary>
    /// <param name="whatSquad">What squad.</param>
    /// <returns></returns>
    public static GameObject MakeUnit(eSQUAD whatSquad)
    {
        StringBuilder sb = new StringBuilder();
        StringBuilder prefabPath = new StringBuilder();
        sb.Length = 0;
        sb.Append("Unit_");
        sb.Append(whatSquad);
        prefabPath.Length = 0;
        prefabPath.Append(GS.STR_PREFAB_UNIT_BASE);
        prefabPath.Append(sb);
        GameObject go = (GameObject)Resources.Load(prefabPath.ToString(), typeof(GameObject));

        GameObject retValue = (GameObject)UnityEngine.Object.Instantiate(go, Vector3.zero, Quaternion.identity);
        return retValue;
    }

    /// <summary>
    /// Makes the squad.
    /// </summary>
    /// <param name="whatSquad">What squad.</param>
    /// <param name="isLeft">if set to <c>true</c> [is left].</param>
    /// <returns></returns>
    public static GameObject MakeSquad(eSQUAD whatSquad, bool isLeft = true)
    {
        GameObject squadObject = new GameObject("SquadObject_");
        for (int i = 0; i < NUM_OF_UNIT; i++)
        {
            GameObject unitObj = Squad.MakeUnit(whatSquad);
            unitObj.transform.parent = squadObject.transform;
            Transform trans = unitObj.transform;
            if (i == 0)
            {
                trans.localPosition = (Vector2.up + (Vector2.right * -1)) * UNIT_GAP;
            }
            else if (i == 1)
            {
                trans.localPosition = (Vector2.up + Vector2.right) * UNIT_GAP;
            }
            else if (i == 2)
            {
                trans.localPosition = Vector2.zero;
            }
            else if (i == 3)
            {
                trans.localPosition = ((Vector2.up * -1) + (Vector2.right * -1)) * UNIT_GAP;
            }
            else if (i == 4)
            {
                trans.localPosition = ((Vector2.up * -1) + Vector2.right) * UNIT_GAP;
            }
            trans.localRotation = Quaternion.identity;
            if (!isLeft)
            {
                trans.localScale = new Vector3(-1, 1, 1);
            }
        }
        return squadObject;
    }
    #endregion

    #region Abilities
    bool isTeleport;
    /// <summary>
    /// Asks the leader to find a new path to the position; the squad is not placed there directly.
    /// </summary>
    public void UseTeleport(Vector3 setPosition)
    {
        GetLeader().FindNewPath(setPosition);
    }

    /// <summary>
    /// Clears isTeleport after the given number of seconds when run as a coroutine.
    /// </summary>
    IEnumerator TeleportDelay(float time)
    {
        yield return new WaitForSeconds(time);
        isTeleport = false;
    }
    #endregion

    /// <summary>
    /// Turns on enemy search for every unit and drops the current attack target.
    /// </summary>
    public void TESTFIRST()
    {
        for (int i = 0; i < unitList.Length; i++)
        {
            unitList[i].findEnemyAI = true;
        }
        attackSquad = null;
    }

    #region RageSkill
    IEnumerator RageColorEffect_Routine;
    /// <summary>
    /// Stops any running rage blink so only one routine runs, sets rageBuff from the parser
    /// (raising GetTech and GetRange by that percent), passes it to living units as speed and
    /// starts a new blink.
    /// </summary>
    public void SetRageSkill()
    {
        SetColor(new Color(1, 1, 1));
        if (RageColorEffect_Routine != null)
        {
            StopCoroutine(RageColorEffect_Routine);
        }
        squadInfo.rageBuff = ZCV.m.xmlManager.GetPlayInfoParser().GetRageSkillValue();
        for (int i = 0; i < unitList.Length; i++)
        {
            if (unitList[i].IsAlive())
            {
                unitList[i].SetRageSpeed(squadInfo.rageBuff);
            }
        }
        RageColorEffect_Routine = RageColorEffect();
        StartCoroutine(RageColorEffect_Routine);
    }

    /// <summary>
    /// Alternates yellow and white every 0.5 s and ends on its own once the squad is no longer
    /// alive.
    /// </summary>
    IEnumerator RageColorEffect()
    {
        while (true)
        {
            if (IsAlive())
            {
                SetColor(Color.yellow);
                yield return new WaitForSeconds(0.5f);
                SetColor(new Color(1, 1, 1));
                yield return new WaitForSeconds(0.5f);
            }
            else
            {
                yield break;
            }
        }
    }

    /// <summary>
    /// Stops the blink, restores white, sets rageBuff to 0 so tech and range return to base, and
    /// ends rage speed on living units.
    /// </summary>
    public void EndRageSkill()
    {
        if (RageColorEffect_Routine != null)
        {
            StopCoroutine(RageColorEffect_Routine);
        }
        SetColor(new Color(1, 1, 1));
        squadInfo.rageBuff = 0f;
        for (int i = 0; i < unitList.Length; i++)
        {
            if (unitList[i].IsAlive())
            {
                unitList[i].EndRageSpeed();
            }
        }
    }
    #endregion
}
