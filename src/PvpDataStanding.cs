public partial class PvpData : ZDataBase
{
	public int rank;

	public int point;
	public int totalPoint;

	public bool lastWin;
	public ePVPRESULT lastResult;

	public int playCount;
	public bool isGotWeekReward;

	public System.DateTime nextRewardDate;

	/// <summary>
	/// Sets nextRewardDate to the Monday that starts the week of ZUtil.GetDefaultDate(), the same
	/// value Reset and Parse use when no date is known.
	/// </summary>
	public PvpData()
	{
		nextRewardDate = ZUtil.GetDefaultDate().StartOfWeek(System.DayOfWeek.Monday);
	}

	/// <summary>
	/// Fills every field from a JSON string through Parse, so nextRewardDate still gets the Monday
	/// fallback when the string has no date.
	/// </summary>
	public PvpData(string strData)
	{
		this.Parse(strData);
	}

	/// <summary>
	/// Counts only wins and losses, so it can differ from playCount, which is kept as a separate
	/// counter.
	/// </summary>
	public int GetTotalCount()
	{
		return win + lost;
	}

	/// <summary>
	/// Returns the standing to the same state as a freshly built instance, including grade, win and
	/// lost.
	/// </summary>
	public void Reset()
	{
		grade = 0;
		rank = 0;

		point = 0;
		totalPoint = 0;

		win = 0;
		lost = 0;

		lastWin = false;
		lastResult = ePVPRESULT.NONE;

		playCount = 0;
		isGotWeekReward = false;

		nextRewardDate = ZUtil.GetDefaultDate().StartOfWeek(System.DayOfWeek.Monday);
	}

	public override SimpleJSON.JSONClass ToJson()
	{
		SimpleJSON.JSONClass data = base.ToJson();

		data["grade"].AsInt = grade;
		data["rank"].AsInt = rank;

		data["point"].AsInt = point;
		data["totalPoint"].AsInt = totalPoint;

		data["win"].AsInt = win;
		data["lost"].AsInt = lost;

		data["lastWin"].AsBool = lastWin;
		data["lastResult"].AsInt = (int)lastResult;

		data["playCount"].AsInt = playCount;
		data["isGotWeekReward"].AsBool = isGotWeekReward;
		
		// The date is written with ZUtil.GetTimeString, and Parse reads it back with
		// StaticString.STR_DATE_FORMAT, so both must produce the same format or the value will not
		// parse.
		data["nextRewardDate"] = ZUtil.GetTimeString(nextRewardDate, false);

		return data;
	}

	public void Parse(string strData)
	{
		SimpleJSON.JSONNode data = SimpleJSON.JSON.Parse(strData);

		this.grade = data["grade"].AsInt;
		this.rank = data["rank"].AsInt;

		this.point = data["point"].AsInt;
		this.totalPoint = data["totalPoint"].AsInt;

		this.win = data["win"].AsInt;
		this.lost = data["lost"].AsInt;

		this.lastWin = data["lastWin"].AsBool;
		// The stored int is cast back to ePVPRESULT without a range check.
		this.lastResult = (ePVPRESULT)data["lastResult"].AsInt;

		this.playCount = data["playCount"].AsInt;
		this.isGotWeekReward = data["isGotWeekReward"].AsBool;

		// A missing or empty date gives the default Monday.
		if (string.IsNullOrEmpty(data["nextRewardDate"]))
		{
			nextRewardDate = ZUtil.GetDefaultDate().StartOfWeek(System.DayOfWeek.Monday);
		}
		else
		{
			nextRewardDate = System.DateTime.ParseExact(data["nextRewardDate"], StaticString.STR_DATE_FORMAT, null);
		}
	}
}
