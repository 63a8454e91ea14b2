/*
 * Holds the player's prisoners (captured enemies and bosses), loads them from JSON, writes them
 * back in the same layout, and tracks two selection flags per prisoner. Parse rebuilds every
 * PrisonerInfo from a "set" array and a "squad" array. It attaches table squad stats for the
 * world, enemy type and level, then overwrites tech, speed and range with the saved values.
 * PrisonerSplit copies the master list's entries into prisonerEnemy and prisonerBoss; it runs
 * after Parse and SaveData, and not after Add or RemovePrisoner. Initialize must run first, since
 * it creates the list and sets the pref key.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class MyPrisonerDataController : MyDataController<PrisonerInfo> {

    /// <summary>
    /// Non-boss entries of myDataList as of the last PrisonerSplit. PrisonerInfo is a class, so
    /// these are the same objects, and flags set through this list show in the master list.
    /// </summary>
    public List<PrisonerInfo> prisonerEnemy = new List<PrisonerInfo>();
    public List<PrisonerInfo> prisonerBoss = new List<PrisonerInfo>();

    public MyPrisonerDataController()
        : base() {

    }

    //유닛 실제 스탯 값 구하기
    private SquadInfo GetSquadInfo(PrisonerInfo infoData, bool isGetRandTechSpeedRange = false) {
        SquadParser squadParser = null;
        SquadInfo squadInfo = null;

        // Bosses take a parser chosen by squad type, the star from BOSS_DATA_INFO and the world;
        // other enemies take one by world and squad type. Both read stats for the prisoner's level
        // and mark unitType to match.
        bool isBoss = EnemyInfo.IsBoss( infoData.enemyType );
        eSQUAD squad = EnemyInfo.GetSquad( infoData.enemyType );
        eSQUADTYPE squadType = DataInfo.GetSquadType(squad);

        eENEMY enemyType = infoData.enemyType;
        if (isBoss) {
            eHEROSTAR star = EnemyInfo.BOSS_DATA_INFO[(int)enemyType].star;
            squadParser = ZCV.m.xmlManager.GetBossParser_World(squadType, star, infoData.worldType);
            squadInfo = squadParser.GetSquadInfo(infoData.level);
            squadInfo.unitType = eUNIT.BOSS;
        }
        else {
            squadParser = ZCV.m.xmlManager.GetEnemyParser(infoData.worldType, squadType);
            squadInfo = squadParser.GetSquadInfo(infoData.level);
            squadInfo.unitType = eUNIT.ENEMY;
        }
        // The random tech/speed/range roll happens only on request. Parse does not ask for it,
        // because saved values replace those stats anyway.
        if (isGetRandTechSpeedRange) {
            squadParser.GetRandTechSpeedRange(ref squadInfo);
        }
        return squadInfo;
    }


    /// <summary>
    /// True once the count reaches the table maximum. For example, with a maximum of 20, the 20th
    /// prisoner makes this true and Add then refuses a 21st.
    /// </summary>
    public bool IsFullCount() {
        return myDataList.Count >= ZCV.m.xmlManager.GetPlayInfoParser().GetMaxPrisonerCount();
    }


    /// <summary>
    /// Returns false on null or when full. The enemy/boss sublists are not refreshed here.
    /// </summary>
    public override bool Add(PrisonerInfo newData) {

        if (newData == null) return false;
        if (IsFullCount()) return false;

        myDataList.Add(newData);
        return true;
    }

    public override void FirsttimeLoad() {

    }

    public override void SaveData(OnNetCompleteDelegate onComplete = null) {

        // The base save runs first, then the split rebuilds the sublists from the current list.
        base.SaveData(onComplete);
        PrisonerSplit(); 
    }

    protected override void Parse(string strData) {

        // Clearing first makes a reload replace the list rather than append to it.
        myDataList.Clear();

        JSONNode jsonRoot = JSON.Parse(strData);
        JSONNode arraPrisonerData = jsonRoot[StaticString.STR_DATA_ROOT];

        for (int i = 0; i < arraPrisonerData.Count; i++)
        {     
            JSONNode obj = arraPrisonerData[i];
            // "set" layout: 0 isSelect, 1 isTowerSelect, 2 world, 3 enemy type, 4 level. This must
            // match the order written in ToJson.
            JSONNode setNode = obj["set"];
            //테이블 파싱
            eWORLD tempWorldType = ZUtil.ParseEnum<eWORLD>((string)setNode[2]);
            eENEMY tempEnemyType = ZUtil.ParseEnum<eENEMY>((string)setNode[3]);
            int tempLevel = 0;
            // If the text isn't an integer, TryParse leaves the level at 0. Stats were already
            // looked up with the parsed value, so a bad level means level-0 stats.
            int.TryParse((string)setNode[4], out tempLevel);

            PrisonerInfo info = new PrisonerInfo(tempWorldType, tempEnemyType, tempLevel);
            info.squad = this.GetSquadInfo(info);

            //실험체 squad 저장
            SquadInfo squad = info.squad;
            squad.squad = EnemyInfo.GetSquad(info.enemyType);

            //bool값
            bool.TryParse((string)setNode[0], out info.isSelect);
            bool.TryParse((string)setNode[1], out info.isTowerSelect);

            //필드에 파싱데이터 저장

            info.worldType = tempWorldType;
            info.enemyType = tempEnemyType;
            info.level = tempLevel;

            JSONNode squadNode = obj["squad"];

            // The saved values replace the table stats from GetSquadInfo. A value that fails to
            // parse becomes 0.
            float.TryParse((string)squadNode[0], out squad.tech);
            float.TryParse((string)squadNode[1], out squad.speed);
            float.TryParse((string)squadNode[2], out squad.range);

            myDataList.Add(info);
        }
        PrisonerSplit();
    }


    // 적군 프리소너 & 보스 프리소너 리스트업 분류 
    public void PrisonerSplit() {

        prisonerEnemy.Clear();
        prisonerBoss.Clear();

        for (int i = 0; i < myDataList.Count; i++) {

            //에너미 리스트
            if (!EnemyInfo.IsBoss(myDataList[i].enemyType)) {
                prisonerEnemy.Add(myDataList[i]);
            }

            //보스 리스트
            else {
                prisonerBoss.Add(myDataList[i]);
            }
        }
    }

    public override JSONClass ToJson() {

        // MY Pirse Node
        JSONClass jsonRoot = base.ToJson();
        JSONArray arrayPrisonerData = new JSONArray();


        //저장된 실험체 리스트 구동
        for (int i = 0; i < myDataList.Count; i++) {

            PrisonerInfo info = myDataList[i];
            SquadInfo squad = info.squad;

            //유닛 구조 Node
            JSONClass obj = new JSONClass();

            JSONArray setArray = new JSONArray();
            //데이터부터 저장
            setArray.Add(info.isSelect.ToString());         //bool 형    0
            setArray.Add(info.isTowerSelect.ToString());    //bool 형    1
            setArray.Add(info.worldType.ToString());        //string 형
            setArray.Add(info.enemyType.ToString());
            setArray.Add(info.level.ToString());            // 실험체 레밸

            obj["set"] = setArray;

            //스쿼드 데이터

            JSONArray squadArray = new JSONArray();
            squadArray.Add(squad.tech.ToString());
            squadArray.Add(squad.speed.ToString());
            squadArray.Add(squad.range.ToString());

            obj["squad"] = squadArray;

            // Stores the entry's position, but Parse never reads "i".
            obj["i"] = i.ToString();

            arrayPrisonerData.Add(obj);
        }

        jsonRoot[StaticString.STR_DATA_ROOT] = arrayPrisonerData;
        return jsonRoot;
    }

    public override void Initialize(ZNetData newNetData) {

        // The list is recreated and the key set before base initialization, which loads using
        // them.
        isReady = false;

        myDataList = new List<PrisonerInfo>();

        strPrefKey = PrefString.PRISONER_DATA;

        base.Initialize(newNetData);
    }

    public void SetEnemySelect(int index, bool selected) {

       // Indexes prisonerEnemy, not myDataList, and sets only the tower flag. An out-of-range
       // index trips the assert and is otherwise ignored.
       ZDebug.Assert(index >= 0 && index < prisonerEnemy.Count);

        if (0 <= index && index < prisonerEnemy.Count) {

              prisonerEnemy[index].isTowerSelect = selected;
         }
    }

    public void SetBossSelect(int index, bool selected) {

        ZDebug.Assert(index >= 0 && index < prisonerBoss.Count);

        if (0 <= index && index < prisonerBoss.Count) {

            prisonerBoss[index].isTowerSelect = selected;
        }
    }

    public void SetSelect(int index, bool selected, bool isTower = false) {

        ZDebug.Assert(index >= 0 && index < myDataList.Count);

        if (0 <= index && index < myDataList.Count) {

            // isSelect is exclusive: selecting clears every entry first. For example, with index 1
            // selected, SetSelect(3, true) leaves only 3 selected. Deselecting touches just that
            // entry, and isTowerSelect is never exclusive.
            if (!isTower) {
                if (selected) {
                    for (int i = 0; i < myDataList.Count; i++) {
                        myDataList[i].isSelect = false;
                    }
                }
                myDataList[index].isSelect = selected;
            }
            else {
                myDataList[index].isTowerSelect = selected;
            }
        }
    }

    /// <summary>
    /// Reads the tower flag by position in prisonerBoss. Out of range returns false.
    /// </summary>
    public bool GetSelectBoss(int index) {

        ZDebug.Assert(index >= 0 && index < prisonerBoss.Count);

        if (0 <= index && index < prisonerBoss.Count) {
            return prisonerBoss[index].isTowerSelect;
        }
        return false;
    }

    public bool GetSelectEnemy(int index) {

        ZDebug.Assert(index >= 0 && index < prisonerEnemy.Count);

        if (0 <= index && index < prisonerEnemy.Count) {
            return prisonerEnemy[index].isTowerSelect;
        }
        return false;
    }

    public bool GetSelect(int index, bool isTower = false) {

        ZDebug.Assert(index >= 0 && index < myDataList.Count);
        // The range check is repeated in both branches, so an out-of-range index returns false
        // whichever flag is asked for.
        if (!isTower) {
            if (0 <= index && index < myDataList.Count) {
                return myDataList[index].isSelect;
            }
            return false;
        }

        else {
            if (0 <= index && index < myDataList.Count) {
                return myDataList[index].isTowerSelect;
            }
            return false;
        }
    }

    public void RemovePrisoner(PrisonerInfo info) {

        // Only the first matching reference is removed. The sublists still hold it until the next
        // PrisonerSplit.
        if (myDataList.Contains(info)) {
            Debug.Log("info.enemyType : " + info.enemyType + " Prisoner Remove");
            myDataList.Remove(info);
        }
    }
}
