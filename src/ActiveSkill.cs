/*
 * Base class for hero active skills. SpawnSkill runs ActivateSkill only on the component whose
 * skillIndex matches the requested number. Each subclass sets skillIndex in Awake, fills the
 * shared hit buffer and target lists in its own search method, and starts ActiveSkill_Start, which
 * first waits out a real-time pause.
 */
using Pathfinding;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActiveSkill : ZObject
{       
    public int myIndex = 0;

    protected Unit myUnit = null;                

    private Squad _mySquad = null;
    /// <summary>
    /// Reads myUnit.mySquad on first use and caches it, so Awake must have set myUnit before this
    /// runs; while the unit has no squad, every read asks again.
    /// </summary>
    protected Squad mySquad
    {
        get
        {
            if (_mySquad == null)
            {
                _mySquad = myUnit.mySquad;
            }

            return _mySquad;
        }

        set
        {
            _mySquad = value;
        }
    }        

    public bool isActivateActiveSkill = false;

    public int skillIndex = 0;

    public SkillData activeSkillData;

    /// <summary>
    /// Shared buffer for OverlapCircleNonAlloc; a single query keeps at most 50 colliders and drops
    /// any beyond that.
    /// </summary>
    protected Collider2D[] _targetHits = new Collider2D[50];

    protected List<Unit> _targetEnemyList = new List<Unit>();

    protected List<Squad> activeTargets = new List<Squad>();

    public override void Awake()
    {
        base.Awake();

        myUnit = GetComponent<Unit>();
    }    

    /// <summary>
    /// The flag is true only during the synchronous ActivateSkill call, so coroutines that call
    /// starts run after it is false again.
    /// </summary>
    public virtual bool SpawnSkill(int whatSKill, bool isPVPEnemy)
    {
        bool result = false;

        if (skillIndex == whatSKill)
        {
            isActivateActiveSkill = true;

            result = ActivateSkill(isPVPEnemy);

            isActivateActiveSkill = false;
        }        

        return result;
    }   
    
    protected virtual void UpdateActiveSkillEnemy(Vector3 center, float radius)
    {
                
    }

    protected virtual IEnumerator ActiveSkill_Start()
    {
        yield return StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));        
    }

    protected IEnumerator PauseWait(float pauseTime)
    {
        // Measured in real time, so the wait still ends on schedule when Time.timeScale slows or
        // stops the game.
        float pauseEndTime = Time.realtimeSinceStartup + pauseTime;

        while (Time.realtimeSinceStartup < pauseEndTime)
        {            
            yield return null;
        }
    }

    public virtual bool ActivateSkill(bool isPVPEnemy)
    {        
        PlayActiveAnimation();

        GS.m.gameLayer.activeSkillGlow.Spawn(mySquad.GetLeaderPosition(), eSPAWNTYPE.DEFAULT, null);

        return false;
    }

    protected void PlayActiveAnimation()
    {
        myUnit.SkillAnimationPlay(myIndex);
    }
}
