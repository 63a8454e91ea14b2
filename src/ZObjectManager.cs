/*
 * Pool of ZObject instances cloned from one prefab under ZCV.STR_BASE_LOCATION_PREFAB. Initialize
 * builds the path, instantiates the starting objects and kills them all. Spawn reuses DEAD objects
 * and grows the pool through CheckMakeCount when too few are free. _liveObjectCount is raised by
 * Spawn, lowered by KillObject and zeroed by KillAll and ResetToStart. Spawn_EX and KillObject_EX
 * leave it unchanged, so NoObjectLeft, which reads the count, can disagree with NoObjectLeft_Ex,
 * which scans states.
 */
using UnityEngine;

public class ZObjectManager : ZObjectManagerBase
{
    /// <summary>
    /// Loaded on the first MakeObject call and reused for later growth.
    /// </summary>
    protected GameObject objectPrefab;

    #region INIT & RESET

    protected void SetPrefabName(string strPrefab)
    {
        _strPrefabFullpath.Length = 0;
        _strPrefabFullpath.Append(ZCV.STR_BASE_LOCATION_PREFAB);
        _strPrefabFullpath.Append(strPrefab);
    }

    public override void Initialize(string strPrefab, int initCount = NUM_OF_START_OBJECT)
    {
        base.Initialize(strPrefab, NUM_OF_START_OBJECT);

        _strPrefabName.Length = 0;
        _strPrefabName.Append(strPrefab);
        SetPrefabName(strPrefab);

        // Uses initCount; each new object kills itself in its own Initialize, and ResetToStart
        // then zeroes the live count.
        MakeObject(initCount);
        ResetToStart();
    }

    #region OVERRIDE

    public override void StartGame(bool inActiveUnit = true)
    {
        base.StartGame(inActiveUnit);

        for (int i = 0; i < _objectList.Count; ++i) {
			// With true, every pooled object gets StartGame, including inactive DEAD ones, which
			// stay DEAD because StartGame only promotes IDLE.
			if (inActiveUnit) {
				_objectList[i].StartGame();
			}
			else {
				if (_objectList[i].gameObject.activeInHierarchy) {
					_objectList[i].StartGame();
				}
			}
        }
    }
    public override void ResetToStart()
    {
        base.ResetToStart();
        // Stops coroutines running on this manager component, not on the pooled objects.
        StopAllCoroutines();
        _liveObjectCount = 0;

        for (int i = 0; i < _objectList.Count; ++i) {
            _objectList[i].KillObject();
        }
    }

    public override bool NoObjectLeft()
    {
        bool retValue = false;

        if (_liveObjectCount == 0) {
            retValue = true;
        }

        return retValue;
    }

		/// <summary>
		/// True only when every object is DIE or DEAD; it stops at the first other state, and an
		/// empty pool gives false.
		/// </summary>
		public bool NoObjectLeft_Ex()
		{
			bool retValue = false;

			for ( int i = 0; i < _objectList.Count; ++i ) {
				if( _objectList[i].state == ZObjectBase.eSTATE.DIE ||
					_objectList[i].state == ZObjectBase.eSTATE.DEAD ) {
					retValue = true;
				}
				else {
					retValue = false;
					break;
				}
			}

			return retValue;
		}
		#endregion

    /// <summary>
    /// Spawns like Spawn but does not raise _liveObjectCount.
    /// </summary>
    public void Spawn_EX(Vector3 position, int count, eSPAWNTYPE spawnType, object param)
    {
        base.Spawn(position, count, spawnType, param);

        CheckMakeCount(count);

        int curSpawnCount = 0;
        for (int i = 0; i < _objectList.Count; ++i) {
            if (_objectList[i].state == ZObjectBase.eSTATE.DEAD) {
                _objectList[i].Spawn(position, spawnType, param);
                ++curSpawnCount;

                // With 5 DEAD objects and count 2, the first two DEAD objects in list order are
                // spawned and the loop stops.
                if (curSpawnCount >= count) {
					break;
				}
			}
		}
	}

