/*
 * Builds the battle-ready board. It spawns the chosen hero and the selected squads as objects
 * under unitTransform and places each one at a stored position. Their leader positions are written
 * back to ZCV.m.heroData and squadData when they are swapped or cleared. Squads are tracked in two
 * dictionaries keyed by squad index, one for the GameObject and one for its Squad, and these are
 * added to, removed from and cleared together. In view mode, read once in Start, data comes from
 * MSing.m.friendData and nothing is written back.
 */
using System.Collections.Generic;
using System.Text;
using SimpleJson;
using UnityEngine;

public class BattleReadyManager : MonoBehaviour
{
    public GameObject selectedHero;
    public Squad selectedHeroSquad;
    public Transform unitTransform;
    public Transform unitSpawnPosition;

    public BattleReadyTouchControl touchControl;
    /// <summary>
    /// Copied from MSing.m.isViewMode once in Start; later changes to the global flag are not seen
    /// by this instance.
    /// </summary>
    bool isViewMode;
    bool unitUpdate;
    /// <summary>
    /// Index and PvP set of the hero now on the board, so its position can be saved under the set
    /// it was placed in when it is replaced or cleared.
    /// </summary>
    int beforeSelectIndex;
    int beforeSelectSet;
    
    
    /// <summary>
    /// Both dictionaries use the squad index as key: selectedUnitList holds the spawned manager
    /// object and selectedSquadList holds the Squad found under it.
    /// </summary>
    public Dictionary<int, GameObject> selectedUnitList = new Dictionary<int, GameObject>();
    public Dictionary<int, Squad> selectedSquadList = new Dictionary<int, Squad>();
    
    public bool removeReady;

    private void Start()
    {
        ZCV.m.battleReadyManager = this;
        isViewMode = MSing.m.isViewMode;
    }
    
    private void Update()
    {
        // Touch input is only processed outside view mode, while every selected squad is still
        // updated each frame in both modes.
        if (!isViewMode)
        {
            touchControl.FrameUpdate();
        }
        
        foreach (KeyValuePair<int, Squad> item in selectedSquadList)
        {
            item.Value.FrameUpdate();
        }
    }
    
    public void TEST()
    {
        Debug.LogError("AAA");
    }
    
    #region 영웅
    public void SelectHero(MyHeroItem oneHeroItem)
    {
        // Only the entry whose index matches is set true and every other entry false, in the PvP
        // flags or the normal flags depending on the mode.
        for (int i = 0; i < ZCV.m.heroData.Count; i++)
        {
            if (i == oneHeroItem.index)
            {
                if (MSing.m.isPVPMode) ZCV.m.heroData.SetPVPSelect(i, true);
                else ZCV.m.heroData.SetSelect(i, true);
            }
            else
            {
                if (MSing.m.isPVPMode) ZCV.m.heroData.SetPVPSelect(i, false);
                else ZCV.m.heroData.SetSelect(i, false);
            }
        }
        
        MSing.m.myHeroController.ReloadPVPBattleSet();
    }	

    //선택된 영웅. 생상된 객체를 선택된 영웅 오브젝트로 변환합니다.
    public void SetSelectedUnit(int index)
    {
        // Before the old hero is destroyed, its leader position is saved under the index and set
        // recorded when it was placed, so switching heroes keeps each one's layout.
        if (selectedHeroSquad != null && !isViewMode)
        {
            ZCV.m.heroData.SetPVPPosition(beforeSelectIndex, beforeSelectSet, selectedHeroSquad.GetLeaderPosition());
        }
                
        if (selectedHero != null)
        {
            DestroyImmediate(selectedHero);
        }
        
        selectedHero = MakeSelectHero(index);
        selectedHeroSquad = selectedHero.GetComponentInChildren<Squad>();
        selectedHeroSquad.GetLeader().state = ZObjectBase.eSTATE.IDLE;
        
        selectedHero.transform.parent = unitTransform;
        selectedHero.transform.localScale = Vector3.one;
        
        Vector3 savedPosition = new Vector3();
        savedPosition = Vector3.zero;
        // A zero vector means no position was stored. The search order is the saved PvP position
        // (or, in view mode, the friend's vector for viewModeSet), then the battle-set position,
        // then a random spot with x between -8 and -7, y between -0.5 and 0.5, and z 1. A unit
        // placed exactly at the origin therefore counts as unsaved.
        if (!isViewMode)
        {
            savedPosition = ZCV.m.heroData.GetPVPPosition(index, ZCV.m.heroData.GetPvPSet());
        }
        else
        {
            savedPosition = MSing.m.friendData.heroList[index].pvpSetVector[MSing.m.viewModeSet];
        }
        
        if (savedPosition != Vector3.zero)
        {
            selectedHeroSquad.SetPosition(savedPosition);
        }
        else if (ZCV.m.heroData.GetPosition(index, ZCV.m.heroData.GetBattleSet()) != Vector3.zero)
        {
            selectedHeroSquad.SetPosition(ZCV.m.heroData.GetPosition(index, ZCV.m.heroData.GetBattleSet()));
        }
        else
        {
    
            float x = UnityEngine.Random.Range(-8.0f, -7.0f);
            float y = UnityEngine.Random.Range(-0.5f, 0.5f);
    
            Vector3 randomPosition = new Vector3(x, y, 1);
            selectedHeroSquad.SetPosition(randomPosition);
        }
        
        // Recorded after placement, so the next SetSelectedUnit or RemoveAllSelectedUnitList saves
        // this hero under the PvP set that was active here.
        beforeSelectIndex = index;
        beforeSelectSet = ZCV.m.heroData.GetPvPSet();
    }
    
