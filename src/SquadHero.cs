/*
 * Hero squad that sets its unit count to one. When a non-phantasm hero's HP drops to zero or
 * below, it disables an active-skill controller: the PVP one for an enemy hero in a PVP stage,
 * otherwise the normal one.
 */
using UnityEngine;

/// <summary>
/// 영웅 소환부대(Squad) Class
/// </summary>
public class SquadHero : Squad
{
	public const int NUM_OF_UNIT_HERO = 1;
#region Ojbect Initialize
	public SquadHero()
	{
	}
	
	public override void Initialize(ZObjectManagerBase myManager, string strPrefab = null)
	{
		base.Initialize(myManager, strPrefab);
		hpBar.transform.position = new Vector3(0f,1f,0f);
	}

	public override void SetSquadInfo(string strPrefab, eSQUADTYPE newSquadType, eSQUAD newSquad)
	{
		base.SetSquadInfo(strPrefab, newSquadType, newSquad);
		// Set after the base call so it replaces whatever count the base assigned.
		initUnitCout = NUM_OF_UNIT_HERO;	// 유닛갯수 설정
	}
	
	public override float SetHP(float newValue)
	{
		float retHP = base.SetHP(newValue);
		if(retHP <= 0 && !isPhantasm)
		{
			if(ZCV.m.isPVPStage == true && IamEnemy() == true)
			{
				GS.m.gameLayer.heroActiveSkillController_PVP.SetEnable(false);
			}
			else
			{
				GS.m.gameLayer.heroActiveSkillController.SetEnable(false);
			}
			
		}
		return retHP;
	}
#endregion 
}
