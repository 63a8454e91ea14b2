/*
 * Pooled effect that plays the Animator state named after its FX type and returns to its manager
 * when done. The plain spawn route sets facing from the pool's flag and may schedule its own end
 * from a loop time. The delegate route stores a callback, and the follow route tracks a unit in
 * LateUpdate until AnimationDone runs. Subclasses add motion: Mage01 runs its callback at once,
 * Mage04 sways side to side, and Mage05 flies to a target and then spawns MAGE_05_02.
 */
using UnityEngine;

///////////////////////////////////////////////////////
// FxObject Class
///////////////////////////////////////////////////////
public class FxObject : ZObject
{
    public OnVoidDelegate doneDelegate;
    public FxObjManager fxObjectManager;

    public FX fxType;
    /// <summary>
    /// Cached name of fxType, used as the Animator state name on every spawn.
    /// </summary>
    string strFxType;

    // FX 가 따라다니는 기능을 위한 것. - 2013-08-13
    private GameObject followOjbect;
    private Transform targetTransform;
    private Vector3 initFollowGap;
    private bool isFollowing;

    // Animator 변경으로 인한 수정
    private Animator anim;
    public override void Awake()
    {
        base.Awake();
        anim = GetComponent<Animator>();
    }

    #region PUBLIC_FUNCTION
    public void SetType(FX newType)
    {
        fxType = newType;
        strFxType = fxType.ToString();
    }

    // 유닛에 붙어있는 FX.
    public void SpawnWithFollowObject(Vector3 position, FX fxType, float looptime, Unit followObject)
    {
        base.Spawn(position, eSPAWNTYPE.DEFAULT);

        // Records a gap to the unit from the position set by the spawn just above; LateUpdate uses
        // this gap to reposition the object.
        SetFollowObject(followObject.gameObject);
        isFollowing = true;

        // Animation 설정.
        anim.Play(strFxType);

        // With a loop time of zero or less, no end is scheduled here.
        if (looptime > 0f)
        {
            Invoke("AnimationDone", looptime);
        }
    }


    public virtual void Spawn(Vector3 position, OnVoidDelegate doneDelegate_)
    {
        doneDelegate = doneDelegate_;
        base.Spawn(position, eSPAWNTYPE.DEFAULT);

        // Animation 설정.
        anim.Play(strFxType); 
    }

    public override void Spawn(Vector3 position, eSPAWNTYPE spawnType, object param = null)
    {
        if (fxObjectManager == null)
        {
            fxObjectManager = GetComponentInParent<FxObjManager>();
        }
        base.Spawn(position, spawnType, param);

        // Animation 설정.
        anim.Play(strFxType); 

        float looptime = 0.0f;

        switch (fxType)
        {
            case FX.MAGE_04:
            case FX.HERO_ARCHER_03_01:
            case FX.HERO_MAGE_03:
                // Unboxes the loop time that FxManager.Spawn boxed. A null param would throw here,
                // so these types need their own case there.
                looptime = (float)param;
                ZDebug.Assert(looptime != 0.0f);
                Invoke("AnimationDone", looptime);
                break;

            case FX.WARRIOR_04:
            case FX.KNIGHT_05:
                ZDebug.Assert(false, "Use SpawnWithFollowObject");
                break;

            default:
                break;
        }

        // 방향에 따라서 달리 핕 인디 하는 - 2014-05-12
        if (fxObjectManager.iamLeft == true)
        {
            // A negative X scale mirrors the effect. The else branch restores Vector3.one because
            // a pooled object keeps the scale from its previous spawn.
            Vector3 scale = Vector3.one;
            scale.x = scale.x * -1.0f;
            thisTransform.localScale = scale;
        }
        else
        {
            thisTransform.localScale = Vector3.one;
        }
    }
    #endregion

    /// <summary>
    /// Called by name through Invoke, so renaming it stops timed effects from ending. It clears the
    /// follow state before handing the object back to its pool.
    /// </summary>
    void AnimationDone()
    {
        followOjbect = null;
        isFollowing = false;

        _myManager.KillObject(this);
    }

