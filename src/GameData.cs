using UnityEngine;
using System.Text;

/// <summary>
/// Player save data: currencies, commander progress, world and stage unlocks, premium timers and
/// tutorial state, stored on the server as one positional JSON array.
/// </summary>
public class GameData : ZDataManagerBase
{
	//Actual save data.
	private GameDataInfo gameDataInfo;
	
	//The world that has been selected.
	//Used when starting battle.
	private eWORLD selectWorld;
	
	//The stage that has been selected.
	//Used when starting battle.
	private int selectStage;
	
	private bool is10x           = false;
	private bool isAutoActiveSkill = false;
	
	//Client time (Used for offline rewards)
	protected System.DateTime clientTime;
	
	//StringBuilder for Adbrix
	private StringBuilder strAdbrix = new StringBuilder();
	
	/// <summary>
	/// Gets the gold.
	/// </summary>
	/// <returns>The gold.</returns>
	public int GetGold() {
		return ZUtil.GetValue(gameDataInfo.gold);
	}
	
	/// <summary>
	/// Sets the gold to <paramref name="newValue"/>.
	/// </summary>
	/// <returns>The actual amount after <c>SetGold</c>.</returns>
	/// <param name="newValue">New value.</param>
	public int SetGold(int newValue) {
		//Protection.
		if(newValue < 0) {
			newValue = 0;
		}
		
		gameDataInfo.gold = ZUtil.SetValue(newValue);
		return gameDataInfo.gold;
	}
	
