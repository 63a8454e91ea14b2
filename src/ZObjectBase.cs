/*
 * Base for pooled game objects: a state enum with a virtual accessor, empty virtual lifecycle
 * hooks for subclasses, and position helpers built on ZBase's thisTransform.
 */
using UnityEngine;

public class ZObjectBase : ZBase{ 
    public enum eSTATE { DEAD, IDLE, MOVE, ATTACK, DIE, MAX }

    protected eSTATE _state;
    /// <summary>
    /// Virtual, so subclasses can react to state changes; writes to _state skip it.
    /// </summary>
    public virtual eSTATE state 
    {
        get
        {
            return _state;
        }
        set
        {
            _state = value;
        }
    }

    public bool IsAlive()
    {
        // IDLE, MOVE and ATTACK count as alive; DIE and DEAD do not.
        return (state != eSTATE.DIE) && (state != eSTATE.DEAD);
    }

    public virtual void ResetData() { }

    /// <summary>
    /// Set by subclasses in Initialize.
    /// </summary>
    protected ZObjectManagerBase _myManager;

    #region INIT & RESET
    public virtual void Initialize( ZObjectManagerBase myManager, string strPrefab )
	{ 	
    }

    public virtual void KillObject()
	{
	}

	public virtual void ResetToStart()
	{
	}
	#endregion

	public virtual void StartGame()
	{
	}

	public virtual void Spawn( Vector3 position, eSPAWNTYPE spawnType, object param = null)
	{ 
    }

	#region FrameUpdate
	public virtual void FrameUpdate()
	{
	}

	public virtual void FrameUpdate_Awake()
	{
	}
	#endregion

	#region INTERACTION

	public virtual void OnClick()
	{

	}

    #region STATE & TRANSFORM
    public void SetPosition(Vector3 newPosition)	
	{
		thisTransform.position = newPosition;
	}	

	public Vector3 GetPosition()
	{
		return thisTransform.position;
	}

	public Transform GetTransform()
	{
		return thisTransform;
	}
    #endregion
	#endregion
}