    // 유닛의 구현부분을 재활용. - 2013-08-13
    void SetFollowObject(GameObject target)
    {
        followOjbect = target;
        targetTransform = followOjbect.transform;
        initFollowGap = targetTransform.position - thisTransform.position;
    }

    /// <summary>
    /// Runs after every Update, so it uses where the target ended up this frame.
    /// </summary>
    void LateUpdate()
    {
        if (isFollowing == true && followOjbect != null)
        {
            Vector3 newPosition = initFollowGap + targetTransform.position;

            thisTransform.position = newPosition;
        }
    }

    /// <summary>
    /// Drops the callback so that a reused instance never fires a delegate from an earlier spawn.
    /// </summary>
    public override void KillObject()
    {
        base.KillObject();
        doneDelegate = null;
    }
}

///////////////////////////////////////////////////////
// FxObject_Mage01 Class
///////////////////////////////////////////////////////
public class FxObject_Mage01 : FxObject
{
    Vector3 dest;

    #region PUBLIC_FUNCTION
    public override void Spawn(Vector3 position, OnVoidDelegate doneDelegate_)
    {
        dest = position;
        base.Spawn(position, doneDelegate_);

        GS.m.fxTempObject = this;

        // Runs the callback right after spawning; a null doneDelegate_ throws here.
        doneDelegate(); // 잠시 작동시킴.
    }
    #endregion
}

///////////////////////////////////////////////////////
// FxObject_Mage04 Class
///////////////////////////////////////////////////////
public class FxObject_Mage04 : FxObject
{
    const float MOVE_TIME = 0.5f;

    bool isLeft = false;
    float moveCount = 0.0f;

    #region UNITY_FUNCTION
    public override void FrameUpdate_Awake()
    {
        base.FrameUpdate_Awake();

        if (isLeft == true)
        {
            thisTransform.Translate(Vector3.left * GS.m.gameManager.amtToMove);
        }
        else
        {
            thisTransform.Translate(Vector3.right * GS.m.gameManager.amtToMove);
        }

        // The counter is checked before it is advanced, so each leg lasts a little over MOVE_TIME.
        // Example: with 0.1 s frames, the first flip comes after the seventh frame's move.
        if (moveCount > MOVE_TIME)
        {
            moveCount = 0f;
            isLeft = !isLeft;
        }
        moveCount += GS.m.gameManager.deltaTime;
    }
    #endregion
}

///////////////////////////////////////////////////////
// FxObject_Mage05 Class
///////////////////////////////////////////////////////
public class FxObject_Mage05 : FxObject
{
    Vector3 dest;
    Vector3 startAdder = new Vector3(-3f, 5f, 0f);

    #region PUBLIC_FUNCTION
    public override void Spawn(Vector3 position, OnVoidDelegate doneDelegate_)
    {
        dest = position;

        // Starts 3 units left of the target at a fixed height of 5, not 5 above it. Example:
        // target (4, 1, 0) gives start (1, 5, 0).
        Vector3 start = new Vector3(dest.x + startAdder.x, startAdder.y, dest.z);
        base.Spawn(start, doneDelegate_);

        Debug.LogError("START: " + start + "->" + dest);
    }

    
    #endregion

    #region UNITY_FUNCTION
    public override void FrameUpdate_Awake()
    {
        base.FrameUpdate_Awake();

        // Moves at 20 times the game's per-frame move amount; MoveTowards never passes dest.
        Vector3 newPos = Vector3.MoveTowards(thisTransform.position, dest, GS.m.gameManager.amtToMove * 20f);
        thisTransform.position = newPos;

        float dist = Vector3.Distance(thisTransform.position, dest);
        // Within 0.1 of the target, the callback fires once, the impact effect spawns there, and
        // the object returns to its pool.
        if (dist < 0.1f)
        {
            if (doneDelegate != null)
            {
                doneDelegate();
            }

            doneDelegate = null;

            GS.m.fxManager.Spawn(thisTransform.position, FX.MAGE_05_02);
            _myManager.KillObject(this);
        }
    }
    #endregion
}
