/*
 * Runs a pool of projectiles. Each public Spawn overload makes room for one object and starts the
 * first idle one, either as a damage shot or as a chained heal. The position-based base overload
 * is blocked with an assertion.
 */
using UnityEngine;
using System.Collections.Generic;

public class LongShotManager : ZObjectManager
{
	public void Spawn(Unit source, Unit target, float damage_)
	{
		int count = 1;
		CheckMakeCount(count);

		int makeCount = 0;
		for (int i = 0; i < _objectList.Count; ++i)
		{
			if(_objectList[i].state == ZObjectBase.eSTATE.IDLE)
			{
				LongShot temp = _objectList[i] as LongShot;
                temp.Spawn(source, target, damage_);
				++_liveObjectCount;
				makeCount++;
				if(makeCount>=count)
					break;
			}
		}
	}

	/// <summary>
	/// Position-only spawning has no source or target, so callers must use one of the overloads
	/// that take units.
	/// </summary>
	public override void Spawn(Vector3 position, int count, eSPAWNTYPE spawnType, object param = null)
	{
		ZDebug.Assert(false, "USE New one ABOVE");
	}

	public void Spawn(Unit myUnit, List<Squad>targets, List<float> _addHP)
	{
		int count = 1;
		CheckMakeCount(count);

		int makeCount = 0;
		for (int i = 0; i < _objectList.Count; ++i)
		{
			if (_objectList[i].state == ZObjectBase.eSTATE.IDLE)
			{
				// The object is cast to ChainRecoveryFx, so a heal spawn expects this pool to hold
				// that type.
				ChainRecoveryFx temp = _objectList[i] as ChainRecoveryFx;
				temp.Spawn(myUnit, targets, _addHP);
				++_liveObjectCount;
				makeCount++;
				if (makeCount >= count)
					break;
			}
		}
	}
}
