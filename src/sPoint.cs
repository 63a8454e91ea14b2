/*
 * An integer x/y pair whose ToString prints it as "(x, y)", for example "(3, 4)".
 */
using UnityEngine;

public struct sPoint
{
    public int x;
    public int y;
    
	public sPoint(int newX, int newY) {
        x = newX;
        y = newY;
    }

    public override string ToString() {
        return "(" + x + ", " + y + ")";
    }
}
