using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class MaualParserTest : MonoBehaviour {

	/// <summary>
	/// One parser per squad type, indexed by the enum value, so the array length must track
	/// eSQUADTYPE.MAX.
	/// </summary>
	private ManualParser[]	manualParser = new ManualParser[(int)eSQUADTYPE.MAX];

	private bool printDone;

	// Use this for initialization
	void Start () {

		StringBuilder fileName = new StringBuilder();
		for ( int i = 0; i < (int)eSQUADTYPE.MAX; ++i )
		{
			// Clearing the length reuses the same builder, so each file name starts fresh.
			fileName.Length = 0;

			fileName.Append(ZCV.STR_BASE_LOCATION_DATA);
			fileName.Append("manual_");
			fileName.Append(((eSQUADTYPE)i));

			GameObject go = new GameObject(fileName.ToString());
			go.transform.parent = transform;

			manualParser[i] = go.AddComponent<ManualParser>();
			manualParser[i].Initialize(fileName.ToString());
		}
	}
	
	// Update is called once per frame
	void Update () {

		// The printDone flag makes the dump run once, on the first frame the warrior parser is
		// ready.
		if ( manualParser[(int)eSQUADTYPE.WARRIOR].IsReady() && !printDone)
		{
			string text = string.Empty;
			// Levels 1 to 19 are printed; each line starts over with its level number.
			for ( int i = 1; i < 20; ++i )
			{
				text = i + ": ";
				List<ReqItemInfo> reqInfo = manualParser[(int)eSQUADTYPE.WARRIOR].GetReqMaterial(i);
				for ( int j = 0; j < reqInfo.Count; ++j )
				{
					text += ((eMATERIAL)reqInfo[j].itemIndex).ToString();
					text += ": ";
					text += reqInfo[j].count;
					text += "\n";
				}
				Debug.Log(text);
			}
			printDone = true;
		}
	}
}
