////////////////////////////////////////////////
/** \ingroup Data.Info
 *  \brief 게임 데이터 - 골드, 루비, 유저 정보, 진행도 등 */
////////////////////////////////////////////////
public class GameDataInfo {
	
	public int gold = 0;						//골드
	public int ruby = 0;						//루비
	public int run = 0;							//런
	public int valor = 0;						//전공	
	public int friendship = 0;					//우정

	public int commanderLevel = 0;				//지휘관 레벨
	public int commanderExp = 0;				//지휘관 경험치
	public int ap = 0;							//지휘력
	public int slot = 0;						//슬롯수

	public eWORLD world;						//현재 진행하고 있는 월드
	/// <summary>
	/// Three stage entries; Copy shares this array instead of copying its contents.
	/// </summary>
	public int[] stage = new int[3];
	
	public int[] towerStage = new int[3];
	public int[] towerStage_Best = new int[3];

    /// <summary>
    /// Six entries; like the other arrays, it is shared by Copy.
    /// </summary>
    public int[] highTier = new int[6];		//Max Unlock
	
	public int tutorialStatus = ZCV.MAIN_INDEX;
		
	public int premiumPackBuy = ZCV.MAIN_INDEX;
	public int gold_2x_Time = -1;	
	
	public int membership_30_time = -1;
	public int membership_30_check = -1;
		
	public int runTimeInfo = ZCV.MAIN_INDEX;
	public int marketScoreReward = ZCV.MAIN_INDEX;
	public int facebook_Like_Reward = ZCV.MAIN_INDEX;
	
	/// <summary>
	/// Copies every field from rh. The int arrays stage, towerStage, towerStage_Best and highTier
	/// are assigned by reference, so both objects then share them and a write through either one
	/// changes both; copy the elements instead if the two must stay independent.
	/// </summary>
	public void Copy(GameDataInfo rh) {
		gold = rh.gold;
		ruby = rh.ruby;
		run = rh.run;
		valor = rh.valor;
		friendship = rh.friendship;
		commanderLevel = rh.commanderLevel;
		commanderExp = rh.commanderExp;
		ap = rh.ap;
		slot = rh.slot;
		
		world = rh.world;
		stage = rh.stage;
		towerStage = rh.towerStage;
		towerStage_Best = rh.towerStage_Best;
		highTier = rh.highTier;
		
		tutorialStatus = rh.tutorialStatus;
		
		premiumPackBuy = rh.premiumPackBuy;
		gold_2x_Time = rh.gold_2x_Time;
		
		membership_30_time = rh.membership_30_time;
		membership_30_check = rh.membership_30_check;
		
		runTimeInfo = rh.runTimeInfo;
		marketScoreReward = rh.marketScoreReward;
		facebook_Like_Reward = rh.facebook_Like_Reward;
	}
}
