/*
 * Musketeer active skill: a bomb-aim object owned by the leader flies along a Bezier path from the
 * unit to the farthest enemy in long range. On arrival it damages every living enemy leader within
 * the skill range around that target. ActiveSkill picks the target and starts ActiveSkill_Start,
 * which shows the aim object and starts MoveToPosition. MoveToPosition animates the object through
 * Init's sequence and deals the damage on arrival, using FinalActiveSkillEnemy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Unit_H4_MUSKETEER : Unit_H1_ARCHER
{
	private static string STR_BOMB_PREFAB = "prefab/BombAim";
	private GameObject bombAim_Clone;
	private ParticleSystem bombAim_Clone_Trail;
	private Transform bombAimTransfrom;
	private IEnumerator<Vector3> sequence;
	private Vector3[] tempVector = new Vector3[2];
	private List<Unit> finalEnemyList = new List<Unit>();
	
#region Ojbect Initialize
	public override void Initialize(ZObjectManagerBase myManager, string strPrefab = null)
	{
		base.Initialize(myManager, strPrefab);
		// Only the leader creates the aim object, so bombAimTransfrom and its trail are set only
		// on the leader.
		if (isLeader == true)
		{
			bombAim_Clone = ZUtil.MakePrefabObject(STR_BOMB_PREFAB, thisTransform);
			bombAimTransfrom = bombAim_Clone.transform;
			bombAim_Clone_Trail = bombAimTransfrom.GetChild(0).GetComponent<ParticleSystem>();
			bombAim_Clone.SetActive(false);
		}
	}

#endregion
		
	protected void FinalActiveSkillEnemy(float radius)
	{
		finalEnemyList.Clear();
		if ( _targetEnemyList.Count > 0 )
		{
			// Centred on the main target's current leader position, which is read at impact rather
			// than when the skill began.
			int count =Physics2D.OverlapCircleNonAlloc(_targetEnemyList[0].mySquad.GetLeaderPosition(), radius, _targetHits, myEnemyLayerMask);
			if ( count > 0 )
			{
				for ( int i = 0 ; i < count ; ++i )
				{
					Unit u = _targetHits[i].GetComponent<Unit>().GetLeader();
					if(!finalEnemyList.Contains(u) && u.IsAlive())
					{
						finalEnemyList.Add(u);
					}
				}
			}
		}
	}	
	
	protected override IEnumerator ActiveSkill_Start() {
		yield return StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));
	
		GS.m.soundManager.PlayEffectByType(SOUNDTYPE.ACTIVE_HUNTER_04);
		
		if (activeTargets.Count > 0)
		{
			bombAimTransfrom.position = GetLeaderPosition();
			bombAim_Clone.SetActive(true);
			bombAim_Clone_Trail.Clear();
			
			if ( GS.m.isGameOver == false )	// 아래 StartCoroutine을 한 번만 실행 하도록
				StartCoroutine( MoveToPosition(thisTransform.position, activeTargets[0].GetLeaderPosition(), 0.3f));
		}
	}
	
	public override bool ActiveSkill(bool isPVPEnemy)
	{
		bool retValue =false;
		// useActiveSkill is true only while this method runs; the coroutine keeps going after it
		// is reset.
		useActiveSkill = true;
		UpdateActiveSkillEnemy(LONG_DISTANCE);		// 타겟 셋팅

		if (_targetEnemyList.Count>0)
		{
			retValue = true;
			
			activeTargets.Clear();
			activeTargets.Add( _targetEnemyList[0].mySquad	);		// 첫 번째 타겟
			if(isPVPEnemy == false)
				GS.m.gameManager.EnableActionCamera(mySquad, activeTargets, 1f );	// 액션카메라 활성화
			
			StartCoroutine("ActiveSkill_Start");

			retValue = true;
			if ( isPVPEnemy == false) GS.m.gameManager.DisableActionCamera(0.5f);
		}
	
		useActiveSkill = false;
		
		return retValue;
	}
	
	public void Init(Vector3 from, Vector3 targetObject)
	{
		tempVector[0] = from;
		tempVector[1] = targetObject;
		
		float dist = Mathf.Abs(Vector3.Distance(tempVector[0], tempVector[1]));

		// Flight time is chosen by distance band: under 5 gives 0.3, under 10 gives 0.5, under 15
		// gives 0.7, under 25 gives 1.0, up to 40 gives 1.2, and beyond that 1.4. A 12 unit shot
		// takes 0.7.
		if( dist < 5)
		{
			dist = 0.3f;
		}
		else if(dist < 10)
		{	
			dist = 0.5f;
		}
		else if( dist < 15 )
		{
			dist = 0.7f;
		}
		else if( dist < 25)
		{
			dist = 1.0f;
		}
		else if (dist <= 40)
		{
			dist = 1.2f;
		}
		else if( dist > 40)
		{
			dist = 1.4f;
		}

		// The band value is passed as the Bezier's duration, and the enumerator yields one point
		// per MoveNext.
		sequence = Interpolate.NewBezier(Interpolate.Ease(Interpolate.EaseType.Linear), tempVector, dist).GetEnumerator();
	}
	
	private IEnumerator MoveToPosition(Vector3 from, Vector3 to, float timeToMove)
	{
		Init(from, to);

		while(sequence.MoveNext())
		{
			// Breaking out on game over still reaches the impact and damage code below.
			if ( GS.m.isGameOver == true )
			{
				break;
			}
			//방향
			Vector3 relativePos = from - sequence.Current;
			// x is forced non-positive and z non-negative before LookRotation. Only the negated z
			// part of the result is kept, so the aim turns about z alone.
			if( relativePos.x >0)						// +값이면 -로 만들어서 각도가 반대로 회전 되도록
			{
				relativePos.x *= -1;
			}
			if(relativePos.z <0)						// -값이면 +로 만들어서 각도가 반대로 회전 되도록
			{
				relativePos.z *= -1;
			}
			
			// A zero offset, as when the current point is the start, leaves the transform
			// unchanged for that frame.
			if ( relativePos != Vector3.zero )
			{
				Quaternion q =  Quaternion.LookRotation(relativePos);
				q.x = 0f;
				q.y = 0f;
				q.z = q.z*-1;
				bombAimTransfrom.rotation = q;
				bombAimTransfrom.position = sequence.Current;
			}
			
			yield return new WaitForEndOfFrame();
		}
		
		if ( bombAim_Clone != null )
		{
			GS.m.fxManager.Spawn(bombAimTransfrom.position, FX.ARCHER_04,0,false);
			bombAim_Clone_Trail.Clear();
			bombAim_Clone.SetActive(false);
			BombPhysics();
		}
		if ( _targetEnemyList.Count > 0 )
		{
			FinalActiveSkillEnemy(mySquad.mySquadInfo.activeSkillDataList[ZCV.MAIN_INDEX].range);
			
			Debug.Log("mySquad.mySquadInfo.activeSkillDataList[ZCV.MAIN_INDEX].range : " + mySquad.mySquadInfo.activeSkillDataList[ZCV.MAIN_INDEX].range);
			
			if ( 0 < finalEnemyList.Count)
			{
				for ( int i = 0 ; i < finalEnemyList.Count ; ++i )
				{
					// Area squads take the value field as a percent of full damage; the main
					// target's leader gets full damage instead.
					float baseDamage = mySquad.squadInfo.GetTotalPercentDamage(mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].damage)*(mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].value*0.01f);
					
					if( _targetEnemyList.Count > 0 && _targetEnemyList[0].mySquad.GetLeader() !=null && finalEnemyList[i] == _targetEnemyList[0].mySquad.GetLeader())
					{
						baseDamage = mySquad.squadInfo.GetTotalPercentDamage(mySquad.mySquadInfo.activeSkillDataList[ZCV.ACTIVEDATA_INDEX].damage);
					}
					finalEnemyList[i].mySquad.AddHP(-baseDamage, isLeader, true, LabelManager.eFONTCOLOR.SKILLDAMAGE );
				}
			}
		}
	}
	
	private void BombPhysics()
	{
	}
}
