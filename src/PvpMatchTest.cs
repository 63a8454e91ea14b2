/*
 * On Start, writes the result flag, the point value and the lastResult enum name into the first
 * child UILabel. With the defaults, it shows "win, 500, " followed by that name.
 */
using UnityEngine;
using System.Text;

public class PvpMatchTest : MonoBehaviour {

    public ePVPRESULT lastResult;

    private UILabel lbl = null;

    public int pvpPoint = 500;
    public bool lasWin = true;
	void Start () {
        lbl = GetComponentInChildren<UILabel>();

        StringBuilder sb = new StringBuilder();
        sb.Length = 0;
        if (lasWin == true)
        {
            sb.Append("win, ");
        }
        else
        {
            sb.Append("lost, ");
        }

        sb.Append(pvpPoint);
        sb.Append(", ");
        sb.Append(lastResult);
        lbl.text = sb.ToString();
	}
}
