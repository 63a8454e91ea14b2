/*
 * Drives the commander skill buttons in battle. Each button's index doubles as its
 * eCOMMANDER_SKILL value and as the item sub-index in the inventory. Buttons are enabled from
 * commander level, unlock level and owned count, and a click during PLAYING runs the matching
 * skill. Smite and heal collect leader units around a point derived from the camera into the
 * shared _targetList. Smite damages them at once, while heal ticks through a coroutine on a copy
 * of that list. After any cast outside the tutorial, one item is consumed and saved, the label is
 * refreshed and the button is disabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class Skill_Commander : MonoBehaviour
{
    #region Variable

    /// <summary>
    /// Indexed by eCOMMANDER_SKILL value; lbl_SkillCount is indexed by the same loop counter, so it
    /// must be at least as long.
    /// </summary>
    public UIButton[] btnSkillList = null;
    public UILabel[] lbl_SkillCount = null;

    /// <summary>
    /// Filled by GetAlly and GetUnit, which each clear it first, so it only ever holds the latest
    /// search.
    /// </summary>
    protected List<Unit> _targetList = new List<Unit>();


    #endregion Variable

    #region Method

	private static string[] STR_COMMANDER_PREFAB = 
    {
        "cfx_as/CFXM_Thunderbolt",
        "cfx_as/CFXM_SpikyAura_Sphere",
        "cfx_as/CFXM3_MagicAura_D_Runic_0523"
    };


    /// <summary>
    /// In the tutorial only buttons 0 and 1 are enabled and labels are left as they are. Otherwise
    /// a button needs isStart, a commander level at or above the skill's minimum, and a positive
    /// count. For example, level 5 against a minimum of 7 keeps it off even with 3 items.
    /// </summary>
    public void StartGame(bool isStart)
    {
        if (ZCV.m.isTutorial)
        {
            btnSkillList[0].isEnabled = true;
            btnSkillList[1].isEnabled = true;
        }
        else
        {
            for (int i = 0; i < btnSkillList.Length; i++)
            {
                int getCount = ZCV.m.myInventoryData.GetItemOwnCount(eITEM.COMMANDER_SKILL, i);
                if (isStart)
                {
                    if (ZCV.m.gameData.GetCommanderLevel() >= ZCV.m.xmlManager.GetCommanderParser().GetSkillMinLevel((eCOMMANDER_SKILL)i) &&
                        getCount > 0)
                    {
                        btnSkillList[i].isEnabled = true;
                    }
                    else
                    {
                        btnSkillList[i].isEnabled = false;
                    }
                }
                else
                {
                    btnSkillList[i].isEnabled = false;
                }

                lbl_SkillCount[i].text = getCount.ToString();
            }
        }    
    }


    /// <summary>
    /// Waits until ZCV.isReady, checking at each frame end, then applies the same rule as StartGame
    /// without a tutorial branch, and keeps every button off in tower stages.
    /// </summary>
    private IEnumerator StartGame_Unity(bool isStart)
    {
        while (!ZCV.isReady)
        {
            yield return new WaitForEndOfFrame();
        }


        for (int i = 0; i < btnSkillList.Length; i++)
        {
            int getCount = ZCV.m.myInventoryData.GetItemOwnCount(eITEM.COMMANDER_SKILL, i);

            if (isStart && ZCV.m.stageType != eSTAGETYPE.tower)
            {
                if (ZCV.m.gameData.GetCommanderLevel() >= ZCV.m.xmlManager.GetCommanderParser().GetSkillMinLevel((eCOMMANDER_SKILL)i) &&
                    getCount > 0)
                {
                    btnSkillList[i].isEnabled = true;
                }
                else
                {
                    btnSkillList[i].isEnabled = false;
                }
            }
            else
            {
                btnSkillList[i].isEnabled = false;
            }

            lbl_SkillCount[i].text = getCount.ToString();
        }
    }


    /// <summary>
    /// Hooks each button to OnButtonClick and starts them all disabled until a StartGame call
    /// enables them.
    /// </summary>
    public void Start()
    {    
        for (int i = 0; i < btnSkillList.Length; i++)
        {
            UIEventListener.Get(btnSkillList[i].gameObject).onClick += OnButtonClick;
            btnSkillList[i].isEnabled = false;
        }        
    }


    /// <summary>
    /// Ignores clicks unless the game state is PLAYING.
    /// </summary>
    public void OnButtonClick(GameObject senderObject)
    {
        if (GS.m.gameManager.state != eGAMESTATE.PLAYING)
            return;



        for (int i = 0; i < btnSkillList.Length; i++)
        {
            if(senderObject == btnSkillList[i].gameObject)
            {
                // The clicked button's array position becomes the skill, so array order decides
                // what each button fires.
                CommanderSkillUse((eCOMMANDER_SKILL)i);
                break;
            }
        }
    }



    /// <summary>
    /// Searches the enemy layer mask within radius 15, keeping at most 10 colliders; any further
    /// overlaps are dropped by the fixed buffer.
    /// </summary>
    public void GetAlly(Vector3 targetPos)
    {
        _targetList.Clear();


        Collider2D[] hit = new Collider2D[10];
        int count = Physics2D.OverlapCircleNonAlloc(targetPos, 15, hit, GS.m.gameManager.enemyLayerMask);

        for (int i = 0; i < count; i++)
        {
            Unit findUnit = hit[i].GetComponent<Unit>();
            // Hits map to their leader unit, and the Contains check adds a leader reached through
            // several colliders only once.
            findUnit = findUnit.GetLeader();

            if (!_targetList.Contains(findUnit))
            {
                _targetList.Add(findUnit);
            }
        }
    }


    /// <summary>
    /// Uses radius 20 with room for 30 hits; isAlly selects the ally mask, otherwise the enemy
    /// mask, with the same leader mapping and de-duplication as GetAlly.
    /// </summary>
    public void GetUnit(Vector3 targetPos, bool isAlly = false)
    {
        _targetList.Clear();


        Collider2D[] hit = new Collider2D[30];
        int count = 0;

        if (isAlly)
        {
            count = Physics2D.OverlapCircleNonAlloc(targetPos, 20, hit, GS.m.gameManager.allyLayerMask);
        }
        else
        {
            count = Physics2D.OverlapCircleNonAlloc(targetPos, 20, hit, GS.m.gameManager.enemyLayerMask);
        }        

        for (int i = 0; i < count; i++)
        {
            Unit findUnit = hit[i].GetComponent<Unit>();
            findUnit = findUnit.GetLeader();

            if (!_targetList.Contains(findUnit))
            {
                _targetList.Add(findUnit);
            }
        }
    }



    /// <summary>
    /// Heals every 0.5 s until the configured duration is reached, so a 3 s duration gives 6 ticks.
    /// The list is a copy taken at the cast, so a later GetUnit call does not change who gets healed.
    /// </summary>
    private IEnumerator AddHP(List<Unit> list)
    {
        float time = 0;
        // The limit is read from the parser again on every pass.
        while (time < ZCV.m.xmlManager.GetPlayInfoParser().GetHealSkillSecond())
        {
            // Time advances before healing and the wait comes after, so the first heal lands
            // immediately at the cast.
            time += 0.5f;

            for (int i = 0; i < list.Count; i++)
            {
                // Targets may die or be destroyed during the duration, so each tick skips those.
                if (list[i] != null && list[i].IsAlive())
                {
                    // The heal is a percentage of the squad's HP, taken from GetHealSkillValue.
                    list[i].mySquad.AddHP(list[i].mySquad.squadInfo.GetPercentHP(ZCV.m.xmlManager.GetPlayInfoParser().GetHealSkillValue(), false), true, true, LabelManager.eFONTCOLOR.HEAL);
                }
            }

            yield return new WaitForSeconds(0.5f);
        }
    }


    public void CommanderSkillUse(eCOMMANDER_SKILL commandSkill)
    {
        switch (commandSkill)
        {
            case eCOMMANDER_SKILL.SMITE:
                // The bottom-left screen corner in world space, moved 6.4 units right and set to y
                // 0; HEAL and RAGE use the same point.
                Vector3 targetPos = Camera.main.ScreenToWorldPoint(Vector3.zero);
                targetPos.x += 6.4f;
				targetPos.y = 0;
                GS.m.soundManager.PlayEffectByType(SOUNDTYPE.COMMAND_SKILL_SMITE);
                GetUnit(targetPos);
                GS.m.fxManager.Spawn(targetPos, FX.COMMANDER_ATTACK, 0f, false);
                for(int i = 0; i < _targetList.Count; i++)
                {
                    // Damage is the negated HP percentage from GetSmiteSkillValue, applied once to
                    // each leader found.
                    _targetList[i].mySquad.AddHP(-_targetList[i].mySquad.squadInfo.GetPercentHP(ZCV.m.xmlManager.GetPlayInfoParser().GetSmiteSkillValue(), false), true, true, LabelManager.eFONTCOLOR.SKILLDAMAGE);
                }
                break;
            case eCOMMANDER_SKILL.HEAL:
                //아군 회복
                targetPos = Camera.main.ScreenToWorldPoint(Vector3.zero);
                targetPos.x += 6.4f;
                targetPos.y = 0;
                GS.m.soundManager.PlayEffectByType(SOUNDTYPE.COMMAND_SKILL_HEAL);
                GetUnit(targetPos, true);                
                GS.m.fxManager.Spawn(targetPos, FX.COMMANDER_HEAL, 0f, false);
                StartCoroutine(AddHP(new List<Unit>(_targetList)));
                break;
            case eCOMMANDER_SKILL.MIND_CONTROL:
                GS.m.soundManager.PlayEffectByType(SOUNDTYPE.COMMAND_SKILL_MIND_CONTROL);
                GS.m.gameManager.SpawnPrisoner();
                btnSkillList[(int)eCOMMANDER_SKILL.MIND_CONTROL].isEnabled = false;
                break;
            case eCOMMANDER_SKILL.COMMANDER_RAGE:
                // Rage is set at once, and StartRage ends it after the configured seconds.
                StartCoroutine(StartRage());
                GS.m.soundManager.PlayEffectByType(SOUNDTYPE.COMMAND_SKILL_RAGE);
                targetPos = Camera.main.ScreenToWorldPoint(Vector3.zero);
                targetPos.x += 6.4f;
                targetPos.y = 0;
                GS.m.fxManager.Spawn(targetPos, FX.COMMANDER_RAGE, 0f, false);
                break;
            default:
                break;
        }

        // Tutorial casts cost nothing: no item is removed or saved.
        if (!ZCV.m.isTutorial)
        {
            // Removes one item of this skill and saves immediately, then shows the new count.
            ZCV.m.myInventoryData.AddItem(eITEM.COMMANDER_SKILL, (int)commandSkill, -1, false);
            ZCV.m.myInventoryData.SaveData(null);    

            lbl_SkillCount[(int)commandSkill].text = ZCV.m.myInventoryData.GetItemOwnCount(eITEM.COMMANDER_SKILL, (int)commandSkill).ToString();
        }


        // Disabled after each cast whatever count remains; within this class only StartGame or
        // StartGame_Unity enable it again.
        btnSkillList[(int)commandSkill].isEnabled = false;
        GS.m.gameLayer.touchAble = true;
    }



    /// <summary>
    /// Sets rage on the game manager, waits GetRageSkillSecond seconds, then calls EndRage.
    /// </summary>
    private IEnumerator StartRage()
    {
        GS.m.gameManager.SetRage();

		yield return new WaitForSeconds(ZCV.m.xmlManager.GetPlayInfoParser().GetRageSkillSecond());

        GS.m.gameManager.EndRage();
    }
    #endregion Method
}
