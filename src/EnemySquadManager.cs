/*
 * Pool manager for enemy squads. It makes EnemySquad objects under its own transform, removes the
 * prisoner records of squads that have died, and links a prisoner record to the squad most
 * recently spawned. Its prisoner methods are virtual, and the boss manager overrides them with
 * BossSquad versions.
 */
using UnityEngine;

public class EnemySquadManager : SquadManager
{
	public EnemySquad enemySquad = null;
	
	//----------------------------------------------------------------------------
	public virtual void	RemoveDiePrisoner()
	{
		// Goes through every pooled squad, live or not, and removes the prisoner record of each
		// one whose IsAlive is false.
		for(int i=0; i<_objectList.Count; i++)
		{
			Debug.Log("name : " + _objectList[i].gameObject.name + " isAlive : " + _objectList[i].IsAlive());
			if(!_objectList[i].IsAlive() )
			{
				EnemySquad tempSquad = _objectList[i] as EnemySquad;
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
			
			var eSquad = go.AddComponent<EnemySquad>();
			// Holds only the squad made last.
			enemySquad = eSquad.GetComponent<EnemySquad>();
			// Info is set before Initialize, so initialization works with this manager's unit
			// prefab name, squad type and squad.
			eSquad.SetSquadInfo(strUnitPrefabName, squadType, squad);
			eSquad.Initialize(this, strUnitPrefabName);
			_objectList.Add(eSquad);
		}
	}
	
	//----------------------------------------------------------------------------
	public virtual void		SetPrisonInfo(int index)
	{
		// Called right after Spawn: the squad spawned last fights for this prisoner.
		(_objectList[_liveObjectCount - 1] as EnemySquad).prisonerInfo = ZCV.m.myPrisonerDataController.GetData(index);
	}
	
	//----------------------------------------------------------------------------
	public override void	Spawn(Vector3 position, int count, eSPAWNTYPE spawnType, object param)
	{
		// Only forwards to the base spawn; the squad it activates becomes the entry that
		// SetPrisonInfo later fills.
		base.Spawn(position, count, spawnType, param);
	}
}
