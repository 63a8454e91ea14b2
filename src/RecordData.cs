/*
 * An empty data class that serves as RecordManager's MyDataController type argument.
 */
using SimpleJSON;

public class RecordData
{
    public RecordData()
    { }
}
