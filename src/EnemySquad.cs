/*
 * Enemy squad carrying the prisoner record tied to it, plus static helpers that build enemy
 * visuals outside the squad pool. MakeUnit_EX loads and instantiates a unit prefab chosen by enemy
 * type. MakeSquad_EX places five of those units under one new parent object in a fixed formation,
 * mirrored for the right side.
 */
using UnityEngine;
using System.Text;

public class EnemySquad : Squad
{
	public PrisonerInfo	prisonerInfo;

	private static readonly float UNIT_GAP			= 0.3f;

	public static GameObject MakeUnit_EX(eENEMY whatEnemy)
	{
		StringBuilder strBuilder_UnitClass 		= new StringBuilder();;
		StringBuilder strBuilder_PrefabName 	= new StringBuilder();;

		//1. String Class
		{
			strBuilder_UnitClass.Length = 0;
			if(EnemyInfo.IsBoss(whatEnemy))
			{
				strBuilder_UnitClass.Append("Boss");
			}
			else
			{
				strBuilder_UnitClass.Append("Enemy");
			}
			// Appends the enum value's name: a boss value named X gives "BossX", a normal one
			// "EnemyX"; the prefab path is then the unit base path followed by that class name.
			strBuilder_UnitClass.Append(whatEnemy);
				
			strBuilder_PrefabName.Length = 0;
			strBuilder_PrefabName.Append(GS.STR_PREFAB_UNIT_BASE);
			strBuilder_PrefabName.Append(strBuilder_UnitClass);
		}
	
		//2. 유닛 생성 & CLASS 설정.
		var tempPrefab	= Resources.Load(strBuilder_PrefabName.ToString(), typeof(GameObject)) as GameObject;
		// The instance starts at the origin with no rotation; MakeSquad_EX then reparents it and
		// sets its local placement.
		var tempObj 	= Object.Instantiate(tempPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		return tempObj;
	}
	
	public static GameObject MakeSquad_EX(eENEMY whatEnemy, bool isLeft = true)
	{
		var squad = new GameObject("SquadObject_");

		// Formation: units 0 and 1 sit at the upper left and right, unit 2 at the centre, units 3
		// and 4 at the lower left and right, each corner UNIT_GAP off on both axes, e.g. unit 1 at
		// (0.3, 0.3).
		for(int i = 0; i < 5; i++)
		{
			var tempObj = MakeUnit_EX(whatEnemy);
			
			tempObj.transform.parent = squad.transform;
		    Transform myTransform = tempObj.transform;
		    if(i == 0)
		    {
			    myTransform.localPosition = (Vector2.up + Vector2.right * -1) * UNIT_GAP;
		    }
		    else if(i == 1)
		    {
			    myTransform.localPosition = (Vector2.up + Vector2.right) * UNIT_GAP;
		    }		
		    else if(i == 2)
		    {
			    myTransform.localPosition = Vector2.zero;
		    }
		    else if(i == 3)
		    {
			    myTransform.localPosition = (Vector2.up * -1 + Vector2.right * -1) * UNIT_GAP;
		    }		
		    else if(i == 4)
		    {
			    myTransform.localPosition = (Vector2.up * -1 + Vector2.right) * UNIT_GAP;
		    }
		    myTransform.localRotation = Quaternion.identity;
            if(isLeft == false)
            {
                // A squad that is not on the left is flipped on x, so its units face the other
                // way.
                myTransform.localScale = new Vector3(-1f, 1f, 1f);
            }		
		}   
		
		return squad;
	  
	}
}