    public override void Spawn(Vector3 position, int count, eSPAWNTYPE spawnType, object param)
    {
        base.Spawn(position, count, spawnType, param);

        CheckMakeCount(count);

        int curSpawnCount = 0;
        for (int i = 0; i < _objectList.Count; ++i) {
            if (_objectList[i].state == ZObjectBase.eSTATE.DEAD) {
                _objectList[i].Spawn(position, spawnType, param);
                ++_liveObjectCount;
                ++curSpawnCount;

                if (curSpawnCount >= count) {
					break;
				}
			}
		}
	}
		
    public override void FrameUpdate()
    {
        base.FrameUpdate();
        {
            for (int i = 0; i < _objectList.Count; ++i) {
                // Only DEAD objects are skipped; DIE objects still update.
                if (_objectList[i].state != ZObjectBase.eSTATE.DEAD) {
                    _objectList[i].FrameUpdate();
                }
            }
        }
    }

    public override void KillAll()
    {
        base.KillAll();
        {
            // KillAll resets _liveObjectCount to zero.
            for (int i = 0; i < _objectList.Count; ++i) {
                // IsAlive is false for DIE, so DIE objects keep that state here while the count is
                // still zeroed.
                if (_objectList[i].IsAlive()) {
                    _objectList[i].KillObject();
                }
            }
            _liveObjectCount = 0;
        }
    }

	public override void KillObject_EX( ZObject oneObject )
	{
        base.KillObject(oneObject);

        if (oneObject.state != ZObjectBase.eSTATE.DEAD) {
            // The kill happens while the live count is not negative; this path does not lower it.
            if (_liveObjectCount >= 0) {
                oneObject.KillObject();
            } else {
                Debug.LogWarning(gameObject + " _liveObjectCount < 0");
            }
        }
    }

    public override void KillObject(ZObject oneObject)
    {
        base.KillObject(oneObject);

        if (oneObject.state != ZObjectBase.eSTATE.DEAD) {
            // The count is lowered only when above zero; at zero the object is not killed and a
            // warning is logged.
            if (_liveObjectCount > 0) {
                oneObject.KillObject();

                --_liveObjectCount;
            } else {
                Debug.LogWarning(gameObject + " _liveObjectCount < 0");
            }
        }
    }

    #region ZObjectManagerBase

    protected override void MakeObject(int count)
    {
        if (objectPrefab == null) {
            objectPrefab = (GameObject)Resources.Load(_strPrefabFullpath.ToString(), typeof(GameObject));
        }

        {
            GameObject go;
            ZObject zObject;
            for (int i = 0; i < count; ++i) {
                // Each clone is parented under the manager and must carry a ZObject component,
                // which is used without a null check.
                go = (GameObject)Instantiate(objectPrefab
                                            , Vector3.zero, Quaternion.identity);
                go.transform.parent = thisTransform;

                zObject = go.GetComponent<ZObject>();
                // The new object kills itself, so it joins the pool as a free DEAD slot.
                zObject.Initialize(this, null);

                _objectList.Add(zObject);
            }
        }
    }

    protected override void CheckMakeCount(int count)
    {
        // Free slots are the DEAD objects; with 3 DEAD objects, a request for 5 makes 2 more.
        int diffCount = 0;
        for (int i = 0; i < _objectList.Count; ++i) {
            if (_objectList[i].state == ZObjectBase.eSTATE.DEAD) {
                ++diffCount;
            }
        }

        if (count > diffCount) {
            int makeCount = count - diffCount;
            // Logs pool size before and after growth.
            Debug.LogWarning( gameObject.name + " BF makeObject: " + _objectList.Count );
            MakeObject(makeCount);

            Debug.LogWarning( gameObject.name + " AF makeObject: " + _objectList.Count );
        }
    }
    #endregion
    #endregion
}
