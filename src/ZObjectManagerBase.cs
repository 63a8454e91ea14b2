/*
 * Shared state and empty virtual members for object pools; ZObjectManager overrides them with the
 * real pooling behavior.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class ZObjectManagerBase : ZBase
{
    /// <summary>
    /// Default number of objects created at initialization.
    /// </summary>
    public const int NUM_OF_START_OBJECT = 10;

    /// <summary>
    /// Kept by subclasses as the number of spawned objects not yet killed.
    /// </summary>
    protected int _liveObjectCount;

    protected StringBuilder _strPrefabName = new StringBuilder();
    protected StringBuilder _strPrefabFullpath = new StringBuilder();

    /// <summary>
    /// Pooled objects are reused through their state and are not removed from this list.
    /// </summary>
    protected List<ZObject> _objectList = new List<ZObject>();

    #region INIT & RESET
    public virtual void Initialize(string strPrefab, int initCount = NUM_OF_START_OBJECT)
    {
    }
    public virtual void ResetToStart()
    {
    }
    #endregion

    public virtual bool NoObjectLeft()
    {
        return false;
    }

    public virtual void StartGame(bool inActiveUnit = true)
    {

    }

    public virtual void Spawn(Vector3 position, int count, eSPAWNTYPE spawnType, object param)
    {
    }

    #region FrameUpdate
    public virtual void FrameUpdate()
    {
    }

    public virtual void KillAll()
    {

    }

    public virtual void KillObject(ZObject oneObject)
    {

    }

	public virtual void KillObject_EX( ZObject oneObject )
	{ 
	}
    #endregion

    #region ZObjectManagerBase

    protected virtual void MakeObject(int count)
    {

    }

    protected virtual void CheckMakeCount(int count)
    {

    }
    #endregion
}
