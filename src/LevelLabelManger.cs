/*
 * Runs a pool of LevelLabel objects from the "LevelLabel" prefab. Spawn asks the base class to
 * make room for one more, then starts the first idle label it finds.
 */
using UnityEngine;

public class LevelLabelManger : ZObjectManager
{
	private string		STR_PREFAB_LEVEL_LABEL	= "LevelLabel";

	public void Initialize() 
	{
		base.Initialize(STR_PREFAB_LEVEL_LABEL);
	}
 	
	public LevelLabel Spawn(Transform target, eWORLD worldType, int level, bool isEnemy) 
	{
		LevelLabel temp		= null;

		int count			= 1;
		
		CheckMakeCount(count);

		int makeCount = 0;
		for (int i = 0; i < _objectList.Count; ++i)
		{
			if(_objectList[i].state == ZObjectBase.eSTATE.IDLE)
			{
				temp = _objectList[i] as LevelLabel;
				temp.Spawn(target, worldType, level, isEnemy);
				++_liveObjectCount;
				makeCount++;
				if(makeCount>=count)
					break;
			}
		}
		
		// Returns null when no idle label was found.
		return temp;
	}
}