    /// <summary>
    /// Creates an object named Manager_ plus the hero prefab name and adds a SquadHeroManager. It
    /// then spawns at Vector3.zero from the hero's MySquadInfo, taken from heroData or, in view
    /// mode, from the friend's hero list. The squad type is read from the stored info rather than
    /// derived from the squad value.
    /// </summary>
    GameObject MakeSelectHero(int index)
    {
        GameObject heroObject;
        
        StringBuilder soundName = new StringBuilder();
        StringBuilder prefabName = new StringBuilder();
        StringBuilder raplacePrefabName = new StringBuilder();
        int[] uniqueIndex = new int[6];
        
        for (int i = 0; i < uniqueIndex.Length; i++)
        {
            uniqueIndex[i] = 0;
        }
        
        MySquadInfo mySquadInfo = new MySquadInfo();
        
        if (!isViewMode)
        {
            mySquadInfo = ZCV.m.heroData.GetMySquadInfo(index);
        }
        else
        {
            mySquadInfo = MSing.m.friendData.heroList[index];
        }
        
        eSQUAD squad    = mySquadInfo.squad.squad;
        eSQUADTYPE type = mySquadInfo.squad.squadType;
        ZDebug.Assert(type != eSQUADTYPE.MAX);

        mySquadInfo.squad.squad = squad;
        
        Debug.Log("eSQUAD : " + squad);

        prefabName.Length = 0;
        prefabName.AppendFormat(PrefabInfo.GetHeroPrefabname((eHEROPREFAB)mySquadInfo.squad.prefabIndex));
                
        soundName.Length = 0;
        soundName.Append("Manager_");
        soundName.Append(prefabName);

        heroObject = new GameObject(soundName.ToString());
        heroObject.transform.parent = unitTransform; // 편의를 위해 스테이지창 내부에 객체 생성.

        heroObject.AddComponent<SquadHeroManager>();                        // 스콰드 매니저 컴포넌트를 추가합니다.
        SquadHeroManager squadManager = heroObject.GetComponent<SquadHeroManager>();

        raplacePrefabName.Length = 0;
        // The full prefab path is GS.STR_PREFAB_UNIT_BASE followed by the name from PrefabInfo,
        // and the same string goes to both SetSquadInfo and Initialize.
        raplacePrefabName.Append(GS.STR_PREFAB_UNIT_BASE);
        raplacePrefabName.Append(prefabName);

        squadManager.SetSquadInfo(raplacePrefabName.ToString(), type, squad, true);                         // 스콰드의 정보를 입력해 줍니다.
        squadManager.Initialize(raplacePrefabName.ToString(), 1);               // 초기화 시켜줍니다.
        squadManager.Spawn(Vector3.zero, 1, eSPAWNTYPE.DEFAULT, mySquadInfo);    // 스콰드를 생성시킵니다. 스폰 위치는 그대로.
        return heroObject;
    }	
    #endregion
    
    #region 스쿼드
    //선택된 유닛 표현. PVP는 슬롯과 선택된 팀이 다르기 때문에 둘을 다르게 표현하도록 했습니다.
    public void SelectUnit(MySquadItem squadItem)
    {
        // At most 10 squads can be on the board; once that many are placed, only an item that is
        // already selected passes, which still lets it be removed.
        if (selectedUnitList.Count < 10 || squadItem.GetIsSelected())
        {
            bool selectSquad;
            
            // The new state is the opposite of the stored flag, read from the PvP or normal
            // selection list by mode. For example, a squad stored as not selected becomes
            // selected: its object is spawned and its ap is added to selectedAP.
            if (MSing.m.isPVPMode)
            {
                selectSquad = !ZCV.m.squadData.GetPvPSelect(squadItem.index);
            }
            else
            {
                selectSquad = !ZCV.m.squadData.GetSelect(squadItem.index);
            }
                
            if (selectSquad)
            {
                AddSelectedUnitObject(squadItem.index);    
                MSing.m.mySquadContoller.selectedAP += ZCV.m.squadData.GetSquadInfo(squadItem.index).ap;
            }
            else
            {
                DestroySelectedUnitList(squadItem.index);
                MSing.m.mySquadContoller.selectedAP -= ZCV.m.squadData.GetSquadInfo(squadItem.index).ap;
            }
            
            MSing.m.mySquadContoller.UpdateAPText();
            // The stored flag flips only after the object and AP have changed, and
            // UpdateSlotSprite runs last so the slots reflect the new flag.
            if (MSing.m.isPVPMode)
            {
                ZCV.m.squadData.SetPVPSelect(squadItem.index, selectSquad);
            }
            else
            {
                ZCV.m.squadData.SetSelect(squadItem.index, selectSquad);
            }
            squadItem.SetSelect(selectSquad);
            MSing.m.mySquadContoller.UpdateSlotSprite();
        }
    }
    
