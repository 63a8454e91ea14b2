/*
 * Serializable description of one squad to spawn: level, squad type, name, hero star, plus
 * selection and prefab-index slots.
 */
using UnityEngine;
using System;


[Serializable]
public class SpawnSquadData
{
	public bool isSelect;
    public int level;
    public int prefabIndex;

    public eSQUAD squad;
    public string strName;
    public eHEROSTAR star;

	public SpawnSquadData(int level_, eSQUAD squad_, string strName_)
	{
        level = level_;
        squad = squad_;
		strName = strName_;
        // Without a star argument, star is set to eHEROSTAR.MAX.
        star = eHEROSTAR.MAX;
	}

	public SpawnSquadData(int level_, eSQUAD squad_, string strName_, eHEROSTAR star_)
	{
		level = level_;
		squad = squad_;
		strName = strName_;
		star = star_;
	}
}
