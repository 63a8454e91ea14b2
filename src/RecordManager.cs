/*
 * Keeps three integer records indexed by eRECORD and saves them as a JSON array of strings. Parse
 * restores them by position, and any exception falls back to FirsttimeLoad.
 */
using UnityEngine;
using SimpleJSON;

public class RecordManager : MyDataController<RecordData>
{
    private RecordData myRecordData = new RecordData();
    /// <summary>
    /// Indexed by the integer value of eRECORD, so a value of 3 or more throws
    /// IndexOutOfRangeException.
    /// </summary>
    private int[] myRecord = new int[3];

    public int GetValue(eRECORD type)
    {
        return myRecord[(int)type];
    }

    public void SetValue(eRECORD type, int newValue)
    {
        myRecord[(int)type] = newValue;
    }

    public void AddValue(eRECORD type, int addValue)
    {
        SetValue(type, GetValue(type) + addValue);
    }

    public override void Initialize(ZNetData newNetData)
    {
        isReady = false;
        // Zeroes every record before calling base.Initialize.
        for (int i = 0; i < myRecord.Length; i++)
        {
            myRecord[i] = 0;
        }

        strPrefKey = PrefString.RECORD_DATA;
        base.Initialize(newNetData);
    }

    protected override void Parse(string strData)
    {
        try
        {
            JSONNode root = JSON.Parse(strData);
            JSONNode myData = root[StaticString.STR_DATA_ROOT];
            for (int i = 0; i < myData.Count; i++)
            {
                // Entries fill the array from index 0; an unparsable entry gives 0, and a fourth
                // entry throws, which the catch turns into FirsttimeLoad.
                int.TryParse((string)myData[i], out myRecord[i]);
            }
        }
        catch
        {
            FirsttimeLoad();
        }
    }

    /// <summary>
    /// Builds the same array that ToJson stores, without the base class's wrapper.
    /// </summary>
    public SimpleJSON.JSONNode ToJsonArray()
    {
        JSONArray arrayData = new JSONArray();
        for (int i = 0; i < myRecord.Length; i++)
        {
            arrayData.Add(myRecord[i].ToString());
        }
        return arrayData;
    }

    public override JSONClass ToJson()
    {
        JSONClass myData = base.ToJson();
        JSONArray arrayData = new JSONArray();
        for (int i = 0; i < myRecord.Length; i++)
        {
            arrayData.Add(myRecord[i].ToString());
        }
        myData[StaticString.STR_DATA_ROOT] = arrayData;
        return myData;
    }
}
