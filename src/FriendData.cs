using System.Collections.Generic;

/// <summary>
/// Another player as a PvP opponent or a visit sees it: user, PvP record, attack history, the
/// defence set index and the squads and heroes parsed from their saved data.
/// </summary>
public class FriendData
{
	public UserInfo userInfo = new UserInfo();
	public PvpData pvpData = new PvpData();
	public List<FightRecord> attackRecord = new List<FightRecord>();
	public int defenseSet;

	public List<MySquadInfo> squadList = new List<MySquadInfo>();
	public List<MySquadInfo> heroList = new List<MySquadInfo>();

	/// <summary>
	/// userInfo is replaced, not cleared, because GetMyMatchData hands this object the player's own
	/// UserInfo. An empty uid is what HasMatchData and HasVisitData test.
	/// </summary>
	public void Reset()
	{
		userInfo = new UserInfo();
		pvpData.Reset();
		attackRecord.Clear();
		defenseSet = 0;

		squadList.Clear();
		heroList.Clear();
	}
}
