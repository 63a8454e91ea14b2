/*
 * Holds one script line: speaker, side flag, emotion (default MAX) and text.
 */
using UnityEngine;

public class ScriptInfo
{
    public bool isLeft;
    public string character = string.Empty;
    public eEMOTION emotion = eEMOTION.MAX;
    public string script = string.Empty;
}
