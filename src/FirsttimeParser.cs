/*
 * Reads the first-time player data file and sorts each row into starting currencies, squad and
 * hero lists, tutorial squad and hero lists, and inventory items. Initialize hooks OnParseDone as
 * the parse callback, and OnParseDone walks every parsed row once, testing each column key in
 * turn. The checks are independent, so one row can feed several lists, and a row with none of the
 * keys adds nothing. Level, selection and count come from shared columns, so every entry built
 * from one row gets the same values for them.
 */
using System.Collections.Generic;

////////////////////////////////////////////////
/** \ingroup Data.Parser
 *  \brief 초기 데이터 읽기 */
////////////////////////////////////////////////
public class FirsttimeParser : XmlParser {
	
	public GameDataInfo			gameDataInfo	= new GameDataInfo();	//게임 데이터
	
	public List<SpawnSquadData>	squadList		= new List<SpawnSquadData>();		//유닛 리스트
	public List<SpawnSquadData>	heroList		= new List<SpawnSquadData>();		//영웅 리스트
	
	public List<SpawnSquadData>	tutorial_squadList	= new List<SpawnSquadData>();		//유닛 리스트
	public List<SpawnSquadData>	tutorial_heroList	= new List<SpawnSquadData>();		//영웅 리스트
	
	public List<InventoryData>	inventoryDataList	= new List<InventoryData>();		//보유 아이템 리스트
	
	public override void Initialize(string newFileName) {
		base.Initialize(newFileName);

		// The public lists stay empty until this callback has run.
		onParseDone = OnParseDone;	//파싱 이후 실행
	}
	
