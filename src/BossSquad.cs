/*
 * A squad of a single unit that carries the prisoner record it is tied to and moves its HP bar to
 * a fixed position once base initialization is done.
 */
using UnityEngine;

public class BossSquad : Squad
{
	public const int NUM_OF_UNIT_HERO = 1;
	
	public PrisonerInfo	prisonerInfo;
	
	//------------------------------------------------------------------------------------------
	public override void	Initialize(ZObjectManagerBase myManager, string strPrefab)
	{
		base.Initialize(myManager, strPrefab);
		
		hpBar.transform.position = new Vector3(0, 1.5f, 0);
	}
	
	//------------------------------------------------------------------------------------------
	public override void SetSquadInfo(string strPrefab, eSQUADTYPE newSquadType, eSQUAD newSquad)
	{
		base.SetSquadInfo(strPrefab, newSquadType, newSquad);
		
		// Set after the base call, so the one-unit count wins even if the base also assigns this
		// field.
		initUnitCout = NUM_OF_UNIT_HERO;
	}
}
