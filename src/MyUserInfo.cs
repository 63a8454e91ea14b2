/*
 * Keeps the player's username in one UserInfo and fills it from a JSON result stored under the
 * username pref key. Initialize clears isReady, makes a fresh UserInfo and sets the key before
 * calling the base class. OnGetValueComplete then either blanks the name or stores the raw string,
 * and marks the data ready.
 */
using UnityEngine;

public class MyUserInfo : MyDataController<UserInfo>
{
	UserInfo myInfo;

	public string pushID = null;

	public MyUserInfo() { }

	public UserInfo GetMyUserInfo()
	{
		return myInfo;
	}

	public string GetUsername()
	{
		return myInfo.username;
	}

	public void SetUsername(string newUsername)
	{
		myInfo.username = newUsername;
	}

	public bool IsValidUsername()
	{
		// The name fails when it is null, empty, or equal to the device's UDID.
		if( string.IsNullOrEmpty(myInfo.username) ||
			myInfo.username.CompareTo(myNetData.GetUDID()) == 0 )	// confirm no username
		{
			return false;
		}

		return true;
	}

	public override void Initialize (ZNetData newNetData)
    {
		isReady = false;

        myInfo = new UserInfo();
		strPrefKey = PrefString.USERNAME;

        base.Initialize(newNetData);
    }

	public override void OnGetValueComplete( SimpleJson.JsonObject result )
	{
		Debug.Log("OnGetValueComplete: " + strPrefKey + ": " + result);
        string strData = null;
        if (result.ContainsKey(strPrefKey))
        {
		    strData = ZUtil.TryGetString( strPrefKey, result, null );
        }

		// A missing key and an empty value both end in FirsttimeLoad.
		if( string.IsNullOrEmpty(strData) )
		{
			FirsttimeLoad();
		}
		else
		{
			Parse( strData );
		}

		isReady = true;
	}

	public override void FirsttimeLoad ()
    {
		myInfo.username = string.Empty;
    }

	protected override void Parse (string strData)
    {
		myInfo.username = strData;
    }

    public override string ToString()
    {
		return myInfo.username;
    }
}
