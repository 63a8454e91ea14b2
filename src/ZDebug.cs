/*
 * A debug-only assert helper. When the DEBUG symbol is undefined, calls to Assert are removed,
 * including the evaluation of their arguments.
 */
using System;
using System.Diagnostics;

public class ZDebug
{
    //------------------------------------------------------------//
    [Conditional("DEBUG")]
    static public void Assert(bool condition, string strMessage = null) {
        if(condition == false) {
            throw new Exception();
        }
    }
}
