/*
 * Pooled object driven by its manager. Initialize stores the manager and kills the object, leaving
 * it inactive and DEAD. Spawn activates it at a position, resets its data and sets IDLE. StartGame
 * moves IDLE to MOVE, and FrameUpdate does nothing while DEAD.
 */
using UnityEngine;

public class ZObject : ZObjectBase
{
    #region BASE
    #region INIT & RESET
    public override void Initialize(ZObjectManagerBase myManager, string strPrefab)
    {
        base.Initialize(myManager, strPrefab);

        _myManager = myManager;
        // A new object starts DEAD and inactive, so the manager treats it as a free slot for
        // Spawn.
        KillObject();
    }

    public override void KillObject()
    {
        base.KillObject();

        // Writes the field directly, bypassing any override of the virtual state setter.
        _state = eSTATE.DEAD;

        gameObject.SetActive(false);
    }

    public override void ResetToStart()
    {
        base.ResetToStart();

        _state = eSTATE.DEAD;
    }
    #endregion

    public override void StartGame()
    {
        base.StartGame();

        // Goes through the state property, unlike the other lifecycle methods; objects in any
        // other state, such as DEAD ones, are left unchanged.
        if (state == eSTATE.IDLE) {
            state = eSTATE.MOVE;
        }
    }

    public override void Spawn(Vector3 position, eSPAWNTYPE spawnType, object param = null)
    {
        base.Spawn(position, spawnType, param);
        {
            // Activated before ResetData so the reset runs on an active object.
            gameObject.SetActive(true);
            thisTransform.position = position;
            ResetData();
            _state = eSTATE.IDLE;
        }
    }

    #region FrameUpdate
    public override void FrameUpdate()
    {
        base.FrameUpdate();

        // Every state except DEAD, including DIE, still gets the awake update.
        switch (_state) {
            case eSTATE.DEAD:
            break;

            default:
            FrameUpdate_Awake();
            break;
        }
    }
    public override void FrameUpdate_Awake()
    {
        base.FrameUpdate_Awake();
    }
    #endregion
    #endregion
}
