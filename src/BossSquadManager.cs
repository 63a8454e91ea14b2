/*
 * Pool manager for boss squads. It builds BossSquad objects under its own transform and removes
 * the prisoner records of squads that have died. It also links a prisoner record to the squad
 * spawned last. It mirrors the enemy squad manager, but it creates BossSquad components, so the
 * casts in its methods match the objects it made.
 */
using UnityEngine;

public class BossSquadManager : EnemySquadManager
{
	public BossSquad bossSquad = null;
	
	//----------------------------------------------------------------------------
	public override void	RemoveDiePrisoner()
	{
		// Walks every squad the pool has made, live or not; each one whose IsAlive is false has
		// its prisoner record removed by the prisoner data controller.
		for(int i=0; i<_objectList.Count; i++)
		{
			Debug.Log("name : " + _objectList[i].gameObject.name + " isAlive : " + _objectList[i].IsAlive());
			if(!_objectList[i].IsAlive() )
			{
				BossSquad tempSquad = _objectList[i] as BossSquad;
				ZCV.m.myPrisonerDataController.RemovePrisoner(tempSquad.prisonerInfo);
			}
		}
	}
	
	//----------------------------------------------------------------------------
	protected override void		MakeObject(int count)
	{
		for(int i=0; i<count; i++)
		{
			var go = new GameObject();
			go.name = "Squad_" + _strPrefabName;
			go.transform.parent = thisTransform;
			
			var eSquad = go.AddComponent<BossSquad>();
			// Only the squad made last stays in bossSquad.
			bossSquad = eSquad.GetComponent<BossSquad>();
			// Squad info is set before Initialize, so anything initialization reads from it
			// already has the boss values, including the one-unit count.
			eSquad.SetSquadInfo(strUnitPrefabName, squadType, squad);
			eSquad.Initialize(this, strUnitPrefabName);
			_objectList.Add(eSquad);
		}
	}
	
	//----------------------------------------------------------------------------
	public override void		SetPrisonInfo(int index)
	{
		(_objectList[_liveObjectCount - 1] as BossSquad).prisonerInfo = ZCV.m.myPrisonerDataController.GetData(index);
	}
	
	//----------------------------------------------------------------------------
	public override void	Spawn(Vector3 position, int count, eSPAWNTYPE spawnType, object param)
	{
		// Only forwards to the base spawn; SetPrisonInfo relies on that spawn having made the new
		// squad the last live entry.
		base.Spawn(position, count, spawnType, param);
	}
}
