using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class MySquadInfo : ZDataBase {

    /// <summary>
    /// Size of every per-set array below; indexes run 0 to 2.
    /// </summary>
    public const int MAX_BATTLE_SET = 3;

    public int index;

    public SquadInfo squad;
    public bool isPrisoner;

    //배틀 세트에 자신의 상태를 저장

    //배틀 선택
    public bool[] isBattleSetSelected = new bool[MAX_BATTLE_SET];
    //멀티 선택
    public bool[] isPVPBattleSetSelected = new bool[MAX_BATTLE_SET];
    
    //배치한 배틀의 상태
    public Vector3[] battleSetVector = new Vector3[MAX_BATTLE_SET];
    //배치한 멀티의 상태
    public Vector3[] pvpSetVector = new Vector3[MAX_BATTLE_SET];


    //스킬 데이터
    public List<SkillData> activeSkillDataList = new List<SkillData>();

    //패시브 데이터
    public PassiveCondition conditionMain = new PassiveCondition();
    public PassiveCondition conditionSub = new PassiveCondition();

    public MySquadInfo() {
    }
}
