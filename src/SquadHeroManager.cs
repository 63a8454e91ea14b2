/*
 * Pool manager that builds hero squads. Each new object gets a SquadHero component tagged
 * AllyHero, receives this manager's prefab, squad type and squad, is initialized, then joins
 * _objectList.
 */
using UnityEngine;

/// <summary>
/// 영웅 소환부대(Squad) 오브젝트 매니저
/// </summary>
public class SquadHeroManager : SquadManager
{
	public SquadHeroManager()
	{
	}
	
	protected override void MakeObject(int count)
	{
		for ( int i = 0 ; i < count ; ++i )
		{
			GameObject obj = new GameObject();
			obj.name = "Squad_" + _strPrefabName;
			obj.transform.parent = thisTransform;
			SquadHero squad = obj.AddComponent<SquadHero>();
			squad.tag = "AllyHero";
			squad.SetSquadInfo(strUnitPrefabName, squadType, this.squad);
			squad.Initialize(this);
			
			_objectList.Add(squad);
		}
	}
	
}