    /// <summary>
    /// Looks up the squad's MySquadInfo (from squadData, or the friend's squad list in view mode),
    /// derives its type from the squad value and spawns it through a new SquadManager under
    /// unitTransform. For a squad value S, the object is named Manager_Unit_S and the prefab path
    /// is GS.STR_PREFAB_UNIT_BASE plus Unit_S.
    /// </summary>
    GameObject MakeSelectedSquad(int index)  // 스폰시킬 오브젝트를 찾아서 초기화 시켜주고 반환합니다.
    {
        int k = 0;

        GameObject squadObject;
        
        StringBuilder managerObjectName = new StringBuilder();
        StringBuilder soundName = new StringBuilder();
        StringBuilder prefabName = new StringBuilder();
        int[] uniqueIndex = new int[6];
        
        for (int i = 0; i < uniqueIndex.Length; i++)
        {
            uniqueIndex[i] = 0;
        }
        
        MySquadInfo mySquadInfo = new MySquadInfo();
        
        if (isViewMode)
        {
            mySquadInfo = MSing.m.friendData.squadList[index];
        }
        else
        {
            mySquadInfo = ZCV.m.squadData.GetMySquadInfo(index);
        }
        
        eSQUAD squad    = mySquadInfo.squad.squad;
        eSQUADTYPE type = DataInfo.GetSquadType(squad);
        ZDebug.Assert(type != eSQUADTYPE.MAX);
        
        Debug.Log("eSQUAD : " + squad);

        prefabName.Length = 0;
        prefabName.Append("Unit_");
        prefabName.Append(squad);

        managerObjectName.Length = 0;
        managerObjectName.Append("Manager_");
        managerObjectName.Append(prefabName);

        squadObject = new GameObject(managerObjectName.ToString());
            
        squadObject.transform.parent = unitTransform; // 편의를 위해 스테이지창 내부에 객체 생성.

        squadObject.AddComponent<SquadManager>();                            // 스콰드 매니저 컴포넌트를 추가합니다.
        SquadManager squadManager = squadObject.GetComponent<SquadManager>();

        soundName.Length = 0;
        soundName.Append(GS.STR_PREFAB_UNIT_BASE);
        soundName.Append(prefabName);
        
        squadManager.SetSquadInfo(soundName.ToString(), type, squad, false);                         // 스콰드의 정보를 입력해 줍니다.
        squadManager.Initialize(soundName.ToString(), 1);                               // 초기화 시켜줍니다.

        int x = 5 + (k / 3) * 3; // 3은 1, 2, 3번째 오브젝트. n은 x, y축 간격. 자기 옆 유닛과 3개 간격으로 스폰 시킴.
        int y = 4 + (k % 3) * 3;
        
        squadManager.Spawn(Vector3.zero, 1, eSPAWNTYPE.DEFAULT, mySquadInfo);    // 스콰드를 생성시킵니다. 스폰 위치는 그대로.

        uniqueIndex[(int)type]++;

        if (!isViewMode)
        {
            Debug.LogWarning(x + ", " + y + ": " + (eACTIVESKILL)squadManager.tempSquad.mySquadInfo.activeSkillDataList[ZCV.MAIN_INDEX].skillIndex);
        }
        
        k++;
        return squadObject;
    }
    