	/// <summary>
	/// Adds the gold.
	/// </summary>
	/// <returns>Total amount of gold.</returns>
	/// <param name="addValue">Value you want to add (or subtract).</param>
	public int AddGold(int addValue) {
		// Gains above 2000000 in one call are rejected and return 0 instead of the total; negative
		// values (spending) always pass.
		if(addValue > 2000000) {
			return 0;
		}
		// SetGold clamps at 0, so a subtraction larger than the balance yields 0 rather than a
		// negative total.
		int total = ZUtil.GetValue(SetGold(GetGold() + addValue));
		//Plays sound only when in menu scene
		if (Application.loadedLevelName.Contains("menu")) {
			UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.GOLD_COLLECT);
		}
		ZCV.m.logger.UseGold(addValue, total);
		return total;
	}
	
	/// <summary>
	/// Gets the ruby.
	/// </summary>
	/// <returns>The ruby.</returns>
	public int GetRuby() {
		return ZUtil.GetValue(gameDataInfo.ruby);
	}
	
	/// <summary>
	/// Sets the ruby to <paramref name="newValue"/>.
	/// </summary>
	/// <returns>The actual amount after <c>SetRuby</c>.</returns>
	/// <param name="newValue">New value.</param>
	public int SetRuby(int newValue) {
		//Protection.
		if(newValue < 0) {
			newValue = 0;
		}
		
		gameDataInfo.ruby = ZUtil.SetValue(newValue);
		
		// Adbrix
		ZAdbrix.Retention("Ruby", ZUtil.GetValue(gameDataInfo.ruby).ToString());
		
		return gameDataInfo.ruby;
	}
	
	/// <summary>
	/// Adds the ruby.
	/// </summary>
	/// <returns>Total amount of ruby.</returns>
	/// <param name="addValue">Value you want to add (or subtract).</param>
	public int AddRuby(int addValue) {
		// Gains above 3000 in one call are rejected and return 0; callers cannot tell this from an
		// empty balance.
		if(addValue > 3000) {
			return 0;
		}
		
		int total = ZUtil.GetValue(SetRuby(GetRuby() + addValue));
		//Plays sound only when in menu scene
		if (Application.loadedLevelName.Contains("menu")) {
			UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.GOLD_COLLECT);
		}
		ZCV.m.logger.UseRuby(addValue, total);
		return total;
	}
	
	/// <summary>
	/// Check if player has enough money for the item.
	/// </summary>
	/// <returns><c>true</c>, if player has enough money, <c>false</c> otherwise.</returns>
	/// <param name="priceInfo">Price info.</param>
	public bool HasMoneyFor(ref sPrice priceInfo) {
		bool isBuy = false;
		// The sign of the price is ignored, so a price of -50 and one of 50 both cost 50.
		int price = Mathf.Abs(priceInfo.price);
		
		if(priceInfo.isGold) {
			if(GetGold() >= price) {
				isBuy = true;
			}
		} else {
			if(GetRuby() >= price) {
				isBuy = true;
			}
		}
		
		return isBuy;
	}
	
	/// <summary>
	/// Buy items with price information.
	/// </summary>
	/// <returns><c>true</c>, if buy item was succeeded, <c>false</c> otherwise.</returns>
	/// <param name="priceInfo">Price info.</param>
	public bool BuyItem(ref sPrice priceInfo) {
		bool isBuy = false;
		
		// The balance is checked before deducting, so a purchase never takes the currency below
		// zero.
		if(HasMoneyFor(ref priceInfo)) {
			int price = Mathf.Abs(priceInfo.price);
			
			if(priceInfo.isGold) {
				AddGold(-price);
			} else {
				AddRuby(-price);
			}
			
			isBuy = true;
		}
		
		return isBuy;
	}
	
	/// <summary>
	/// Gets the run.
	/// </summary>
	/// <returns>The run.</returns>
	public int GetRun() {
		return ZUtil.GetValue(gameDataInfo.run);
	}
	
	/// <summary>
	/// Sets the run to <paramref name="newValue"/>.
	/// </summary>
	/// <returns>The actual amount after <c>SetRun</c>.</returns>
	/// <param name="newValue">New value.</param>
	public int SetRun(int newValue) {
		//Protection.
		if(newValue < 0) {
			newValue = 0;
		}
		
		gameDataInfo.run = ZUtil.SetValue(newValue);
		
		// Adbrix
		ZAdbrix.Retention("Banner", ZUtil.GetValue(gameDataInfo.run).ToString());
		
		return gameDataInfo.run;
	}
	
	/// <summary>
	/// Adds the run.
	/// </summary>
	/// <returns>Total amount of run.</returns>
	/// <param name="addValue">Value you want to add (or subtract).</param>
	public int AddRun(int addValue) {
		// Gains above 400 in one call are rejected and return 0.
		if(addValue > 400) {
			return 0;
		}
		int total = ZUtil.GetValue(SetRun(GetRun() + addValue));

		ZCV.m.logger.UseRuby(addValue, total);
		// The run timer starts only while run is below the cap and the change is below
		// ZCV.MAIN_INDEX; reaching the cap resets the timer.
		if(GetRun() < ZCV.m.xmlManager.GetPlayInfoParser().GetPlayerRunMax() && addValue < ZCV.MAIN_INDEX)
		{
			ZCV.m.shopItemManager.Set_Player_Run_Time();
		}
		else if(GetRun() >= ZCV.m.xmlManager.GetPlayInfoParser().GetPlayerRunMax())
		{
			ZCV.m.shopItemManager.Reset_Player_Run_Time();
		}
		return total;
	}
	
	#region Valor Friendship Commander
	/// <summary>
	/// Gets the valor
	/// </summary>
	public int GetValor() {
		return ZUtil.GetValue(gameDataInfo.valor);
	}
	
	/// <summary>
	/// Set Valor(Pvp Point)
	/// </summary>
	public int SetValor(int newValue) {
		//Protection.
		if(newValue < 0) {
			newValue = 0;
		}
		
		gameDataInfo.valor = ZUtil.SetValue(newValue);
		
		// Adbrix
		ZAdbrix.Retention("Valor", ZUtil.GetValue(gameDataInfo.valor).ToString());
		
		return gameDataInfo.valor;
	}
	
	/// <summary>
	/// Add Valor(Pvp Point)
	/// </summary>
	public int AddValor(int addValue) {
		if(addValue > 500) {
			return 0;
		}
		return ZUtil.GetValue(SetValor(GetValor() + addValue));
	}
	
	/// <summary>
	/// Gets the friends hip.
	/// </summary>
	public int GetFriendship() {
		return ZUtil.GetValue(gameDataInfo.friendship);
	}

	/// <summary>
	/// Sets the friend ship.
	/// </summary>
	public int SetFriendship(int newValue) {
		//Protection.
		if(newValue < 0) {
			newValue = 0;
		}
		
		gameDataInfo.friendship = ZUtil.SetValue(newValue);
		
		return gameDataInfo.friendship;
	}
	
	/// <summary>
	/// Adds the friend ship.
	/// </summary>
	public int AddFriendship(int addValue) {
		return ZUtil.GetValue(SetFriendship(GetFriendship() + addValue));
	}
	
	/// <summary>
	/// Gets the commander exp.
	/// </summary>
	public int GetCommanderExp() {
		return gameDataInfo.commanderExp;
	}
	
	/// <summary>
	/// Sets the commander exp.
	/// </summary>
	public int SetCommanderExp(int newValue) {
		gameDataInfo.commanderExp = newValue;
		
		// Adbrix
		ZAdbrix.Retention("Commander Exp", gameDataInfo.commanderExp.ToString());
		
		return gameDataInfo.commanderExp;
	}
	
	/// <summary>
	/// Adds the commander exp.
	/// </summary>
	public int AddCommanderExp(int addValue) {
		Debug.Log ("LEVELUP COMMANDER");
		
		// At most one level is gained per call; exp that covers several levels is applied over
		// later calls.
		int exp = SetCommanderExp(GetCommanderExp() + addValue);
			
		// Level Treat
		if(!ZCV.m.xmlManager.GetCommanderParser().IsMaxLevel(GetCommanderLevel())
			&& exp >= ZCV.m.xmlManager.GetCommanderParser().GetExp(GetCommanderLevel() + 1)) 
		{
			AddCommanderLevel(1);
			// AP and slot are raised only when the new level's AP exceeds the current AP, so they
			// never drop on level up.
			if(ZCV.m.xmlManager.GetCommanderParser().GetAP(GetCommanderLevel()) > GetAP()) {
				SetAP(ZCV.m.xmlManager.GetCommanderParser().GetAP(GetCommanderLevel()));
				SetSlot(ZCV.m.xmlManager.GetCommanderParser().GetSlot(GetCommanderLevel()));
				ZCV.m.questManager.SetAchieve(eQUEST.SLOT, GetSlot());
			}
			// Saved right away so a level up survives even if the caller never saves.
			SaveData();
		}
		
		return exp;
	}
	
	/// <summary>
	/// Gets the commander level.
	/// </summary>
	public int GetCommanderLevel() {
		return gameDataInfo.commanderLevel;
	}
	
	public bool isPVPAble()
	{
		return false;
	}
	
	private readonly int COMMANDER_PVP_ABLE_LEVEL = 7;
	
	/// <summary>
	/// Sets the commander level.
	/// </summary>
	private int SetCommanderLevel(int newValue) {
		gameDataInfo.commanderLevel = newValue;
		
		//Achievement.
		ZCV.m.questManager.SetAchieve(eQUEST.COMMANDER_LEVEL, gameDataInfo.commanderLevel);
		
		// Adbrix
		ZAdbrix.Retention("Commander Level", gameDataInfo.commanderLevel.ToString());
		
		return gameDataInfo.commanderLevel;
	}
	
	/// <summary>
	/// Adds the commander level.
	/// </summary>
	private int AddCommanderLevel(int addValue) {
		return SetCommanderLevel(GetCommanderLevel() + addValue);
	}
	
	#region AP Slot
	
	/// <summary>
	/// Gets the AP.
	/// </summary>
	/// <returns>The AP.</returns>
	public int GetAP() {
		return gameDataInfo.ap;
	}
	
	private int SetAP(int newValue) {
		gameDataInfo.ap = newValue;
		return gameDataInfo.ap;
	}
	
	/// <summary>
	/// Gets the slot.
	/// </summary>
	/// <returns>The slot.</returns>
	public int GetSlot() {
		return gameDataInfo.slot;
	}
	
	private int SetSlot(int newValue) {
		gameDataInfo.slot = newValue;
		
		// Adbrix
		ZAdbrix.Retention("Slot", gameDataInfo.slot.ToString());
		
		return gameDataInfo.slot;
	}
	#endregion
	
	#endregion
	
	#region World Stage Zone
	
	public bool IsFinishedAllStage() {
		// True only when the selected world reached stage 99 and is above the main world.
		if(GetStage(ZCV.m.gameData.GetSelectWorld()) >= 99
			&& ZCV.m.gameData.GetSelectWorld() > GetWorld()) {
			return true;
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// Gets the stage of the world.
	/// </summary>
	/// <returns>The stage.</returns>
	public int GetStage(eWORLD world) {
		return gameDataInfo.stage[(int)world];
	}
	
	/// <summary>
	/// Sets the stage of the world to <paramref name="newValue"/>.
	/// </summary>
	/// <returns>The actual amount in of the stage of the world.</returns>
	public int SetStage(eWORLD world, int newValue) {
		gameDataInfo.stage[(int)world] = newValue;
		
		// Adbrix
		strAdbrix.Length = 0;
		strAdbrix.Append(world.ToString())
				 .Append(":")
				 .Append(newValue + 1);
		ZAdbrix.Retention("Stage", strAdbrix.ToString());
		
		return gameDataInfo.stage[(int)world];
	}
	
	/// <summary>
	/// Go the next stage if cleared the stage or go the next world.
	/// </summary>
	/// <returns><c>true</c>, if user can go next stage <c>false</c> otherwise.</returns>
	/// <param name="stageIndex">Stage index.</param>
	public bool GoNextStage(int stageIndex) {
		bool isGoNext = false;
		
		eWORLD selectWorld = ZCV.m.gameData.GetSelectWorld();
		// Stage indices run 0..99; clearing stage 99 moves to the next world.
		int max = 99;
		int nextStage = stageIndex + 1;
		eWORLD nextWorld = NextWorld();
		
		if(nextStage <= max) {
			if(nextStage > GetStage(selectWorld)) {
				// Progress is compared against the selected world but written to the main world.
				SetStage(GetWorld(), nextStage);
				Debug.Log("GO NEXT STAGE");
				isGoNext = true;
			} else {
				Debug.Log("Already Clear Stage");
			}
		} else {
			if(selectWorld < GetWorld()) {
				Debug.Log("Already Clear World");
			} else if(GetWorld() == eWORLD.HELLKEEPER) {
				Debug.Log("ALL WORLD CLEAR");
			} else {
				// The finished world is pinned at the max stage before the main world advances.
				SetStage(GetWorld(), max);
				SetWorld(nextWorld);
				ZCV.m.newWorld = nextWorld;
				Debug.Log("GO NEXT WORLD");
				isGoNext = true;
			}
		}
		return isGoNext;
	}
	
	/// <summary>
	/// Gets the main world of the user.
	/// </summary>
	/// <returns>The world.</returns>
	public eWORLD GetWorld() {
		return gameDataInfo.world;
	}
	
	/// <summary>
	/// Sets the world of the user to <paramref name="newValue"/>.
	/// </summary>
	/// <returns>The actual world in after SetWorld.</returns>
	/// <param name="newValue">New value.</param>
	public eWORLD SetWorld(eWORLD newValue) {
		// The world only ever moves forward; a lower value leaves it unchanged.
		if(gameDataInfo.world < newValue) {
			gameDataInfo.world = newValue;
		}
		return gameDataInfo.world;
	}
	
	public eWORLD NextWorld() {
		eWORLD nextWorld = GetWorld();
		// No upper bound here; on the last world this returns a value past the last world.
		nextWorld++;
		
		return nextWorld;
	}
	
	/// <summary>
	/// Sets the world of the user to next world.
	/// </summary>
	/// <returns>The actual world in after Set next</returns>
	public eWORLD GoNextWorld() {
		// Stops at HELLKEEPER so the world never runs past the last entry.
		if(gameDataInfo.world < eWORLD.HELLKEEPER) {
			gameDataInfo.world++;
		}
		return GetWorld();
	}
	
	/// <summary>
	/// Gets the select world of the user.
	/// </summary>
	/// <returns>The select world.</returns>
	public eWORLD GetSelectWorld() {
		return selectWorld;
	}
	
	/// <summary>
	/// Sets the select world of the user to <paramref name="newValue"/>.
	/// </summary>
	/// <param name="newValue">New value.</param>
	public void SetSelectWorld(eWORLD newValue) {
		if(selectWorld != newValue) {
			selectWorld = newValue;
		}
	}
	
	/// <summary>
	/// Gets the select stage.
	/// </summary>
	/// <returns>The select stage.</returns>
	public int GetSelectStage() {
		return selectStage;
	}
	
	/// <summary>
	/// Sets the select stage to <paramref name="newValue"/>.
	/// </summary>
	/// <param name="newValue">New value.</param>
	public void SetSelectStage(int newValue) {
		selectStage = newValue;
	}
	
	public int GetTowerStage(eWORLD world, bool isBest = false)
	{
		int towerStage = 0;
		
		if ((int)world < gameDataInfo.towerStage.Length)
		{
			towerStage = gameDataInfo.towerStage[(int)world];
			
			if (isBest)
			{
				if ((int)world < gameDataInfo.towerStage.Length)
				{
					towerStage = gameDataInfo.towerStage_Best[(int)world];
				}
				else
				{
					Debug.LogWarning("Tower Stage Array Error");
				}
			}
		}
		else
		{
			Debug.LogWarning("Tower Stage Array Error");
		}
		
		return towerStage;
	}
	
	public void SetTowerStage(eWORLD world, int stageIndex)
	{
		// The best tower stage only grows, while the current tower stage is always overwritten.
		if (gameDataInfo.towerStage_Best[(int)world] < stageIndex)
		{
			gameDataInfo.towerStage_Best[(int)world] = stageIndex;
		}
		
		// Adbrix
		strAdbrix.Length = 0;
		strAdbrix.Append(world.ToString())
				 .Append(":")
				 .Append(stageIndex + 1);
		ZAdbrix.Retention("Tower", strAdbrix.ToString());
		
		gameDataInfo.towerStage[(int)world] = stageIndex;
	}
	
	#endregion

	public bool GetAutoSkill() {
		return isAutoActiveSkill;
	}
	
	public void SetAutoSkill(bool enable) {
		isAutoActiveSkill = enable;
	}
	
	public bool Get10x() {
		return is10x;
	}
	
	public void Set10x(bool enable) {
		is10x = enable;
	}
	
	#region Tutorial Physical
	
	/// <summary>
	/// Gets the state of the tutorial.
	/// </summary>
	/// <returns>The tutorial state.</returns>
	public int GetTutorialState() {
		return gameDataInfo.tutorialStatus;
	}
	
	/// <summary>
	/// Sets the state of the tutorial.
	/// </summary>
	/// <param name="state">State.</param>
	public void SetTutorialState(int state) {
		// Adbrix
		ZAdbrix.Retention("Tutorial", state.ToString());
		
		gameDataInfo.tutorialStatus = state;
	}

	#endregion
	
	#region ZNetDataElement
	
	public override void Initialize(ZNetData newNetData) {
		isReady = false;
		// A fresh GameDataInfo is made before loading so no state from an earlier session remains.
		gameDataInfo = new GameDataInfo();
		//Set PlayerPerfs Key
		strPrefKey = PrefString.GAME_DATA;
		
		// The pref key must be set before base initialization, which may use it.
		base.Initialize(newNetData);
		
		LoadData();
	}
	
	#endregion
	
	#region Hightier save

	public eSQUAD GetHighTier(eSQUADTYPE squadType)
	{
		eSQUAD baseStage = eSQUAD.W1_PAWN;
		
		int stage = gameDataInfo.highTier[(int)squadType];
		baseStage = (eSQUAD)stage;
		
		return baseStage;
	}
	
	public bool SetHighTier(eSQUADTYPE squadType, eSQUAD squad)
	{
		bool isExcute = false;
		
		eSQUAD team = GetHighTier(squadType);
		
		// Equal tiers also save, so repeating the same tier still triggers a save.
		if (squad >= team)
		{
			gameDataInfo.highTier[(int)squadType] = (int)squad;
			SaveData();
			isExcute = true;
		}
		
		return isExcute;
	}
	#endregion
	
	#region Premium Item(IAP Item)
	public void SetPremiumItem(bool isPurchase) 
	{
		if (isPurchase) 
		{
			// Any value below ZCV.MAIN_INDEX counts as active in GetPremiumItem, so -1 marks a
			// purchase.
			gameDataInfo.premiumPackBuy = -1; 	//Reset For Firsttime Players
		} 
		else 
		{
			gameDataInfo.premiumPackBuy = ZCV.MAIN_INDEX;
		}
	}
	
	public bool GetPremiumItem() 
	{
		bool isActive = false;
		
		if (gameDataInfo.premiumPackBuy < ZCV.MAIN_INDEX) 
		{
			isActive = true;
		} 
		
		return isActive;
	}
	
	public void SetGold2xTime(int second) 
	{
		gameDataInfo.gold_2x_Time = second;
	}
	
	public int GetGold2xTime() 
	{
		return gameDataInfo.gold_2x_Time;
	}
	
	public int GetRunTime()
	{
		return gameDataInfo.runTimeInfo;
	}
	
	public void SetRunTime(int second)
	{
		gameDataInfo.runTimeInfo = second;
	}
	
	public void SetMembershipTime(int second) 
	{
		gameDataInfo.membership_30_time = second;
	}
	
	public int GetMembershipTime() 
	{
		return gameDataInfo.membership_30_time;
	}
	
	public void SetMembershipCheckDay(int day) 
	{
		gameDataInfo.membership_30_check = day;
	}
	
	public int GetMembershipCheckDay() 
	{
		return gameDataInfo.membership_30_check;
	}
	

	public int GetMarketReward() 
	{
		return gameDataInfo.marketScoreReward;
	}
	
	public void SetMarketReward(int setReward) 
	{
		gameDataInfo.marketScoreReward = setReward;
	}
	
	public int GetLikeReward() 
	{
		return gameDataInfo.facebook_Like_Reward;
	}
	
	public void SetLikeReward(int setReward) 
	{
		gameDataInfo.facebook_Like_Reward = setReward;
	}
	#endregion
	
	#region Firsttime, Save, Load
	public override void FirsttimeLoad() {
		ZDebug.Assert(ZCV.m.firsttimeParser != null && ZCV.m.firsttimeParser.IsReady());
		
		//Set firsttime parser information.
		gameDataInfo.Copy(ZCV.m.firsttimeParser.gameDataInfo);
		
		//Copy from Parser
		gameDataInfo.ap = ZCV.m.xmlManager.GetCommanderParser().GetAP(0);
		gameDataInfo.slot = ZCV.m.xmlManager.GetCommanderParser().GetSlot(0);
		gameDataInfo.world = eWORLD.NORMAL;
		
		//Set stage.
		gameDataInfo.stage[(int)eWORLD.NORMAL] = 0;
		gameDataInfo.stage[(int)eWORLD.MASTER] = 0;
		gameDataInfo.stage[(int)eWORLD.HELLKEEPER] = 0;
		
		//Set tower stage.
		gameDataInfo.towerStage[(int)eWORLD.NORMAL] = 0;
		gameDataInfo.towerStage[(int)eWORLD.MASTER] = 0;
		gameDataInfo.towerStage[(int)eWORLD.HELLKEEPER] = 0;
		
		//Set best tower stage.
		gameDataInfo.towerStage_Best[(int)eWORLD.NORMAL] = gameDataInfo.towerStage[(int)eWORLD.NORMAL];
		gameDataInfo.towerStage_Best[(int)eWORLD.MASTER] = gameDataInfo.towerStage[(int)eWORLD.MASTER];
		gameDataInfo.towerStage_Best[(int)eWORLD.HELLKEEPER] = gameDataInfo.towerStage[(int)eWORLD.HELLKEEPER];
		
		SaveData();
		
		//Only for a while..
		if(PlayerPrefs.HasKey("TUTORIAL_STATE")) {
			PlayerPrefs.DeleteKey("TUTORIAL_STATE");
		}
	}

	public override void LoadData(OnNetCompleteDelegate onComplete = null) {
		    // Local speed and auto-skill flags load synchronously; the server data arrives later
		    // in OnGetValueComplete.
		    LoadLocalData();
		
		GetNetworkData(strPrefKey);
	}
	
	public override void SaveData(OnNetCompleteDelegate onComplete = null) {
		SetNetworkData(strPrefKey, ToString());
	}
	
	public void LoadLocalData() 
	{
		// A missing or unparsable pref leaves the flag false, since TryParse writes false on
		// failure.
		bool.TryParse(PlayerPrefs.GetString(PrefString.SPEED_10X), out is10x);
		bool.TryParse(PlayerPrefs.GetString(PrefString.AUTO_SKILL), out isAutoActiveSkill);
	}
	
	public void SaveLocalData() {
		PlayerPrefs.SetString(PrefString.SPEED_10X, is10x.ToString());
		PlayerPrefs.SetString(PrefString.AUTO_SKILL, isAutoActiveSkill.ToString());
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Gets the client time for offline reward.
	/// </summary>
	/// <returns>The cli time.</returns>
	public System.DateTime GetCliTime() {
		return clientTime;
	}
	
	public override void OnGetValueComplete(SimpleJson.JsonObject result) 
	{
		Debug.Log("OnGetValueComplete: " + strPrefKey + ": " + result);
		string strData = null;
		if(result.ContainsKey(strPrefKey)) 
		{
			strData = ZUtil.TryGetString(strPrefKey, result);
		}
		
		if(result.ContainsKey(StaticString.STR_DATA_TIME)) 
		{
			// clientTime is taken when the server time arrives, pairing the two for offline reward
			// math.
			dataTime = System.DateTime.ParseExact(ZUtil.TryGetString(StaticString.STR_DATA_TIME, result), StaticString.STR_DATE_FORMAT, null);
			clientTime = System.DateTime.UtcNow;
		}
		
		//If there's no data
		if(string.IsNullOrEmpty(strData)) 
		{
			FirsttimeLoad();
		} 
		else 
		{
			Parse(strData);
		}
		
		// Set after either path so readers wait until data is filled.
		isReady = true;
	}
	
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
	
	protected override void Parse(string strData) 
	{
		try 
		{
			// Fields are read by position; the order must match ToJson exactly, or values land in
			// the wrong field.
			SimpleJSON.JSONNode jObj = SimpleJSON.JSON.Parse(strData);
			SimpleJSON.JSONNode jItem = jObj[StaticString.STR_DATA_ROOT];
			int item = 0;
			
			item = jItem[0].AsInt;
			gameDataInfo.gold = ZUtil.SetValue(item);
			item = jItem[1].AsInt;
			gameDataInfo.ruby = ZUtil.SetValue(item);
			item = jItem[2].AsInt;
			gameDataInfo.run = ZUtil.SetValue(item);
			item = jItem[3].AsInt;
			gameDataInfo.valor = ZUtil.SetValue(item);
			item = jItem[4].AsInt;
			gameDataInfo.friendship = ZUtil.SetValue(item);
			
			gameDataInfo.commanderLevel = jItem[5].AsInt;
			gameDataInfo.commanderExp = jItem[6].AsInt;
			
			gameDataInfo.ap = jItem[7].AsInt;
			gameDataInfo.slot = jItem[8].AsInt;
			
			gameDataInfo.world = ZUtil.ParseEnum<eWORLD>(jItem[9]);
			
			gameDataInfo.stage[(int)eWORLD.NORMAL] = jItem[10].AsInt;
			gameDataInfo.stage[(int)eWORLD.MASTER] = jItem[11].AsInt;
			gameDataInfo.stage[(int)eWORLD.HELLKEEPER] = jItem[12].AsInt;
			
			gameDataInfo.towerStage[(int)eWORLD.NORMAL] = jItem[13].AsInt;
			gameDataInfo.towerStage[(int)eWORLD.MASTER] = jItem[14].AsInt;
			gameDataInfo.towerStage[(int)eWORLD.HELLKEEPER] = jItem[15].AsInt;
			
			gameDataInfo.towerStage_Best[(int)eWORLD.NORMAL] = jItem[16].AsInt;
			gameDataInfo.towerStage_Best[(int)eWORLD.MASTER] = jItem[17].AsInt;
			gameDataInfo.towerStage_Best[(int)eWORLD.HELLKEEPER] = jItem[18].AsInt;
			
			gameDataInfo.highTier[(int)eSQUADTYPE.WARRIOR] = jItem[19].AsInt;
			gameDataInfo.highTier[(int)eSQUADTYPE.GUARD] = jItem[20].AsInt;
			gameDataInfo.highTier[(int)eSQUADTYPE.ROGUE] = jItem[21].AsInt;
			gameDataInfo.highTier[(int)eSQUADTYPE.HUNTER] = jItem[22].AsInt;
			gameDataInfo.highTier[(int)eSQUADTYPE.MAGE] = jItem[23].AsInt;
			gameDataInfo.highTier[(int)eSQUADTYPE.CLERIC] = jItem[24].AsInt;
			
			gameDataInfo.tutorialStatus = jItem[25].AsInt;
			gameDataInfo.premiumPackBuy = jItem[26].AsInt;
			gameDataInfo.gold_2x_Time = jItem[27].AsInt;
			gameDataInfo.membership_30_time = jItem[28].AsInt;
			gameDataInfo.membership_30_check = jItem[29].AsInt;
			gameDataInfo.runTimeInfo = jItem[30].AsInt;
			gameDataInfo.marketScoreReward = jItem[31].AsInt;
			gameDataInfo.facebook_Like_Reward = jItem[32].AsInt;
		} 
		catch 
		{
			//Make sure the data is right.
			FirsttimeLoad();
		}
	}
	
	public override SimpleJSON.JSONClass ToJson() 
	{
		SimpleJSON.JSONClass jClass = base.ToJson();
		SimpleJSON.JSONArray jArray = new SimpleJSON.JSONArray();
		
		jArray.Add(ZUtil.GetValue(gameDataInfo.gold).ToString());
		jArray.Add(ZUtil.GetValue(gameDataInfo.ruby).ToString());
		jArray.Add(ZUtil.GetValue(gameDataInfo.run).ToString());
		jArray.Add(ZUtil.GetValue(gameDataInfo.valor).ToString());
		jArray.Add(ZUtil.GetValue(gameDataInfo.friendship).ToString());
		
		jArray.Add(gameDataInfo.commanderLevel.ToString());
		jArray.Add(gameDataInfo.commanderExp.ToString());
		
		jArray.Add(gameDataInfo.ap.ToString());
		jArray.Add(gameDataInfo.slot.ToString());
		
		// The world is stored by name and parsed back with ParseEnum on load.
		jArray.Add(gameDataInfo.world.ToString());
		
		// Loop counts of 3 and 6 must match the fixed indices that Parse reads.
		for(int i = 0; i < 3; ++i) {
			jArray.Add(gameDataInfo.stage[i].ToString());
		}
		
		for(int i = 0; i < 3; ++i) {
			jArray.Add(gameDataInfo.towerStage[i].ToString());
		}
		
		for(int i = 0; i < 3; ++i) {
			jArray.Add(gameDataInfo.towerStage_Best[i].ToString());
		}
		
		for(int i = 0; i < 6; ++i) {
			jArray.Add(gameDataInfo.highTier[i].ToString());
		}
		
		jArray.Add(gameDataInfo.tutorialStatus.ToString());
		jArray.Add(gameDataInfo.premiumPackBuy.ToString());
		jArray.Add(gameDataInfo.gold_2x_Time.ToString());
		jArray.Add(gameDataInfo.membership_30_time.ToString());
		jArray.Add(gameDataInfo.membership_30_check.ToString());
		jArray.Add(gameDataInfo.runTimeInfo.ToString());
		jArray.Add(gameDataInfo.marketScoreReward.ToString());
		jArray.Add(gameDataInfo.facebook_Like_Reward.ToString());
		
		jClass[StaticString.STR_DATA_ROOT] = jArray;
		
		return jClass;
	}
	
	
	#endregion
}
