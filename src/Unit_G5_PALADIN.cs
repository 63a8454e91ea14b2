/*
 * An active skill picks the living ally leader with the lowest HP percentage within long distance,
 * walks to it if that ally is below full HP, and applies its conditions on arrival. The arrival
 * step rescans allies within vision, gives this squad one condition and each scanned ally another,
 * and registers those allies as action targets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Unit_G5_PALADIN : Unit_G1_SQUIRE
{
	protected List<Unit>		_targetAllyList = new List<Unit>();
		
	protected void UpdateActiveSkillAlly(float radius, bool includeMe) {
		allyList.Clear();
		int count = Physics2D.OverlapCircleNonAlloc(unitLeader.GetPosition(), radius, _targetHits, myAllyLayerMask);
		if (count > 0) {
			for (int i = 0; i < count; i++) {
				Unit _unit	= _targetHits[i].gameObject.GetComponent<Unit>().GetLeader();
				if(!allyList.Contains(_unit) && _unit.IsAlive()) {
					if(!includeMe) {
						if(_unit!=GetLeader()) {
							allyList.Add(_unit);
						}
					} else {
						allyList.Add(_unit);
					}
				}
			}
		}
		// Sorts ascending by percent HP, so index 0 is the most hurt; e.g. 0.8, 0.3, 1.0 sorts to
		// 0.3, 0.8, 1.0.
		allyList.Sort(delegate(Unit x, Unit y) {
			if(x.GetPercentHP()>y.GetPercentHP()) {
				return 1;
			} else if(x.GetPercentHP()<y.GetPercentHP()) {
				return -1;
			} else {
				return 0;
			}
		});
	}

	protected override  IEnumerator	ActiveSkill_Start ()
	{
		yield return	StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));
		GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ACTIVE_TANK_05);

		if(activeTargets.Count>0) {
			// An ally at full HP gets no walk, so the conditions are applied from where the
			// paladin stands.
			if(activeTargets[0].GetPercentHP()<1) {
				mySquad.GetLeader().MoveIgnoreUnit(activeTargets[0].GetLeaderPosition(), MoveFinished, false);
				mySquad.SetColor(new Color(0, 1, 0.54f));
			} else {
				MoveFinished();
			}
		}
	}
	
	public override bool ActiveSkill(bool isPVPEnemy) {
		bool _result = false;
		useActiveSkill = true;
		
		UpdateActiveSkillAlly(Unit.LONG_DISTANCE, false);
		if (allyList.Count > 0) {
			activeTargets.Clear();
			activeTargets.Add(allyList[0].mySquad);
			if(!isPVPEnemy) GS.m.gameManager.EnableActionCamera(mySquad, activeTargets, 1);			
			StartCoroutine("ActiveSkill_Start");
			_result = true;
		}
		// StartCoroutine runs the coroutine only up to its first yield, so this flag is already
		// cleared when the sound and move happen. False is returned when no other living ally is
		// in range.
		useActiveSkill = false;		
		return _result;
	}

	private void MoveFinished() {
		List<Squad> _actionSquad = new List<Squad>();
		mySquad.SetColor(Color.white);
		End_UpdateActiveSkillAlly(vision);
		mySquad.SetCondition(mySquad.mySquadInfo.activeSkillDataList[ZCV.MAIN_INDEX].condition, mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].sec, 0, eSQUAD.MAX);
		if(_targetAllyList.Count>0) {
			for(int _Index=0; _Index<_targetAllyList.Count; _Index++) {
				_targetAllyList[_Index].mySquad.SetCondition(mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].condition, mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].sec, mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].value, eSQUAD.G5_PALADIN);
				_actionSquad.Add(_targetAllyList[_Index].mySquad);
			}
		}
		GS.m.gameManager.AddActionTargets(_actionSquad);
		
		if(!mySquad.IamEnemy()) GS.m.gameManager.DisableActionCamera(0.5f);
	}

	/// <summary>
	/// Unlike the start scan, this one has no alive check and leaves the list unsorted.
	/// </summary>
	private void End_UpdateActiveSkillAlly(float radius) {
		_targetAllyList.Clear();
		int count = Physics2D.OverlapCircleNonAlloc(unitLeader.GetPosition(), radius, _targetHits, myAllyLayerMask);
		if (count > 0) {
			for (int i = 0; i < count; i++) {
				Unit _unit	= _targetHits[i].gameObject.GetComponent<Unit>().GetLeader();
				if(!_targetAllyList.Contains(_unit)) {
					if(_unit!=GetLeader()) {
						_targetAllyList.Add(_unit);
					}
				}
			}
		}
	}
}
