/*
 * Maps each enemy type to an existing unit class, so every enemy fights with that class's
 * behaviour. Only the water cleric adds code: it caches a check that all other enemies are dead,
 * and it marks itself as not an approaching unit before base setup runs.
 */
using UnityEngine;

public class Enemy : Unit_W1_PAWN {}

public class EnemyRatCleric : Unit_C1_ACOLYTE {}
public class EnemyRatGuard : Unit_G1_SQUIRE {}
public class EnemyBandit : Unit_R1_THIEF {}
public class EnemyWolfWarrior : Unit_W1_PAWN {}

public class EnemyWerewolfCleric : Unit_C2_CLERIC {}
public class EnemyWerewolfGuard : Unit_G2_GUARD {}
public class EnemyGoblinHunter : Unit_H2_HUNTER {}
public class EnemyGoblinMage : Unit_M2_MAGE {}
public class EnemyGoblinWarrior : Unit_W2_WARRIOR {}
public class EnemyWerewolfWarrior : Unit_W2_WARRIOR {}

public class EnemyLizardCleric : Unit_C3_PRIEST {}
public class EnemyLizardGuard : Unit_G3_KNIGHT {}
public class EnemySkeletonHunter : Unit_H3_RANGER {}
public class EnemySkeletonMage : Unit_M3_SORCERER {}
public class EnemySkeletonWarrior : Unit_W3_GLADIATOR {}
public class EnemySpiderHunter : Unit_H3_RANGER {}
public class EnemySpiderMage : Unit_M3_SORCERER {}
public class EnemySpiderWarrior : Unit_W3_GLADIATOR {}

public class EnemyElementGolemGuard : Unit_G4_TEMPLAR {}
public class EnemyElementRogue : Unit_R4_ASSASSIN {}
public class EnemyElementWaterCleric : Unit_C4_BISHOP
{
	/// <summary>
	/// Lets the cleric read from the game manager whether every other enemy is already dead.
	/// </summary>
	protected override bool noOtherAllyLeft
	{
		get
		{
			// Only a false value is checked again; once the game manager reports every enemy but
			// the cleric dead, true stays cached until the setter resets it.
			if( _noOtherAllyLeft == false)
			{
				_noOtherAllyLeft = GS.m.gameManager.IsAllEnemyDeadExceptCleric();
			}
			
			return _noOtherAllyLeft;
		}
		set
		{
			_noOtherAllyLeft = value;
		}
	}
	
	public override void		SetPreInitData(int newIndex, ref Unit leader)
	{
		// Set before the base call, so base setup already treats this cleric as a unit that does
		// not approach.
		isApprochUnit = false;
		base.SetPreInitData(newIndex, ref leader);
	}
}
public class EnemyOrcHunter : Unit_H4_MUSKETEER {}
public class EnemyOrcMage : Unit_M4_SAGE {}
public class EnemyOrcWarrior : Unit_W4_BERSERKER {}



public class EnemyPirate : Unit_R1_THIEF {}
public class EnemyDemonCleric : Unit_C5_SAINT {}
public class EnemyDemonGuard : Unit_G5_PALADIN {}
public class EnemyDemonHunter : Unit_H5_SNIPER {}
public class EnemyDemonMage : Unit_M5_WIZARD {}
public class EnemyWyvernRogue : Unit_R5_SHADOW {}
public class EnemyWyvernWarrior : Unit_W5_SLAYER {}
