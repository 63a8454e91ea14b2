/// <summary>
/// Holds a user's identity, chosen hero and heart time, and writes the uid, username and heart time
/// to JSON for saving.
/// </summary>
public class UserInfo : ZDataBase
{
	public string uid;
	public string username;

	public eHEROPREFAB myHero;

	public System.DateTime heartTime;

	public string linked_uid;
	public string googlid;
	public bool isRequested;

	public UserInfo() : base()
	{
		uid = null;
		username = null;
		linked_uid = null;
		googlid = null;
	}

	public override SimpleJSON.JSONClass ToJson()
	{
		SimpleJSON.JSONClass data = base.ToJson();

		// uid and username get a key only when non-empty; this method writes none of linked_uid,
		// googlid, isRequested or myHero.
		if (!string.IsNullOrEmpty(uid))
		{
			data[StaticString.STR_USER_UID] = uid;
		}

		if (!string.IsNullOrEmpty(username))
		{
			data[StaticString.STR_USER_USERNAME] = username;
		}

		data[StaticString.STR_DATA_TIME] = ZUtil.GetTimeString(heartTime, false);
		
		return data;
	}

	/// <summary>
	/// Clears only the id strings, leaving heartTime, myHero and isRequested unchanged.
	/// </summary>
	public void Reset()
	{
		uid = null;
		username = null;

		linked_uid = null;
		googlid = null;
	}
}