    /// <summary>
    /// Spawns the squad at index and places it; an index already on the board is ignored, so Add
    /// below never meets a duplicate key.
    /// </summary>
    public void AddSelectedUnitObject(int index)
    {
        if (!selectedUnitList.ContainsKey(index))
        {
            GameObject squadObject = MakeSelectedSquad(index);
            Squad squad = new Squad();
            squad = squadObject.GetComponentInChildren<Squad>();
            squad.GetLeader().state = ZObjectBase.eSTATE.IDLE;
            
            // Picks the set for the saved-position lookup: the viewed set or the player's PvP set
            // in PvP mode, otherwise the battle set.
            int set = 0;
            if (MSing.m.isPVPMode)
            {
                if (isViewMode)
                {
                    set = MSing.m.viewModeSet;
                }
                else
                {
                    set = ZCV.m.squadData.GetPvPSet();
                }
            }
            else
            {
                set = ZCV.m.squadData.GetBattleSet();
            }
            
            Vector3 savedPosition = new Vector3();
            savedPosition = Vector3.zero;
            if (!isViewMode)
            {
                savedPosition = ZCV.m.squadData.GetPVPPosition(index, set);
            }
            else
            {
                savedPosition = MSing.m.friendData.squadList[index].pvpSetVector[MSing.m.viewModeSet];
            }
            
            // Same fallback order as the hero: the saved position, then the battle-set position,
            // then a random spot with x between -8 and -7.
            if (savedPosition != Vector3.zero)
            {
                if (!isViewMode)
                {
                    squad.SetPosition(ZCV.m.squadData.GetPVPPosition(index, set));
                }
                else
                {
                    squad.SetPosition(savedPosition);
                }
            }
            else if (ZCV.m.squadData.GetPosition(index, ZCV.m.squadData.GetBattleSet()) != Vector3.zero)
            {
                squad.SetPosition(ZCV.m.squadData.GetPosition(index, ZCV.m.squadData.GetBattleSet()));
            }
            else
            {
                float x = UnityEngine.Random.Range(-8.0f, -7.0f);
                float y = UnityEngine.Random.Range(-0.5f, 0.5f);
    
                Vector3 randomPosition = new Vector3(x, y, 1);
                squad.SetPosition(randomPosition);
            }
            
            selectedSquadList.Add(index, squad);
            selectedUnitList.Add(index, squadObject);
        }
    }
    
    /// <summary>
    /// Removes one squad from both dictionaries and destroys its object at once; its position is
    /// not saved here, and an index not on the board is ignored.
    /// </summary>
    public void DestroySelectedUnitList(int index)
    {
        if (selectedUnitList.ContainsKey(index))
        {
            GameObject selectedUnit = selectedUnitList[index];
            selectedSquadList.Remove(index);
            selectedUnitList.Remove(index);
            DestroyImmediate(selectedUnit);
        }
    }
    
    /// <summary>
    /// Reparents every selected object to unitTransform and resets its local position to zero;
    /// saved positions are not consulted.
    /// </summary>
    public void RearrangeSelectedSquad()
    {
        int k = 0;
        foreach (KeyValuePair<int, GameObject> item in selectedUnitList)
        {
            item.Value.transform.parent = unitTransform;
            item.Value.transform.localPosition = Vector3.zero;
            SpriteRenderer[] renderrers = item.Value.GetComponentsInChildren<SpriteRenderer>();
            k++;
        }
    }
    
    /// <summary>
    /// Saves every leader position and then clears the board. saveEX chooses between the current
    /// PVP set and the last battle set as the save target; without it the hero goes under the set it
    /// was placed in. removeReady is false while this runs and true once it has finished.
    /// </summary>
    public void RemoveAllSelectedUnitList(bool saveEX = false)
    {
        // In view mode no position is written, so the visited friend's data is left as it was.
        removeReady = false;
        if (!isViewMode)
        {
            if (saveEX)
            {
                // Null checks let this run with no hero placed or with a null Squad entry.
                if (selectedHeroSquad != null)
                {
                    ZCV.m.heroData.SetPVPPosition(beforeSelectIndex, ZCV.m.squadData.GetPvPSet(), selectedHeroSquad.GetLeaderPosition());
                }
                foreach (KeyValuePair<int, Squad> item in selectedSquadList)
                {
                    if (item.Value != null)
                    {
                        ZCV.m.squadData.SetPVPPosition(item.Key, ZCV.m.squadData.GetPvPSet(), item.Value.GetLeaderPosition());
                    }
                }
            }
            else
            {
                if (selectedHeroSquad != null)
                {
                    ZCV.m.heroData.SetPVPPosition(beforeSelectIndex, beforeSelectSet, selectedHeroSquad.GetLeaderPosition());
                }
                foreach (KeyValuePair<int, Squad> item in selectedSquadList)
                {
                    if (item.Value != null) 
                    {
                        ZCV.m.squadData.SetPVPPosition(item.Key, ZCV.m.squadData.GetLastBattleSet(), item.Value.GetLeaderPosition());
                    }
                }
            }
        }
        
        // Only squad objects are destroyed; the hero object in selectedHero stays on the board.
        foreach (KeyValuePair<int, GameObject> item in selectedUnitList)
        {
            DestroyImmediate(item.Value);
        }

        selectedSquadList.Clear();
        selectedUnitList.Clear();
        removeReady = true;
    }
    #endregion
}
