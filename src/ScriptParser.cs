/*
 * Loads stage dialogue from a parsed table and serves it by world or stage type, by stage and by
 * layer. Initialize registers OnParseDone, which walks the rows in order. A row whose script
 * column is empty is a header: it sets the world, layer, stage type and stage index, and the
 * dialogue rows after it are gathered into one list. AddDict files each finished list into one of
 * fifteen dictionaries, and GetStageScript reads from the same set, so both must pick a dictionary
 * by the same rules. The language chosen through SetLanguage decides which text column each line
 * copies at parse time.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Text;


public class ScriptParser : XmlParser
{

#region DEFINES
  //SCHEMA

  private const string STR_SCRIPT_WORLD = "world";
  /// <summary>
  /// World, stagetype, layer and stageindex are read only on header rows; character, position and
  /// emotion are read only on dialogue rows.
  /// </summary>
  private const string STR_SCRIPT_STAGETYPE = "stagetype";
  private const string STR_SCRIPT_LAYER = "layer";
  private const string STR_SCRIPT_STAGEINDEX = "stageindex";
  private const string STR_SCRIPT_CHARACTER = "character";
  private const string STR_SCRIPT_POSITION = "position";
  private const string STR_SCRIPT_EMOTION = "emotion";
#endregion


  /// <summary>
  /// MAX marks that no header has been read yet. Any value other than WORLDMAP or START, MAX
  /// included, is filed and looked up as END.
  /// </summary>
  public enum eSCRIPTLAYER
  {
    WORLDMAP = 0,
    START,
    END,
    MAX
  };

  SystemLanguage myLanguage = SystemLanguage.English;

  /// <summary>
  /// Index 0 is the default text column, which is also the header test and the fallback text. Index
  /// 1 is the Korean text column.
  /// </summary>
  static string[] STR_SCRIPT_LANGUAGE_KEY = new string[] { "script", "Korean" };
  /// <summary>
  /// This is static, so the column picked by SetLanguage on any instance is the one every instance
  /// reads during its parse.
  /// </summary>
  static string strLanguageScriptKey = STR_SCRIPT_LANGUAGE_KEY[0];
  /// <summary>
  /// Only Korean switches to the second column; every other language, English included, reads the
  /// default column. Text is copied when OnParseDone runs, so a later call does not change lists
  /// that are already stored.
  /// </summary>
  public void SetLanguage(SystemLanguage language)
  {
    myLanguage = language;
    switch (myLanguage)
    {
      case SystemLanguage.Korean:
        {
          strLanguageScriptKey = STR_SCRIPT_LANGUAGE_KEY[1];
        }
        break;

      default:
        {
          strLanguageScriptKey = STR_SCRIPT_LANGUAGE_KEY[0];
        }
        break;

    }
  }

  //! temporry script string, not for runtime GC alloc.
  StringBuilder strScriptTemp = new StringBuilder();
  public override void Initialize(string newFileName)
  {
    base.Initialize(newFileName);
    // Each parse that completes rebuilds every dictionary from the new rows.
    onParseDone = OnParseDone;
  }

  #region Script DATA Dictionary (Text로 파싱하는 Script...)
  /// <summary>
  /// There are fifteen dialogue tables keyed by the header's stage index, which is asserted to be
  /// non-zero. Normal, master and hellkeeper are chosen by world, and pirate and trans by stage
  /// type, each with worldmap, start and end layers.
  /// </summary>
  Dictionary<int, List<ScriptInfo>> normal_worldmap_scriptDict = new Dictionary<int, List<ScriptInfo>>();
  Dictionary<int, List<ScriptInfo>> normal_start_scriptDict = new Dictionary<int, List<ScriptInfo>>();
  Dictionary<int, List<ScriptInfo>> normal_end_scriptDict = new Dictionary<int, List<ScriptInfo>>();

  Dictionary<int, List<ScriptInfo>> master_worldmap_scriptDict = new Dictionary<int, List<ScriptInfo>>();
  Dictionary<int, List<ScriptInfo>> master_start_scriptDict = new Dictionary<int, List<ScriptInfo>>();
  Dictionary<int, List<ScriptInfo>> master_end_scriptDict = new Dictionary<int, List<ScriptInfo>>();

  Dictionary<int, List<ScriptInfo>> hellkeeper_worldmap_scriptDict = new Dictionary<int, List<ScriptInfo>>();
  Dictionary<int, List<ScriptInfo>> hellkeeper_start_scriptDict = new Dictionary<int, List<ScriptInfo>>();
  Dictionary<int, List<ScriptInfo>> hellkeeper_end_scriptDict = new Dictionary<int, List<ScriptInfo>>();

  Dictionary<int, List<ScriptInfo>> pirate_worldmap_scriptDict = new Dictionary<int, List<ScriptInfo>>();
  Dictionary<int, List<ScriptInfo>> pirate_start_scriptDict = new Dictionary<int, List<ScriptInfo>>();
  Dictionary<int, List<ScriptInfo>> pirate_end_scriptDict = new Dictionary<int, List<ScriptInfo>>();

  Dictionary<int, List<ScriptInfo>> trans_worldmap_scriptDict = new Dictionary<int, List<ScriptInfo>>();
  Dictionary<int, List<ScriptInfo>> trans_start_scriptDict = new Dictionary<int, List<ScriptInfo>>();
  Dictionary<int, List<ScriptInfo>> trans_end_scriptDict = new Dictionary<int, List<ScriptInfo>>();


  /// <summary>
  /// OnParseDone calls this first, so re-adding the same keys on a second parse does not hit
  /// Dictionary.Add's duplicate-key exception.
  /// </summary>
  public void Clear()
  {
    normal_worldmap_scriptDict.Clear();
    normal_start_scriptDict.Clear();
    normal_end_scriptDict.Clear();

    master_worldmap_scriptDict.Clear();
    master_start_scriptDict.Clear();
    master_end_scriptDict.Clear();

    hellkeeper_worldmap_scriptDict.Clear();
    hellkeeper_start_scriptDict.Clear();
    hellkeeper_end_scriptDict.Clear();

    pirate_worldmap_scriptDict.Clear();
    pirate_start_scriptDict.Clear();
    pirate_end_scriptDict.Clear();

    trans_worldmap_scriptDict.Clear();
    trans_start_scriptDict.Clear();
    trans_end_scriptDict.Clear();
  }

  /// <summary>
  /// Stage type is checked before world. The stored list itself is returned, not a copy, so a
  /// caller that edits it changes what later calls get.
  /// </summary>
  public List<ScriptInfo> GetStageScript(eWORLD parseWorld, eSTAGETYPE stageType, int stageIndex, eSCRIPTLAYER parseLayer)
  {

    // This list is returned only when the world is not one of the three handled. Every TryGetValue
    // overwrites it, with null when the key is absent.
    List<ScriptInfo> infoList = new List<ScriptInfo>();
    // Callers pass a zero-based index while keys are stored as read from the data, so stageIndex 2
    // looks up key 3.
    stageIndex ++;

    // Tower stages return null before any lookup.
    if (stageType == eSTAGETYPE.tower)
    {
      return null;      
    }
    else if (stageType == eSTAGETYPE.pirate)
    {
        switch (parseLayer)
        {
            case eSCRIPTLAYER.WORLDMAP:
                pirate_worldmap_scriptDict.TryGetValue(stageIndex, out infoList);
                break;
            case eSCRIPTLAYER.START:
                pirate_start_scriptDict.TryGetValue(stageIndex, out infoList);
                break;
            case eSCRIPTLAYER.END:
            default:
                pirate_end_scriptDict.TryGetValue(stageIndex, out infoList);
                break;
        }
        return infoList;
    }
    else if (stageType == eSTAGETYPE.trans)
    {
        switch (parseLayer)
        {
            case eSCRIPTLAYER.WORLDMAP:
                trans_worldmap_scriptDict.TryGetValue(stageIndex, out infoList);
                break;
            case eSCRIPTLAYER.START:
                trans_start_scriptDict.TryGetValue(stageIndex, out infoList);
                break;
            case eSCRIPTLAYER.END:
            default:
                trans_end_scriptDict.TryGetValue(stageIndex, out infoList);
                break;
        }
        return infoList;
    }

    switch (parseWorld)
    {
      case eWORLD.NORMAL: // Normal
        {
          switch (parseLayer)
          {
            case eSCRIPTLAYER.WORLDMAP:
              normal_worldmap_scriptDict.TryGetValue(stageIndex, out infoList);
              break;

            case eSCRIPTLAYER.START:
              normal_start_scriptDict.TryGetValue(stageIndex, out infoList);
              break;

            case eSCRIPTLAYER.END:
            default:
              normal_end_scriptDict.TryGetValue(stageIndex, out infoList);
              break;
          }

        }
        break;

      case eWORLD.MASTER: // Master
        {

          switch (parseLayer)
          {
            case eSCRIPTLAYER.WORLDMAP:
              master_worldmap_scriptDict.TryGetValue(stageIndex, out infoList);
              break;
            case eSCRIPTLAYER.START:
              master_start_scriptDict.TryGetValue(stageIndex, out infoList);
              break;
            case eSCRIPTLAYER.END:
            default:
              master_end_scriptDict.TryGetValue(stageIndex, out infoList);
              break;
          }
        }
        break;

      case eWORLD.HELLKEEPER: // HellKeeper
        {
          switch (parseLayer)
          {
            case eSCRIPTLAYER.WORLDMAP:
              hellkeeper_worldmap_scriptDict.TryGetValue(stageIndex, out infoList);
              break;
            case eSCRIPTLAYER.START:
              hellkeeper_start_scriptDict.TryGetValue(stageIndex, out infoList);
              break;
            case eSCRIPTLAYER.END:
            default:
              hellkeeper_end_scriptDict.TryGetValue(stageIndex, out infoList);
              break;
          }

        }
        break;

      // An unknown world logs an error and returns the empty list created at the start, not null.
      default:
        Debug.LogError("SCRIPT DIALOG PARSE ERROR");
        break;
    }

    // The result is null when the stage has no entry. That includes a header with no dialogue
    // rows, since empty lists are never filed.
    return infoList;
  }
  #endregion



  /// <summary>
  /// Files one finished group, choosing the dictionary in the same order as GetStageScript. Tower
  /// headers are filed by world here, though GetStageScript never reads them. Dictionary.Add throws
  /// on a key already present, so each combination of group, layer and stage index may appear only
  /// once per parse.
  /// </summary>
  void AddDict(List<ScriptInfo> infoList, eWORLD parseWorld, eSTAGETYPE parseStageType, eSCRIPTLAYER parseLayer, int parseStageIndex)
  {
    Debug.Log("parseWorld : " + parseWorld
                              + " parseStageType : " + parseStageType
                              + " parseLayer : " + parseLayer
                              + " parseStageIndex : " + parseStageIndex);

    if (parseStageType == eSTAGETYPE.pirate)
    {
        switch (parseLayer)
        {
            case eSCRIPTLAYER.WORLDMAP:
                pirate_worldmap_scriptDict.Add(parseStageIndex, infoList);
                break;
            case eSCRIPTLAYER.START:
                pirate_start_scriptDict.Add(parseStageIndex, infoList);
                break;
            case eSCRIPTLAYER.END:
            default:
                pirate_end_scriptDict.Add(parseStageIndex, infoList);
                break;
        }
        return;
    }
    else if (parseStageType == eSTAGETYPE.trans)
    {
        switch (parseLayer)
        {
            case eSCRIPTLAYER.WORLDMAP:
                trans_worldmap_scriptDict.Add(parseStageIndex, infoList);
                break;
            case eSCRIPTLAYER.START:
                trans_start_scriptDict.Add(parseStageIndex, infoList);
                break;
            case eSCRIPTLAYER.END:
            default:
                trans_end_scriptDict.Add(parseStageIndex, infoList);
                break;
        }
        return;
    }

    switch (parseWorld)
    {
      case eWORLD.NORMAL: // Normal
        {
          switch (parseLayer)
          {
            case eSCRIPTLAYER.WORLDMAP:
              normal_worldmap_scriptDict.Add(parseStageIndex, infoList);
              break;
            case eSCRIPTLAYER.START:
              normal_start_scriptDict.Add(parseStageIndex, infoList);
              break;
            case eSCRIPTLAYER.END:
            default:
              normal_end_scriptDict.Add(parseStageIndex, infoList);
              break;
          }
        }
        break;

      case eWORLD.MASTER: // Master
        {
          switch (parseLayer)
          {
            case eSCRIPTLAYER.WORLDMAP:
              master_worldmap_scriptDict.Add(parseStageIndex, infoList);
              break;
            case eSCRIPTLAYER.START:
              master_start_scriptDict.Add(parseStageIndex, infoList);
              break;
            case eSCRIPTLAYER.END:
            default:
              master_end_scriptDict.Add(parseStageIndex, infoList);
              break;
          }
        }
        break;

      case eWORLD.HELLKEEPER: // HellKeeper
        {
          switch (parseLayer)
          {
            case eSCRIPTLAYER.WORLDMAP:
              hellkeeper_worldmap_scriptDict.Add(parseStageIndex, infoList);
              break;
            case eSCRIPTLAYER.START:
              hellkeeper_start_scriptDict.Add(parseStageIndex, infoList);
              break;
            case eSCRIPTLAYER.END:
            default:
              hellkeeper_end_scriptDict.Add(parseStageIndex, infoList);
              break;
          }
        }
        break;

      // A world outside the three handled is logged, and its group is dropped.
      default:
        Debug.LogError("SCRIPT DIALOG PARSE ERROR");
        break;
    }
  }

  /// <summary>
  /// A list is flushed at the next header and, for the last group, at the final row when that row
  /// holds dialogue; a header on the last row starts a group that is never stored. Example: a
  /// header with world NORMAL, layer START and stage index 3, with a stage type other than pirate
  /// or trans, followed by two dialogue rows and then another header, stores a two-line list as
  /// normal_start_scriptDict[3].
  /// </summary>
  public void OnParseDone(XmlParser parser)
  {
    Debug.Log(gameObject.name + " Get Count() : " + GetCount());

    int parseStageInex = 0;
    // Dialogue rows before the first header keep world MAX and end up in AddDict's error branch.
    eWORLD parseWorld = eWORLD.MAX;
    eSCRIPTLAYER parseLayer = eSCRIPTLAYER.MAX;
    eSTAGETYPE parseStageType = eSTAGETYPE.MAX;
    List<ScriptInfo> infoList = new List<ScriptInfo>();


    Clear();
    for (int i = 0; i < GetCount(); ++i)
    {
      // The header test always reads the default script column, whatever the language. A header
      // must leave that column empty, and every dialogue row must fill it.
      if (GetValueAt(i, STR_SCRIPT_LANGUAGE_KEY[0]).CompareTo(string.Empty) == 0) //! 구분자.
      {
        if (infoList != null && 0 < infoList.Count)
        {
          AddDict(infoList, parseWorld, parseStageType, parseLayer, parseStageInex);
        }

        // A new list is needed for each group because AddDict stores the list by reference;
        // reusing one list would change groups already stored.
        infoList = new List<ScriptInfo>();
        infoList.Clear();
        parseWorld = ZUtil.ParseEnum<eWORLD>(GetValueAt(i, STR_SCRIPT_WORLD));
        parseLayer = ZUtil.ParseEnum<eSCRIPTLAYER>(GetValueAt(i, STR_SCRIPT_LAYER));
        parseStageType = ZUtil.ParseEnum<eSTAGETYPE>(GetValueAt(i, STR_SCRIPT_STAGETYPE));
        parseStageInex = GetIntValueAt(i, STR_SCRIPT_STAGEINDEX);
        // Stage index 0 is treated as invalid. GetStageScript's increment means callers never ask
        // for key 0.
        ZDebug.Assert(parseStageInex != 0);
      }
      else
      {
        ScriptInfo scriptInfo = new ScriptInfo();

        // Only an exact "L" sets isLeft; any other value leaves it untouched.
        if (GetValueAt(i, STR_SCRIPT_POSITION).CompareTo("L") == 0)
        {
          scriptInfo.isLeft = true;
        }

        scriptInfo.emotion = ZUtil.ParseEnum<eEMOTION> (GetValueAt(i, STR_SCRIPT_EMOTION));
        scriptInfo.character = GetValueAt(i, STR_SCRIPT_CHARACTER);
        // An empty character cell is stored as "none".
        if (scriptInfo.character.Length == 0)
          scriptInfo.character = "none";

        // One builder is reused for every line, and setting Length to 0 clears the previous text.
        strScriptTemp.Length = 0;
        // For a non-English language whose cell is empty, the default script column is used. For
        // example, with Korean set and an empty Korean cell, the default text is stored.
        if (myLanguage != SystemLanguage.English && string.IsNullOrEmpty(GetValueAt(i, strLanguageScriptKey)))
        {
          strScriptTemp.Append(GetValueAt(i, STR_SCRIPT_LANGUAGE_KEY[0]));
        }
        else
        {
          strScriptTemp.Append(GetValueAt(i, strLanguageScriptKey));
        }

        // Every stored line ends with one trailing space.
        strScriptTemp.Append(" ");

        scriptInfo.script = strScriptTemp.ToString();
        infoList.Add(scriptInfo);

        // This flushes the last group when the table ends on a dialogue row, since no later header
        // will do it.
        if (i + 1 == GetCount())
        {
          AddDict(infoList, parseWorld, parseStageType, parseLayer, parseStageInex);
        }
      }
    }
  }
}