	////////////////////////////////////////////////
	/* \brief 파싱 이후
	 * \param parser 호출된 XmlParser */
	////////////////////////////////////////////////
	public void OnParseDone(XmlParser parser) {
		// The lists are only appended to here, never cleared.
		for(int i=0; i<GetCount(); ++i) {
			// A non-empty gold column marks a currency row; the other four currencies read 0 when
			// their columns are missing from that row, and each later currency row overwrites all
			// five.
			if(string.IsNullOrEmpty(GetValueAt(i, StaticString.STR_KEY_GOLD, string.Empty)) == false) {
				gameDataInfo.gold		= ZUtil.SetValue(GetIntValueAt(i, StaticString.STR_KEY_GOLD, 0));
				gameDataInfo.ruby		= ZUtil.SetValue(GetIntValueAt(i, StaticString.STR_KEY_RUBY, 0));
				gameDataInfo.run		= ZUtil.SetValue(GetIntValueAt(i, StaticString.STR_KEY_RUN, 0));
				gameDataInfo.valor		= ZUtil.SetValue(GetIntValueAt(i, StaticString.STR_KEY_VALOR, 0));
				gameDataInfo.friendship	= ZUtil.SetValue(GetIntValueAt(i, StaticString.STR_KEY_FRIENDSHIP, 0));
			}
			if(string.IsNullOrEmpty(GetValueAt(i, StaticString.STR_KEY_SQUAD, string.Empty)) == false) {
				// The squad kind is parsed from the column text as an eSQUAD name, and the level
				// defaults to 0.
				eSQUAD eKind = ZUtil.ParseEnum<eSQUAD>(GetValueAt(i, StaticString.STR_KEY_SQUAD, string.Empty));
				int lvl = GetIntValueAt(i, StaticString.STR_KEY_LEVEL, 0);
				
				SpawnSquadData spawnSquadData = new SpawnSquadData(lvl, eKind, string.Empty);
				spawnSquadData.isSelect = GetBoolValueAt(i, StaticString.STR_KEY_SELECT, false);
				squadList.Add(spawnSquadData);
			}
			if(string.IsNullOrEmpty(GetValueAt(i, StaticString.STR_KEY_HERO, string.Empty)) == false) {
				// Hero rows name a prefab; squad type and star are taken from the prefab, and the
				// squad kind is tier 0 of that type.
				eHEROPREFAB eHero = ZUtil.ParseEnum<eHEROPREFAB>(GetValueAt(i, StaticString.STR_KEY_HERO, string.Empty));
				
				eSQUADTYPE eType = PrefabInfo.GetSquadType(eHero);
				eSQUAD eKind = DataInfo.GetSquadTier(eType, 0);
				eHEROSTAR eStar = PrefabInfo.GetStar(eHero);
				// The star must fall in 0 to 4.
				ZDebug.Assert((int)eStar >= 0 && (int)eStar < 5);
				int lvl = GetIntValueAt(i, StaticString.STR_KEY_LEVEL, 0);
				
				SpawnSquadData spawnSquadData = new SpawnSquadData(lvl, eKind, string.Empty, eStar);
				spawnSquadData.isSelect = GetBoolValueAt(i, StaticString.STR_KEY_SELECT, false);
				// The prefab's enum value is stored as prefabIndex alongside the derived kind and
				// star.
				spawnSquadData.prefabIndex = (int)eHero;
				heroList.Add(spawnSquadData);
			}
			
			// Tutorial rows follow the same rules as the normal squad and hero rows but fill
			// separate lists.
			if(string.IsNullOrEmpty(GetValueAt(i, StaticString.STR_KEY_SQUAD_TUTORIAL, string.Empty)) == false) {
				eSQUAD eKind = ZUtil.ParseEnum<eSQUAD>(GetValueAt(i, StaticString.STR_KEY_SQUAD_TUTORIAL, string.Empty));
				int lvl = GetIntValueAt(i, StaticString.STR_KEY_LEVEL, 0);
				
				SpawnSquadData spawnSquadData = new SpawnSquadData(lvl, eKind, string.Empty);
				spawnSquadData.isSelect = GetBoolValueAt(i, StaticString.STR_KEY_SELECT, false);
				tutorial_squadList.Add(spawnSquadData);
			}
			if(string.IsNullOrEmpty(GetValueAt(i, StaticString.STR_KEY_HERO_TUTORIAL, string.Empty)) == false) {
				eHEROPREFAB eHero = ZUtil.ParseEnum<eHEROPREFAB>(GetValueAt(i, StaticString.STR_KEY_HERO_TUTORIAL, string.Empty));
				
				eSQUADTYPE eType = PrefabInfo.GetSquadType(eHero);
				eSQUAD eKind = DataInfo.GetSquadTier(eType, 0);
				eHEROSTAR eStar = PrefabInfo.GetStar(eHero);
				ZDebug.Assert((int)eStar >= 0 && (int)eStar < 5);
				int lvl = GetIntValueAt(i, StaticString.STR_KEY_LEVEL, 0);
				
				SpawnSquadData spawnSquadData = new SpawnSquadData(lvl, eKind, string.Empty, eStar);
				spawnSquadData.isSelect = GetBoolValueAt(i, StaticString.STR_KEY_SELECT, false);
				spawnSquadData.prefabIndex = (int)eHero;
				tutorial_heroList.Add(spawnSquadData);
			}
			
			// Each item row stores its category, the parsed subtype as an int, and a count from
			// the shared count column that must be above 0.
			if(string.IsNullOrEmpty(GetValueAt(i, StaticString.STR_KEY_LICENSE, string.Empty)) == false) {
				InventoryData inventoryData = new InventoryData();
				inventoryData.itemType = eITEM.LICENSE;
				inventoryData.subType = (int)ZUtil.ParseEnum<eLICENSE>(GetValueAt(i, StaticString.STR_KEY_LICENSE, string.Empty));
				// License subtypes must fall in 0 to 8.
				ZDebug.Assert(inventoryData.subType >= 0 && inventoryData.subType < 9);
				inventoryData.count = GetIntValueAt(i, StaticString.STR_KEY_COUNT, 0);
				ZDebug.Assert(inventoryData.count > 0);
				inventoryDataList.Add(inventoryData);
			}
			if(string.IsNullOrEmpty(GetValueAt(i, StaticString.STR_KEY_MATERIAL, string.Empty)) == false) {
				InventoryData inventoryData = new InventoryData();
				inventoryData.itemType = eITEM.MATERIAL;
				inventoryData.subType = (int)ZUtil.ParseEnum<eMATERIAL>(GetValueAt(i, StaticString.STR_KEY_MATERIAL, string.Empty));
				// Material subtypes must fall in 0 to 9.
				ZDebug.Assert(inventoryData.subType >= 0 && inventoryData.subType < 10);
				inventoryData.count = GetIntValueAt(i, StaticString.STR_KEY_COUNT, 0);
				ZDebug.Assert(inventoryData.count > 0);
				inventoryDataList.Add(inventoryData);
			}
			if(string.IsNullOrEmpty(GetValueAt(i, StaticString.STR_KEY_MANUAL, string.Empty)) == false) {
				InventoryData inventoryData = new InventoryData();
				inventoryData.itemType = eITEM.MANUAL;
				inventoryData.subType = (int)ZUtil.ParseEnum<eMANUAL>(GetValueAt(i, StaticString.STR_KEY_MANUAL, string.Empty));
				// Only subtype 0 passes for manuals.
				ZDebug.Assert(inventoryData.subType >= 0 && inventoryData.subType < 1);
				inventoryData.count = GetIntValueAt(i, StaticString.STR_KEY_COUNT, 0);
				ZDebug.Assert(inventoryData.count > 0);
				inventoryDataList.Add(inventoryData);
			}
			if(string.IsNullOrEmpty(GetValueAt(i, StaticString.STR_KEY_ADDON, string.Empty)) == false) {
				InventoryData inventoryData = new InventoryData();
				inventoryData.itemType = eITEM.ADDON;
				inventoryData.subType = (int)ZUtil.ParseEnum<eADDON>(GetValueAt(i, StaticString.STR_KEY_ADDON, string.Empty));
				// Addon subtypes must fall in 0 to 85.
				ZDebug.Assert(inventoryData.subType >= 0 && inventoryData.subType < 86);
				inventoryData.count = GetIntValueAt(i, StaticString.STR_KEY_COUNT, 0);
				ZDebug.Assert(inventoryData.count > 0);
				inventoryDataList.Add(inventoryData);
			}
		}
	}
}
