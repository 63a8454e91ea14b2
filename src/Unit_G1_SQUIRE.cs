/*
 * Guard-line unit whose leader pulls enemy squads in and draws nearby enemies to itself.
 * ActiveSkill picks the live ally squad with the lowest HP percentage within long distance.
 * ActiveSkill_Start walks the leader to that ally if it is hurt, and MoveFinished then drags every
 * live unit of up to MAX_COUNT_UNIT enemy squads in vision toward the leader. On a non-hero,
 * non-boss leader, Attack starts a delayed passive that makes enemy leaders in range walk to this
 * leader. Each search refills its own list through the shared _targetHits buffer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Unit_G1_SQUIRE : Unit
{
	/// <summary>
	/// Ally leaders from the last ally search, sorted from lowest to highest HP percentage; the
	/// guard, knight and templar subclasses refill it with their own searches.
	/// </summary>
	public 	List<Unit> 	allyList = new List<Unit>();
	/// <summary>
	/// Enemy leaders found for the passive, kept separate from _targetEnemyList, which the active
	/// skill uses.
	/// </summary>
	public 	List<Unit> 	enemyList_OnlyPassive = new List<Unit>();
	
	/// <summary>
	/// Number of enemy squads MoveFinished may pull; the default is 2, and StartGame can replace it
	/// with the active skill value.
	/// </summary>
	protected int 	MAX_COUNT_UNIT	= 2;
	
	/// <summary>
	/// True while a Passive_Provoke coroutine is pending, so further attacks do not start another
	/// one.
	/// </summary>
	private 	bool		passiveFlag	= false;
	//----------------------------------------------------------------------------
	public override void Spawn(Vector3 position, eSPAWNTYPE spawnType, object param)
	{
		base.Spawn(position, spawnType, param);
		
		// A leader spawn resets the count to its default, so a value set by StartGame earlier does
		// not carry over.
		if(isLeader)
			MAX_COUNT_UNIT	= 2;
	}
	
	
	//----------------------------------------------------------------------------
	public override void StartGame()
	{
		base.StartGame();
		
		if(isLeader == true)
		{
			// Only a squire squad that is not a prisoner, not an enemy and not a hero boss takes
			// its pull count from skill data; the int cast truncates, e.g. 3.7 becomes 3.
			if(mySquad.IamPrisoner() == false && IamEnemy() == false &&
				mySquad.GetSquad() == eSQUAD.G1_SQUIRE  && 
				DataInfo.IsHeroBoss(mySquad.squadInfo.unitType) == false) {
				
			MAX_COUNT_UNIT	= ( int ) mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].value;
					
			}
		}

		
	}
	
	//----------------------------------------------------------------------------
	protected void UpdateActiveSkillAlly()
	{
		allyList.Clear();
		
		// Searches around the leader's position; each hit collider is reduced to its unit's
		// leader, so every squad counts once.
		int hitCount = Physics2D.OverlapCircleNonAlloc(unitLeader.GetPosition(), Unit.LONG_DISTANCE, _targetHits, myAllyLayerMask);
		if (hitCount > 0) {
			for(int i=0; i<hitCount; i++)
			{
				var enemy = _targetHits[i].GetComponent<Unit>().GetLeader();

				// Skips this squad's own leader and any dead leader, so a squad with no other live
				// ally in range gets no target and ActiveSkill returns false.
				if(!allyList.Contains(enemy) && enemy != GetLeader() && enemy.IsAlive()) {
					 allyList.Add(enemy);
				}
			}
		}

		// Ascending HP percentage: leaders at 0.9 and 0.4 sort with 0.4 first, so index 0 is the
		// most hurt ally.
		allyList.Sort(
			delegate(Unit x, Unit y) {
				if(x.GetPercentHP() > y.GetPercentHP()) 
					return 1;
				if(x.GetPercentHP() < y.GetPercentHP()) 
					return -1;
              	return 0;
			}
		);
		
	}
	
	//----------------------------------------------------------------------------
	protected void UpdatePassiveSkillEnemy(float radius)
	{
		enemyList_OnlyPassive.Clear();
		
		int hitCount = Physics2D.OverlapCircleNonAlloc(unitLeader.GetPosition(), radius, _targetHits, myEnemyLayerMask);
		if (hitCount > 0) {
			for(int i=0; i<hitCount; i++)
			{
				var enemy = _targetHits[i].GetComponent<Unit>().GetLeader();
				
				// Leaders of guard-type squads are left out, so the passive never pulls another
				// guard squad.
				if(!enemyList_OnlyPassive.Contains(enemy) && enemy.mySquad.GetSquadType() != eSQUADTYPE.GUARD)
				{
					enemyList_OnlyPassive.Add(enemy);
				}
			}
		}
		
	}
	
	//----------------------------------------------------------------------------
	private IEnumerator			Passive_Provoke(float refreshTime)
	{
		if(IsAlive() == false)
			yield break;
			
		// Waits first, so enemies are gathered where they stand after the delay, not where they
		// stood at the attack.
		yield return new WaitForSeconds(refreshTime);
		
		UpdatePassiveSkillEnemy(ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetRange(0));
		
		if(0 < enemyList_OnlyPassive.Count)
		{
			for(int i = 0; i < enemyList_OnlyPassive.Count; i++)
			{
				// Each enemy leader walks to this leader while ignoring other units;
				// PassiveCondition is passed as the callback and puts the passive's condition on
				// this unit's own squad.
				enemyList_OnlyPassive[i].MoveIgnoreUnit(GetLeaderPosition(), PassiveCondition , true);
			}
		}
		// Cleared only after the pull, so attacks made during the wait start no second coroutine.
		passiveFlag	= false;
	}
	
	//----------------------------------------------------------------------------
	private void		PassiveCondition()
	{
		mySquad.SetCondition(ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetCondition(0), ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetSecond(mySquad.squadInfo.passiveLevel));
	}
	
	//----------------------------------------------------------------------------
	protected override void UpdateActiveSkillEnemy(float radius)
	{
		_targetEnemyList.Clear();
		
		// Unlike the passive search, this one keeps only live leaders and includes guard squads.
		int hitCount = Physics2D.OverlapCircleNonAlloc(unitLeader.GetPosition(), radius, _targetHits, myEnemyLayerMask);
		if (hitCount > 0) {
			for(int i=0; i<hitCount; i++)
			{

				var enemy = _targetHits[i].GetComponent<Unit>().GetLeader();
				
				if(!_targetEnemyList.Contains(enemy) && enemy.IsAlive()) {
					_targetEnemyList.Add(enemy);
				}
			}
		}
		
	}
	
	//----------------------------------------------------------------------------
	private void 			MoveFinished()
	{
		// Clears the green tint set when the walk began.
		mySquad.SetColor(Color.white);
		
		UpdateActiveSkillEnemy(vision);
		
		if(_targetEnemyList.Count > 0)
		{
			GS.m.fxManager.Spawn(GetLeaderPosition(), FX.KNIGHT_01, 0 , mySquad.GetLeader().IsLeft());
			GS.m.soundManager.PlayEffectByTypeOnce(SOUNDTYPE.ACTIVE_TANK_01);
			// 타깃 있음, 	
			int maxCount = ((_targetEnemyList.Count < MAX_COUNT_UNIT) ? _targetEnemyList.Count : MAX_COUNT_UNIT);
			
			List<Squad> activeTargets = new List<Squad>();
			
			// Pulls the first maxCount squads in hit order, e.g. 5 found with a limit of 2 pulls
			// 2; each live unit of those squads gets its own GetEnemy coroutine.
			for(int i=0; i < maxCount; i++)
			{
				activeTargets.Add(_targetEnemyList[i].mySquad);
				
				Unit[] unitList = _targetEnemyList[i].mySquad.GetUnitList();
				{
					for(int j = 0; j < unitList.Length; j++)
					{
						if(unitList[j].IsAlive() == true)
							StartCoroutine(GetEnemy(unitList[j], 0.3f));
					}
				}
			}
			// Hands the pulled squads to the game manager as action targets.
			GS.m.gameManager.AddActionTargets(activeTargets);
		}
	}
	
	//----------------------------------------------------------------------------
	private IEnumerator 	GetEnemy(Unit moveUnit, float timeToMove)
	{
		float time = 0;
		// time grows by deltaTime / 0.3 each frame, so the loop ends after about 0.3 seconds;
		// because time is also the step size, each frame moves the unit further than the one
		// before.
		while(time < 1.0f)
		{
			time += Time.deltaTime / timeToMove;
			// The goal is 0.9 times the leader's world position, e.g. a leader at (5, 2) gives
			// (4.5, 1.8).
			moveUnit.thisTransform.position = Vector3.MoveTowards(moveUnit.GetPosition(), mySquad.GetLeaderPosition() * 0.9f, time);
			yield return null;
		}
	}
	
	//----------------------------------------------------------------------------
	protected override IEnumerator ActiveSkill_Start()
	{
		// Waits out the skill effect pause before the leader moves.
		yield return StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));
		
		
		if(activeTargets.Count > 0)
		{
			// If the chosen ally is hurt, the leader walks to it, tinted green, with MoveFinished
			// as the arrival callback; if the ally is at full HP, the pull happens in place at
			// once.
			if(activeTargets[0].GetPercentHP() < 1.0f)
			{
				mySquad.GetLeader().MoveIgnoreUnit(activeTargets[0].GetLeaderPosition(), MoveFinished, false);
				mySquad.SetColor(new Color(0.0F, 1.0F, 0.54F));
			}else
				MoveFinished();
		}
	}
	
	//----------------------------------------------------------------------------
	public override bool	ActiveSkill(bool isPVPEnemy)
	{
		bool 	result 	= false;
		
		// activeTargets holds only the most hurt ally, which ActiveSkill_Start uses as the walk
		// goal.
		UpdateActiveSkillAlly();
		if(allyList.Count > 0)
		{
			activeTargets.Clear();
			activeTargets.Add(allyList[0].mySquad);
			
			// The action camera is not turned on for a PvP enemy.
			if(isPVPEnemy == false)
				GS.m.gameManager.EnableActionCamera(mySquad, activeTargets, 1f);
			
			StartCoroutine("ActiveSkill_Start");
			result = true;
		}
		
		return result;
	}

	//----------------------------------------------------------------------------
	protected override void ActivateCritical()
	{
		base.ActivateCritical();
	}
	
	//----------------------------------------------------------------------------
	protected override void ActivatePassive()
	{
	}
	
	//----------------------------------------------------------------------------
	private void			PassiveSkillStart()
	{
		if(	passiveFlag == false){
			passiveFlag	= true;
			StartCoroutine(Passive_Provoke(ZCV.m.xmlManager.GetPassiveSkillParser(mySquad.squadInfo.passive).GetValue(mySquad.squadInfo.passiveLevel)));
		}
	}
	
	//----------------------------------------------------------------------------
	protected override float Attack()
	{
		float result	= base.Attack();
		
		if(isLeader == true)
		{
			// Random.Range with ints leaves out the upper bound, so sound type 9, 10 or 11 plays.
			GS.m.soundManager.PlayEffectByType((SOUNDTYPE)Random.Range(9, 12));
			
			// Hero and boss squads attack without starting the passive.
			if(mySquad.squadInfo.unitType != eUNIT.HERO && 	mySquad.squadInfo.unitType != eUNIT.BOSS)
			{
				PassiveSkillStart();
			}
		}
		
		return result;
	}
}
