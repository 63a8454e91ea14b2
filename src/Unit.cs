/*
 * Moves and fights one soldier of a squad in a Unity 2D battle. The unit at index 0 leads: it
 * pathfinds with the Pathfinding Seeker toward the far scouting edge, locks on to enemy squads and
 * switches between MOVE and ATTACK, while the other units follow a jittered formation offset
 * around it. FrameUpdate_Awake is the per-frame entry point and dispatches on the state property.
 * The state setter cancels pending Invokes, starts staggered animations and copies the leader's
 * state to the squad. HP, conditions and obstacle flags live on the shared Squad, so all its units
 * read the same values. SetPreInitData must run before Initialize, which reads myIndex, and
 * Initialize before Spawn, which reads activeSkillList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pathfinding;

public class Unit : ZObject
{		
	/// <summary>
	/// Hides the base LONG_DISTANCE with its own static value. FrameUpdate_MovingLeader uses it as
	/// the lock-on search radius once scouting has ended.
	/// </summary>
	public new static int LONG_DISTANCE = 100;
    /// <summary>
    /// Size of the _targetHits buffer, so an overlap query reports at most 50 colliders.
    /// </summary>
    public const int MAX_TARGET_HIT = 50;
	/// <summary>
	/// Spawn sets approchSpeed to currentSpeed times this value. A currentSpeed of 1.5 gives 4.5.
	/// </summary>
	public const float APPROCH_SPEED_MULTIPLYER = 3f;
	/// <summary>
	/// Diagonal offset of followers 1 to 4 from the squad centre in GetInitPosition.
	/// </summary>
	public const float MIN_UNIT_DISTANCE = 0.25f;
	public const float MAX_RAND_GAP = 0.25f;
	/// <summary>
	/// MovePathPosition moves on to the next waypoint once the unit is closer than this.
	/// </summary>
	public const float PATHFIND_UNIT_DISTANCE = 0.6f;
	/// <summary>
	/// A unit closer than this to its target stops approaching. FrameUpdate_AttackApproch and
	/// ApprochToTarget both use it.
	/// </summary>
	public const float ATTACKABLE_UNIT_DISTANCE = 0.75f;
	private const float DIE_FINAL_TIME = 2f;
	/// <summary>
	/// SpeedController picks a follower's speed within plus or minus this amount of the leader's
	/// speed.
	/// </summary>
	private const float AKWARD_SPEED_GAP = 0.25f;
	/// <summary>
	/// Seconds between SpeedController re-rolls.
	/// </summary>
	private const float AKWARD_WALKER_TIME = 1f;
	
	/// <summary>
	/// Indexed by the integer value of eSTATE, so the order of this array must match that enum.
	/// </summary>
	private static string[] STR_ANIMATION =		{"dead", "idle", "move", "attack", "die"};
	private static string[] STR_ANIMATION_ACTIVE =	{"active1", "active2"};
	/// <summary>
	/// Added to sortingOrder while the skill effect is shown, which puts allied units in front of
	/// ordinary units.
	/// </summary>
	private static int SKILL_FX_Z = 1000;

	public delegate void MoveIgnoreDelegate();
	
	public eUNIT unitType = eUNIT.MAX;

    protected bool isApprochUnit = true;
    public bool findEnemyAI = false;    //NPC위치재조정 정찰(최초)위치에 도달했는지 체크.
    /// <summary>
    /// Filled by UpdateActiveSkillEnemy with one entry, which may be null when no enemy was found.
    /// </summary>
    protected List<Unit> _targetEnemyList = new List<Unit>();
    protected List<Squad> activeTargets = new List<Squad>();

    protected bool isAttacking = false;
    public bool isApproching = false;
    public bool isApprochingOnceDone = false;

    public DashAnimation dashAnimation = null;
	
	protected string strFindTag = GameManager.STR_TAG_ENEMY;
    public int myAllyLayerMask = 1;
    public int myEnemyLayerMask = 1;

    protected Seeker pathSeeker = null;
    protected Path path = null;
    protected int currentWayPoint = 0;

    /// <summary>
    /// Index 0 is the squad leader. SetPreInitData sets isLeader for it, and Initialize gives only
    /// it the hit buffer and the heavy mass.
    /// </summary>
    public int myIndex = -1;
    /// <summary>
    /// Index of the enemy unit this unit aims at. Entering ATTACK sets it to myIndex, and
    /// UpdateTargetIndex moves it down past dead units.
    /// </summary>
    public int targetIndex = -1;

    protected ActiveSkill[] activeSkillList;
    protected int _targetHitCount = 0;
    /// <summary>
    /// Allocated in Initialize only for myIndex 0. GetTargetEnemy and GetBushTargetEnemy write into
    /// it.
    /// </summary>
    protected Collider2D[] _targetHits = null;

	/// <summary>
	/// Seconds between regular swings. Initialize derives attackOnePeriod as one fifth of it.
	/// </summary>
	protected float ATTACK_CYCLE_TIME = 1f;
	protected float attackOnePeriod = 0.2f;
	protected float attackStartGap = 0.2f;

    [System.NonSerialized]
    public float colliderRadius = 0.15f;
    public float vision = 1f;
    public float currentSpeed = 1f;
    public float approchSpeed = 1f;
    public float currentSpeed2x = 1f;
    public float approchSpeed2x = 1f;
    public SpriteRenderer unitSprite = null;
	protected Vector3 initScale = Vector3.one;

    private SpriteRenderer[] spriteRenderers = null;
    protected bool isLeft = true;

    public Squad mySquad = null;
    protected Unit unitLeader = null;

    public eSQUADTYPE squadType = eSQUADTYPE.WARRIOR;
    public eSQUAD squadClass = eSQUAD.MAX;

	/// <summary>
	/// Delay before the next swing. StartAnimationAttack sets it to attackStartGap, and
	/// FrameUpdate_Attack uses it once for the first swing and then clears it.
	/// </summary>
	protected float attackStartGapAdder = 0f;
    public bool isLeader = false;

    private Transform leaderTransform = null;
    private Vector3 initLeaderDistance;
	protected Vector3 initLocalPosition;
	
	public Animator anim = null;
    private bool isCollision = false;
    protected bool useActiveSkill = false;
    public bool isSTALWART;
    public Transform transformSTALWART = null;
    protected bool isCarriage = false;

    private bool beforeDieFlag = false;

    public int skillfxBuffZ = 0;
    /// <summary>
    /// Scales the formation offset in FrameUpdate_MovingOther. SpeedController re-rolls it between
    /// 1 and 1.5.
    /// </summary>
    private float formationStretch = 1f;
	
	private GameObject ghostAnim = null;
	private GameObject ghostPosition = null;

	/// <summary>
	/// Delay StartAnimation waits before playing a clip, so the units of a squad do not animate in
	/// lockstep.
	/// </summary>
	private float animationWaitTime;
	/// <summary>
	/// Knock-back end point set by BeforeDieAnimation. FrameUpdate_Awake pins the unit there while
	/// dead.
	/// </summary>
	private Vector2 deadPosition;

    public override eSTATE state
    {
        get { return _state; }
        set
        {
            // Setting the same state again does nothing, so repeated assignments each frame do not
            // restart animations or sounds.
            if (_state != value)
            {
                // Pending Invokes such as a scheduled Attack are dropped on every change. The
                // exception is a change away from DIE, which leaves its Invokes running.
                if (_state != eSTATE.DIE)
                    CancelInvoke();
                
                if (isLeader && _state == eSTATE.MOVE)
                {
                    CancelInvoke("PlayMoveSound");
                } 

                animationWaitTime = 0f;

                _state = value;
                isAttacking = false;

                // Followers get a random delay of 0 to attackOnePeriod (0.2 s by default). The
                // leader always starts its animation at once.
                if (myIndex != 0)
                {
                    animationWaitTime = Random.Range(0f, attackOnePeriod);  //애니메이션 늦는 유닛들 방지
                }
                
                switch (_state)
                {
                    case eSTATE.IDLE:
                        AnimationPlay(_state);
                        break;
                    case eSTATE.MOVE:
                        AnimationPlay(_state);
                        InvokeRepeating("PlayMoveSound", Random.Range(0f, 1f), 1f);
                        break;
                    // ATTACK starts no animation here. The squad first approaches, and
                    // FrameUpdate_AttackApproch later calls StartAnimationAttack.
                    case eSTATE.ATTACK:
                        mySquad.SetApproching(true);
                        dashAnimation.Spawn();
                        targetIndex = myIndex;
                        break;
                    case eSTATE.DIE:
                        StopAllCoroutines();
                        CancelInvoke();

						// beforeDieFlag keeps a repeated death from starting a second knock-back.
						// AnimationDone_DieFinal clears it again.
						if (!beforeDieFlag) {
							beforeDieFlag = true;
                        	StartCoroutine(BeforeDieAnimation(0.2f, 1.3f, thisTransform.position));
						}
                        break;
					default: 
						break;
                }

                // Only a living leader pushes its state to the squad, so followers changing state
                // never change the squad's state.
                if (isLeader && mySquad != null && IsAlive())
                    mySquad.state = _state;
            }
        }
    }

    /// <summary>
    /// Tints the unit red and slides it moveDistance along x over timeToMove seconds. Passed 0.2
    /// and 1.3, a unit facing left (isLeft) at x=2 ends at x=3.3, opposite its facing. It also
    /// creates the ghostPosition object that AnimationDone_DieFinal later needs.
    /// </summary>
    IEnumerator BeforeDieAnimation(float timeToMove, float moveDistance, Vector3 lastPosition)
    {
		float time = 0f;
		
		ghostPosition = new GameObject("ghostPosition");
		ghostPosition.transform.parent = transform;
		SetColor(Color.red);
		
        Vector3 targetPos = lastPosition;
        targetPos.z = 0f;

        if (isLeft)
            targetPos.x += moveDistance;
        else
            targetPos.x -= moveDistance;

        deadPosition = targetPos;

		if (!isCarriage)
		{
			//hit남김 날아가기
			while (time < 1f)
			{
				// Dividing by timeToMove turns elapsed seconds into a 0..1 fraction for Lerp. With
				// 0.2 s, one 0.05 s frame adds 0.25.
				time += (Time.deltaTime / timeToMove);
	            thisTransform.position = Vector3.Lerp(lastPosition, targetPos, time);

	            yield return null;
			}
		}
		else
		{
			//bosscart 예외처리
			if (GS.m.bossCartRhinoAnim != null)
				GS.m.bossCartRhinoAnim.Play("die");
		}

        SetColor(Color.white);

		// Plays the clip for the current state, which is DIE when this runs from the setter.
		if (anim != null)
			anim.Play(STR_ANIMATION[(int)_state]);
    }

    public void SkillAnimationPlay(int activeIndex)
    {
        anim.Play(STR_ANIMATION_ACTIVE[activeIndex]);
    }

    /// <summary>
    /// Returns to the squad's state clip after an active-skill clip, not to this unit's own state.
    /// </summary>
    public void AnimationDone_Active1()
    {
        anim.Play(STR_ANIMATION[(int)mySquad.state]);
    }

    public void AnimationDone_Active2()
    {
        anim.Play(STR_ANIMATION[(int)mySquad.state]);
    }

    public Vector3 GetLeaderPosition()
    {
        return mySquad.GetLeaderPosition();
    }

    public void AnimationPlay(eSTATE aniState)
    {
        // Stops any delayed clip still pending, so only the latest request plays.
        if(StartAnimation_Routine != null)
			StopCoroutine(StartAnimation_Routine);
		// Delays above one second are discarded and the clip plays at once.
		if (animationWaitTime > 1f)
		{
			animationWaitTime = 0f;
		}
		// StartCoroutine cannot run on an inactive GameObject, so inactive units skip the clip
		// entirely.
		if (gameObject.activeInHierarchy)
		{
			StartAnimation_Routine = StartAnimation(STR_ANIMATION[(int)aniState]);
			StartCoroutine(StartAnimation_Routine);
		}
    }

	IEnumerator StartAnimation_Routine = null;
    IEnumerator StartAnimation(string strClip)
    {
        yield return new WaitForSeconds(animationWaitTime);

        anim.Play(strClip);
    }

    public void AnimationDone_Die()
    {
        StartCoroutine(AnimationDone_DieFinal());
    }

    /// <summary>
    /// Waits a frame, then spawns the ghost 0.3 above the body. After 1 s it shows the ghost and
    /// fades the sprite alpha from 1 to 0 over DIE_FINAL_TIME (hero bosses keep their sprite). It
    /// waits another DIE_FINAL_TIME, removes the ghost and the object, and the leader asks the
    /// squad to remove its GameObject.
    /// </summary>
    IEnumerator AnimationDone_DieFinal()
    {
		yield return new WaitForEndOfFrame();
        Vector3 tempPos = transform.position;
        tempPos.y += 0.3f;

        ghostPosition.transform.position = tempPos;

        ghostAnim = NGUITools.AddChild(ghostPosition, GS.m.ghostAnimationObject);

        yield return new WaitForSeconds(1f);
		
		ghostAnim.SetActive(true);

		if (!DataInfo.IsHeroBoss(unitType) && unitSprite != null)
		{
			Color colorTo = unitSprite.color;
			colorTo.a = 1f;
	        float time = 0f;
	        while (time < 1f)
	        {
	            // With DIE_FINAL_TIME 2, each second of play removes half the alpha.
	            time += (Time.deltaTime / DIE_FINAL_TIME);
	            colorTo.a = 1f - time;
	            unitSprite.color = colorTo;
				
	            yield return null;
	        }
		}

        yield return new WaitForSeconds(DIE_FINAL_TIME);

        DestroyImmediate(ghostPosition);



        KillObject();

        if (isLeader)
            mySquad.RequestToKill(gameObject);
		// Cleared last so a unit reused from the pool can run the death sequence again.
		beforeDieFlag = false;
    }

    void PlayMoveSound()
    {
        if (isLeader)
        {
            // Picks one of the first four SOUNDTYPE values at random. Only the leader plays
            // sounds, so a squad makes one step sound per second.
            GS.m.soundManager.PlayEffectByType((SOUNDTYPE)UnityEngine.Random.Range(0, 4));
        }
    }
	
	/// <summary>
	/// Gives this unit's staggered attackStartGap both to the animation delay and to the first
	/// swing, keeping the animation and the damage in step.
	/// </summary>
	public void StartAnimationAttack()
	{
		attackStartGapAdder = attackStartGap;
		animationWaitTime = attackStartGap;
		
		if(this.gameObject.activeInHierarchy)
			AnimationPlay(eSTATE.ATTACK);
	}

    void Start()
    {
        if (anim == null)
            anim = GetComponentInChildren<Animator>();
		
    	// The true argument includes inactive children, so renderers that are switched on later
    	// also get tinted and sorted.
    	spriteRenderers = GetComponentsInChildren<SpriteRenderer>(true);
		
		if (!DataInfo.IsHeroBoss(unitType))
		{
	        // Prefers the child renderer named "Unit" and falls back to the first renderer found.
	        // Hero bosses keep unitSprite as assigned, which AnimationDone_DieFinal also checks.
	        if (unitSprite == null)
	        {
	            for (int i = 0; i < spriteRenderers.Length; i++)
	            {
	                if (spriteRenderers[i].name == "Unit")
	                {
	                    unitSprite = spriteRenderers[i];
	                    break;
	                }
	            }
	        }

	        if (unitSprite == null && spriteRenderers.Length > 0)
	        {
	            unitSprite = spriteRenderers[0];
	        }
		}
			
		// Followers keep the Animator off for attackStartGap seconds so their idle cycles start
		// out of phase with the leader's.
		if (myIndex > 0) {
			StartCoroutine("InitAnimation");
		}
    }
	
	IEnumerator InitAnimation()
	{
		anim.enabled = false;
		yield return new WaitForSeconds(attackStartGap);
		anim.enabled = true;
		animationWaitTime = 0f;
		// DEAD is mapped to the idle clip as well.
		if (state == Unit.eSTATE.IDLE || state == Unit.eSTATE.DEAD)
		{
			AnimationPlay(eSTATE.IDLE);
		}
		else
		{
			AnimationPlay(state);
		}
	}

    /// <summary>
    /// The leader is passed by ref and stored for GetLeader. Index 0 makes this unit the leader.
    /// </summary>
    public virtual void SetPreInitData(int newIndex, ref Unit leader)
    {
        unitLeader = leader;
        myIndex = newIndex;

        if (myIndex == 0)
        {
            isLeader = true;
        }
    }

    /// <summary>
    /// Puts speeds back to 1, facing to left and scale to initScale. Spawn later overwrites the
    /// speeds from squad data.
    /// </summary>
    public override void ResetData()
    {
        findEnemyAI = false;
        vision = 1f;
        currentSpeed = 1f;
        approchSpeed = currentSpeed;
        currentSpeed2x = currentSpeed;
        approchSpeed2x = currentSpeed;
		isLeft = true;
        thisTransform.localScale = initScale;
        isSTALWART = false;
        useActiveSkill = false;
    }

	/// <summary>
	/// Returns pos for index 0 and any index above 4. Indexes 1 to 4 go to the four diagonal
	/// corners. Index 2 with pos (0,0) gives (0.25,-0.25).
	/// </summary>
	public static Vector3 GetInitPosition(int index, Vector3 pos)
	{
		Vector3 leftBottom = pos;
		switch (index)
		{
		case 0:
			break;
		case 1:
			leftBottom.x += MIN_UNIT_DISTANCE;
			leftBottom.y += MIN_UNIT_DISTANCE;
			break;
		case 2:
			leftBottom.x += MIN_UNIT_DISTANCE;
			leftBottom.y -= MIN_UNIT_DISTANCE;
			break;
		case 3:
			leftBottom.x -= MIN_UNIT_DISTANCE;
			leftBottom.y += MIN_UNIT_DISTANCE;
			break;
		case 4:
			leftBottom.x -= MIN_UNIT_DISTANCE;
			leftBottom.y -= MIN_UNIT_DISTANCE;
			break;
		default:
			break;
		}
		return leftBottom;
	}

    public override void Initialize(ZObjectManagerBase myManager, string strPrefab)
    {
        base.Initialize(myManager, strPrefab);

        // The leader gets a large mass so that followers pushing into it do not move it, plus the
        // hit buffer for target searches.
        if (myIndex == 0)
        {
            rigidbody2D.mass = 1000f;
            _targetHits = new Collider2D[MAX_TARGET_HIT];
        }

		attackOnePeriod = ATTACK_CYCLE_TIME / 5;
        // Each index starts its attack later. With ATTACK_CYCLE_TIME 1, index 3 waits between 0.6
        // and 0.8 s.
        attackStartGap = attackOnePeriod * (float)myIndex + UnityEngine.Random.Range(0f, attackOnePeriod);

        // Assumes the collider is a CircleCollider2D. The cast throws for any other shape.
        colliderRadius = ((CircleCollider2D)collider2D).radius;

        pathSeeker = GetComponent<Seeker>();

        if (pathSeeker == null)
        {
            pathSeeker = gameObject.AddComponent<Seeker>();
            Debug.Log("Added Seeker. CHECK: " + mySquad.GetSquad());
        }

        pathSeeker.drawGizmos = true;

        if (dashAnimation == null)
        {
            GameObject dashObject = ZUtil.MakePrefabObject("prefab/DashAnim", thisTransform);
            dashAnimation = dashObject.GetComponent<DashAnimation>();
            Vector3 pos = thisTransform.position;
            pos.x = 0.3f;
            pos.y = 0.1f;
            dashAnimation.thisTransform.localPosition = pos;
            
            // These two squads get a dash effect twice the normal size.
            if (mySquad.gameObject.name == "Squad_prefab/HeroWARRIOR4" || mySquad.gameObject.name == "Squad_prefab/BossWARRIOR_04")
            {
                dashAnimation.thisTransform.localScale = Vector3.one * 2f;
            }
            
            dashAnimation.Initialize(null, null);
        }

        activeSkillList = GetComponentsInChildren<ActiveSkill>(true);
    }

    public void UpdatePath()
    {
        if (mySquad.attackSquad != null)
        {
            FindPath(mySquad.attackSquad.GetLeaderPosition());
        }
    }

    /// <summary>
    /// Until scouting has ended, the given target is ignored. The unit heads for the horizontal
    /// find limit at its own height instead: allies toward +x and enemies toward -x.
    /// </summary>
    public void FindNewPath(Vector3 to)
    {
        Vector3 newTo = to;

        if (!findEnemyAI)
        {
            newTo = new Vector3(GS.m.zCamera.aspectFindLimitSize.x, GetPosition().y, 0f);
            
            if (IamEnemy())
                newTo.x = -GS.m.zCamera.aspectFindLimitSize.x;
        }

        if (path != null)
        {
            path.Reset();
        }

        FindPath(newTo);
    }
    
    protected void FindPath(Vector3 to)
    {
        to.z = 0f;

        // The Seeker is busy, so this request is dropped. isPathFollowWait is cleared so
        // ApprochToTarget can ask again on a later frame.
        if (pathSeeker != null && !pathSeeker.IsDone())
        {
            if (!IamEnemy())
            {
            	Debug.Log("ESQUAD : "+mySquad.squadInfo.squad);
                Debug.Log("GetPosition() : " + GetPosition());
                Debug.Log("to : " + to);
            }
            Debug.Log("!pathSeeker.IsDone()");
            isPathFollowWait = false;
            return;
        }

        // Restarts waypoint following at the first point. OnPathComplete then arrives through the
        // Seeker callback.
        currentWayPoint = 0;
        pathSeeker.StartPath(GetPosition(), to, OnPathComplete);
    }

    bool foundFirstPath = false;

    /// <summary>
    /// A failed path leaves the old path in place but still marks foundFirstPath. This lets
    /// MoveScoutPosition end scouting once nothing is left to follow.
    /// </summary>
    public void OnPathComplete(Path p)
    {
        if (p.error == false)
        {
            isPathFollowWait = false;
            path = p;

            // For an ignore-unit move, the path is now ready, so the unit switches to the fixed
            // ignore speed. It also stops SpeedController's jitter and starts moving.
            if (ignoreUnit)
            {
                currentSpeed = ignoreSpeed;
                stopSpeedController = true;
            	
                if (IsAlive())
                    state = ZObjectBase.eSTATE.MOVE;
            }
        }

        foundFirstPath = true;
        isPathFollowWait = false;
    }

    MoveIgnoreDelegate moveIgnoreCallback = null;

    float unitGap = 0f;
    bool stopSpeedController = false;
    bool ignoreUnit = false;
    float ignoreSpeed = 0f;
    float baseUnitSpeed = 0f;

    /// <summary>
    /// Sends the unit to a point at speed 5, or at its spawn-time speed when baseSpeed is true.
    /// MovePathPosition calls the callback when the path runs out and then restores the speed.
    /// </summary>
    public void MoveIgnoreUnit(Vector3 targetUnit, MoveIgnoreDelegate callback, bool baseSpeed = false)
    {
        targetUnit.z = 0f;

        if (IsAlive())
        {
            if (baseSpeed)
            {
                ignoreSpeed = baseUnitSpeed;
            }
            else
            {
                ignoreSpeed = 5f;
            }

            moveIgnoreCallback = callback;

            ignoreUnit = true;
            FindPath(targetUnit);
        }
    }
    
    IEnumerator SpeedController()
    {
        while (IsAlive())
        {
            if (!stopSpeedController)
            {
                // Followers drift around the leader's current speed. A leader at 1.5 gives a
                // follower between 1.25 and 1.75, re-rolled every AKWARD_WALKER_TIME seconds.
                float moveSpeed = GetLeader().currentSpeed;
                currentSpeed = Random.Range(moveSpeed - AKWARD_SPEED_GAP, moveSpeed + AKWARD_SPEED_GAP);
                unitGap = Random.Range(baseUnitSpeed - AKWARD_SPEED_GAP, baseUnitSpeed + AKWARD_SPEED_GAP);

                formationStretch = Random.Range(1f, 1.5f);
            }

            yield return new WaitForSeconds(AKWARD_WALKER_TIME);
        }
    }

    public override void StartGame()
    {
        base.StartGame();

        // Only the leader pathfinds to the scouting edge. Followers just run the speed jitter and
        // follow the leader's position.
        if (isLeader)
        {
            Vector3 to = new Vector3(GS.m.zCamera.aspectFindLimitSize.x, GetPosition().y, 0f);

            if (IamEnemy())
                to.x = -GS.m.zCamera.aspectFindLimitSize.x;

            foundFirstPath = false;

            FindPath(to);

            Debug.Log("firstCheckPosition: " + GetPosition() + " -> " + to);
        }
        else
        {
            if (gameObject.activeInHierarchy)
                StartCoroutine(SpeedController());
        }
    }

    /// <summary>
    /// Makes the unit its own leader and treats the first path as already found, so it starts
    /// scouting by itself at once.
    /// </summary>
    public void StartPhantasm()
    {
        unitLeader = this;
        foundFirstPath = true;
        MoveScoutPosition();

        AnimationPlay(state);
    }

    public override void Spawn(Vector3 position, eSPAWNTYPE spawnType, object param = null)
    {
        base.Spawn(position, spawnType, param);
        
        // initLocalPosition is rebuilt from the centre on every Spawn, so the offsets never add up.
        initLocalPosition = GetInitPosition(myIndex, Vector3.zero);
        thisTransform.localPosition = initLocalPosition;
        
        if (param != null)
        {
	        MySquadInfo mySquadInfo = param as MySquadInfo;
            SquadInfo squadInfo = mySquadInfo.squad;

            // Speed comes from a percentage bonus. squadInfo.speed 50 gives currentSpeed 1.5,
            // approchSpeed 4.5, currentSpeed2x 3 and approchSpeed2x 9.
            vision = squadInfo.range;
            currentSpeed = 1f + squadInfo.speed * 0.01f;
            approchSpeed = currentSpeed * APPROCH_SPEED_MULTIPLYER;
            currentSpeed2x = currentSpeed * 2f;
            approchSpeed2x = approchSpeed * 2f;

            squadType = squadInfo.squadType;
            squadClass = squadInfo.squad;
            unitType = squadInfo.unitType;

            // Enemies search the ally tag and sit on the enemy layer. Allies keep the default
            // enemy search tag. myEnemyLayerMask is then built from whichever tag was chosen.
            if (IamEnemy())
            {
                strFindTag = GameManager.STR_TAG_ALLY;
                myAllyLayerMask = 1 << LayerMask.NameToLayer(GameManager.STR_TAG_ENEMY);
                ZUtil.SetLayerRecursively(gameObject, LayerMask.NameToLayer(GameManager.STR_TAG_ENEMY));

            }
            else
            {
                myAllyLayerMask = 1 << LayerMask.NameToLayer(GameManager.STR_TAG_ALLY);
                ZUtil.SetLayerRecursively(gameObject, LayerMask.NameToLayer(GameManager.STR_TAG_ALLY));
            }

            myEnemyLayerMask = 1 << LayerMask.NameToLayer(strFindTag);
            
            if (activeSkillList.Length > 0)
            {
                for (int i = 0; i < activeSkillList.Length; i++)
                {
                    activeSkillList[i].myIndex = i;
                    
                    // Links each child skill to the data with the same skillIndex. A skill with no
                    // match keeps whatever activeSkillData it already had.
                    for (int j = 0; j < mySquadInfo.activeSkillDataList.Count; j++)
                    {
                        if (activeSkillList[i].skillIndex == mySquadInfo.activeSkillDataList[j].skillIndex)
                        {
                            activeSkillList[i].activeSkillData = mySquadInfo.activeSkillDataList[j];
                            break;
                        }
                    }
                }
            }

            if (unitSprite != null)
            {
                unitSprite.color = Color.white;
            }
        }

        // A unit spawned without a leader leads itself.
        if (unitLeader == null)
        {
            isLeader = true;
        }

        // Allies flip from their current facing, so they face the other way from enemies.
        if (!IamEnemy())
        {
            Flip();
        }
        
        state = eSTATE.IDLE;
        // Captured after squad data is applied. This is the speed MoveIgnoreUnit and the end of an
        // ignore move return to.
        baseUnitSpeed = currentSpeed;
    }

    public override void FrameUpdate_Awake()
    {
        base.FrameUpdate_Awake();

        switch (state)
        {
            case eSTATE.IDLE:
                // Idle followers still move toward their formation slot, so the squad regroups
                // around a stopped leader.
                if (isLeader == false)
                {
                    FrameUpdate_MovingOther(false);
                }
                break;
            case eSTATE.MOVE:
                if (isLeader == true)
                {
                    FrameUpdate_MovingLeader();
                }
                else
                {
                    FrameUpdate_MovingOther(false);
                }
                break;
            case eSTATE.ATTACK:
                // While approaching, the leader paths to the enemy and followers trail it, facing
                // their own direction of travel. After the approach, every unit runs the attack
                // loop.
                if (isApproching)
                {
                    if (isLeader)
                        FrameUpdate_AttackApproch();
                    else
                        FrameUpdate_MovingOther(true);
                }
                else
                    FrameUpdate_Attack();
                break;
            case eSTATE.DIE:
                thisTransform.position = deadPosition;
                break;
            default:
                break;
        }

        ZaxisControl();
    }

    protected virtual void ZaxisControl()
    {
        if (spriteRenderers == null)
			return;
		// Units lower on screen get a higher sortingOrder and draw in front. At y=1.25 the order
		// is -125, or 875 with the skill-effect boost.
		int zValue = (int)(thisTransform.position.y * -100 + skillfxBuffZ);
        for (int i = 0; i < spriteRenderers.Length; i++)
        {
            spriteRenderers[i].sortingOrder = zValue;
        }
        // The leader passes the value on, so the squad's own visuals sort with it.
        if (isLeader)
            mySquad.ZaxisControl(zValue);
    }

    protected virtual void UpdateActiveSkillEnemy(float radius)
    {
        _targetEnemyList.Clear();
        _targetEnemyList.Add(GetTargetEnemy(radius));
    }

    /// <summary>
    /// Searches around the leader's position, not this unit's. Returns the leader of the first hit
    /// that is alive and neither stealthed nor invincible, or null.
    /// </summary>
    protected virtual Unit GetTargetEnemy(float radius)
    {
        Unit target = null;

        _targetHitCount = Physics2D.OverlapCircleNonAlloc(unitLeader.GetPosition(), radius, _targetHits, myEnemyLayerMask);
        
        if (_targetHitCount > 0)
        {
            for (int i = 0; i < _targetHitCount; i++)
            {
                Unit o = _targetHits[i].GetComponent<Unit>().GetLeader();

                if (target != o && o.IsAlive() && !o.GetCondition(eCONDITION.STEALTH) && !o.GetCondition(eCONDITION.INVINCIBLE))
                {
                    target = o;
                    break;
                }
            }
        }

        return target;
    }

    protected virtual void FrameUpdate_MovingLeader()
    {//최초 위치 도달시점 체크
        Unit targetEnemyObject = null;

        // An ignore-unit move overrides all searching until its path runs out.
        if (!ignoreUnit)
        {
            targetEnemyObject = GetTargetEnemy(mySquad.GetRange());
        }
        else
        {
            MovePathPosition();
            return;
        }

        // An enemy within squad range ends scouting, drops any lock-on and starts the attack.
        if (targetEnemyObject != null && targetEnemyObject.mySquad.IsAlive())
        {
            findEnemyAI = true;
            mySquad.lockingSquad = null;

            mySquad.attackSquad = targetEnemyObject.mySquad;
            FindPath(mySquad.attackSquad.GetLeaderPosition());

            if (IsAlive())
                state = eSTATE.ATTACK;
        }
        else if (findEnemyAI)
        {
            // Once scouting has ended with no enemy in range, the squad locks on to any enemy
            // within LONG_DISTANCE and walks its path. When that path runs out, the lock is
            // cleared so the next frame searches again.
            if (mySquad.lockingSquad == null)   //키유닛 Lock-On
            {
                float DETECT_RANGE = LONG_DISTANCE;

                targetEnemyObject = GetTargetEnemy(DETECT_RANGE);

                if (targetEnemyObject != null && targetEnemyObject.mySquad.IsAlive())
                {
                    mySquad.lockingSquad = targetEnemyObject.mySquad;
                    FindPath(mySquad.lockingSquad.GetLeaderPosition());
                }
                else
                {
                    if (IsAlive())
                        state = eSTATE.MOVE;
                }
            }
            else
            {
                if (!MovePathPosition())
                {
                    mySquad.lockingSquad = null;
                }
            }
        }
        else
        {
            // Still scouting: keep following the path to the edge.
            MoveScoutPosition();
        }
    }

    protected virtual void FrameUpdate_MovingOther(bool isChangeDirection)
    {
        // The slot is the leader's position plus this unit's formation offset, stretched by 1 to
        // 1.5.
        Vector3 to = GetLeaderPosition() + (initLocalPosition * formationStretch);
        MoveTowards(thisTransform.position, to, currentSpeed, isChangeDirection);
    }

    bool isPathFollowWait = false;
    /// <summary>
    /// Returns true while waypoints remain, even when stun keeps the unit still. It returns false
    /// when there is no path or the path is finished. Finishing also ends an ignore-unit move: it
    /// restores the speed, calls the callback and, if still scouting, paths to the edge again.
    /// </summary>
    protected bool MovePathPosition()
    {
        if (path == null)
            return false;
        
        if (currentWayPoint < path.vectorPath.Count)
        {
            // The STUN check reads the squad's conditions, so the whole squad stands still but
            // keeps its path.
            if (mySquad.GetCondition(eCONDITION.STUN))
                return true;
            else if (isApproching)
            {
                if (mySquad.GetCondition(eCONDITION.HASTE))
                    MoveTowards(GetPosition(), path.vectorPath[currentWayPoint], approchSpeed2x);
                else
				{
                    MoveTowards(GetPosition(), path.vectorPath[currentWayPoint], approchSpeed);
				}
            }
            else
            {
                if (mySquad.GetCondition(eCONDITION.HASTE))
                    MoveTowards(GetPosition(), path.vectorPath[currentWayPoint], currentSpeed2x);
                else
                    MoveTowards(GetPosition(), path.vectorPath[currentWayPoint], currentSpeed);
            }
            
            if (Vector3.Distance(GetPosition(), path.vectorPath[currentWayPoint]) < PATHFIND_UNIT_DISTANCE)
            {
                currentWayPoint++;
            }

            return true;
        }
        else
        {
            Debug.Log(currentWayPoint + " : MoveScoutPosition Done");

            if (ignoreUnit)
            {
                currentSpeed = baseUnitSpeed;
                stopSpeedController = false;

                if (moveIgnoreCallback != null)
                    moveIgnoreCallback();

                if (!findEnemyAI)
                {
                    Vector3 to = new Vector3(GS.m.zCamera.aspectFindLimitSize.x, GetPosition().y, 0f);
                    if (IamEnemy())
                        to.x = -GS.m.zCamera.aspectFindLimitSize.x;
                    FindPath(to);
                }

                ignoreUnit = false;
            }
        }

        return false;
    }

    /// <summary>
    /// Scouting ends when a found path has run out outside a bush, or when the unit passes the find
    /// limit. Past the limit, the unit also turns back toward the field.
    /// </summary>
    protected void MoveScoutPosition()
    {
        bool isMove = MovePathPosition();

        if (!isMove && foundFirstPath && !GetObstacleActivated(eOBSTACLE.BUSH))
        {
            findEnemyAI = true;
        }

        if (IamEnemy())
        {
            if (GetPosition().x < -GS.m.zCamera.aspectFindLimitSize.x)
            {
                findEnemyAI = true;
                SetDirectionToLeft(false);
            }
        }
        else
        {
            if (GetPosition().x > GS.m.zCamera.aspectFindLimitSize.x)
            {
                findEnemyAI = true;
                SetDirectionToLeft(true);
            }
        }
    }

    /// <summary>
    /// Restarts the timer on each call. While the timer runs, MoveTowards refuses any step that
    /// would end more than 1 unit from the hero.
    /// </summary>
    public void Stalwart(Transform hero, float sec)
    {
        transformSTALWART = hero;
        isSTALWART = false;
        StopCoroutine("StartStalwart");
        StartCoroutine("StartStalwart", sec);
    }

    IEnumerator StartStalwart(float second)
    {
        isSTALWART = true;
        yield return new WaitForSeconds(second);
        isSTALWART = false;
    }

    public void MoveTowards(Vector3 from, Vector3 to, float speed, bool isChangeDirection = true)
    {
        // Without a gameManager, the step is a fixed 1 unit per call.
        float movement = 1f;
        
        if (GS.m.gameManager != null)
            movement = GS.m.gameManager.amtToMove * speed;

        Vector3 currentPosition = Vector3.MoveTowards(from, to, movement);

        if (isSTALWART && Mathf.Abs(Vector2.Distance(transformSTALWART.position, currentPosition)) > 1)
			return;
		
		if (isChangeDirection)
        {
			//ATTACK에서 겹칠때문에 가끔 좌/우 왔다갔다하는 문제 해결
			float distance = Vector3.Distance(thisTransform.position, currentPosition);
			float attackDistLimit = 0f;
			// In ATTACK, facing only changes for steps longer than 0.25.
			if (state == eSTATE.ATTACK)
			{
				attackDistLimit = 0.25f;
			}
			if (distance > attackDistLimit)
			{
	            if (thisTransform.position.x > currentPosition.x)
	                SetDirectionToLeft(true);
	            else
	                SetDirectionToLeft(false);
			}
        }
        else
        {
    		// With isChangeDirection false, followers copy the leader's facing instead of facing
    		// their own movement.
    		if (!isLeader)
            	SetDirectionToLeft(mySquad.GetLeader().IsLeft());
        }
		
		thisTransform.position = currentPosition;
    }

    public bool IsLeft()
    {
        return isLeft;
    }

    public bool IamEnemy()
    {
        if (unitType == eUNIT.ENEMY ||
            unitType == eUNIT.BOSS)
            return true;
        else
            return false;
    }

    public void Flip()
    {
        SetDirectionToLeft(!isLeft);
    }

    /// <summary>
    /// Facing left means a positive x scale. Only the sign changes, so a scale of 1.2 becomes -1.2
    /// when facing right.
    /// </summary>
    public void SetDirectionToLeft(bool isLeftNew)
    {
        if (isLeft != isLeftNew)
        {
            isLeft = isLeftNew;
            Vector3 tempScale = thisTransform.localScale;

            if (isLeft)
                tempScale.x = Mathf.Abs(tempScale.x);
            else
                tempScale.x = Mathf.Abs(tempScale.x) * -1f;

            thisTransform.localScale = tempScale;
        }
    }

    public Unit GetLeader()
    {
        return unitLeader;
    }

    public void SetSkillFx(bool enable)
    {
		if (spriteRenderers == null)
			return;
		
        if (enable)
        {
            // Enemies are moved to the SkillFxUnit sorting layer too, but they get no sortingOrder
            // boost.
            if (IamEnemy() == false)
            {
                skillfxBuffZ = SKILL_FX_Z;
            }
        }
        else
        {
            skillfxBuffZ = 0;
        }

        for (int i = 0; i < spriteRenderers.Length; i++)
        {
            if (enable)
            {
                spriteRenderers[i].sortingLayerName = "SkillFxUnit";
            }
            else
            {
                spriteRenderers[i].sortingLayerName = "Unit";
            }
        }
    }

    public void SetColor(Color color)
    {
		if (spriteRenderers == null)
			return;
		
        for (int i = 0; i < spriteRenderers.Length; i++)
        {
            spriteRenderers[i].color = color;
        }
    }

    public float GetPercentHP()
    {
        return mySquad.GetPercentHP();
    }

    public float GetHP()
    {
        return mySquad.GetHP();
    }

    public float SetHP(float newValue)
    {
        return mySquad.SetHP(newValue);
    }

    public float AddHP(float addValue)
    {
        // Followers pass isLeader false to the squad, as in AddPercentHP.
        return mySquad.AddHP(addValue, isLeader, false, LabelManager.eFONTCOLOR.DEFAULT);
    }

    public float AddPercentHP(float addValue)
    {
        return mySquad.AddPercentHP(addValue, isLeader);
    }

    public bool GetCondition(eCONDITION checkCondition)
    {
        return mySquad.GetCondition(checkCondition);
    }

    protected virtual void CheckActivateCritical()
    {
        // Scales the squad's tech by the share of units still alive. Tech 10 with 3 of 5 alive
        // gives 10*3/5 = 6.
        float probability = mySquad.GetTech() * mySquad.GetNumberAliveUnit() / mySquad.GetUnitList().Length;
        if (ZUtil.IsRandSuccess(probability))
        {
            ActivateCritical();
        }
    }

    protected virtual void ActivateCritical()
    {
        if (mySquad.attackSquad != null)
        {
            if (IamEnemy() == false)
            {
                if (mySquad.squadInfo.squadType == eSQUADTYPE.CLERIC) //heal type
                    GS.m.labelManager.SpawnString(mySquad.attackSquad.GetLeaderPosition(), LabelManager.eFONTCOLOR.HEAL, "+" + ((int)(mySquad.GetUnitCriticalDamage() + mySquad.squadInfo.GetTotalDamage())).ToString());
                else //non heal type
                    GS.m.labelManager.SpawnString(mySquad.attackSquad.GetLeaderPosition(), LabelManager.eFONTCOLOR.CRITICAL_NUMBER, "-" + ((int)(mySquad.GetUnitCriticalDamage() + mySquad.squadInfo.GetTotalDamage())).ToString());
            }
			// Under BLIND, the critical hit lands on a 50 in 100 roll. Otherwise it always lands,
			// and a target left at 0 HP or less is dropped.
			if (mySquad.GetCondition(eCONDITION.BLIND))
			{
                if (ZUtil.IsRandSuccess(50f, 100f))
                {
                    if (mySquad.attackSquad.AddHP(-(mySquad.GetUnitCriticalDamage()), isLeader) <= 0)
                    {
                        mySquad.attackSquad = null;
                    }
                }
                else
                {
                    Debug.Log("Missed by BLIND");
                }
			}
			else if (mySquad.attackSquad.AddHP(-(mySquad.GetUnitCriticalDamage()), isLeader) <= 0)
            {
                mySquad.attackSquad = null;
            }
        }
    }

    /// <summary>
    /// Changes state after the delay, but only if the unit is still in oldState, so a change made
    /// in between wins.
    /// </summary>
    protected IEnumerator ChangeState(eSTATE oldState, eSTATE newState, float time)
    {
        Debug.LogWarning(myIndex  + ": " + gameObject.name + " ChangeState START: " + state);
        
        yield return new WaitForSeconds(time);

        if (state == oldState)
        {
            Debug.LogWarning(myIndex + ": " + gameObject.name + " ChangeState Changing: " + state);
            if (IsAlive())
                state = newState;
        }

        Debug.LogWarning(myIndex + ": " + gameObject.name + " ChangeState END: " + state);
    }

    /// <summary>
    /// Called through Invoke from FrameUpdate_Attack. Only short-range squad types apply damage
    /// here. For other types the damage is only returned.
    /// </summary>
    protected virtual float Attack()
    {
        float damage = 0f;

        if (mySquad.attackSquad != null && mySquad.attackSquad.GetCondition(eCONDITION.STEALTH))
        {
            mySquad.attackSquad = null;
        }

        if (mySquad.attackSquad != null && mySquad.attackSquad.state != eSTATE.DIE && state == eSTATE.ATTACK)
        {
            Vector3 from = thisTransform.position;

            // Measured between the two squad leaders, less this unit's collider radius. Only the
            // leader uses it, to drop a target that has moved out of range.
            float distance = Vector3.Distance(mySquad.GetLeaderPosition(), mySquad.attackSquad.GetLeaderPosition()) - colliderRadius;

            Vector3 to = mySquad.attackSquad.GetUnitPosition(myIndex);

            //Direction Flip
            if (to.x < from.x)
            {
                SetDirectionToLeft(true);
            }
            else if (to.x > from.x)
            {
                SetDirectionToLeft(false);
            }

            // Starts as the target's current HP, so a hit that is not applied here cannot drop the
            // target on its own.
            float targetSquadHP = mySquad.attackSquad.GetHP();
			
			if (mySquad.GetCondition(eCONDITION.BLIND))
			{
                if (ZUtil.IsRandSuccess(50f, 100f))
                {
                    damage = mySquad.GetUnitDamage();
                    if (DataInfo.IsShortRangeAttack(mySquad.squadInfo.squadType))
                        targetSquadHP = mySquad.attackSquad.AddHP(-(mySquad.GetUnitDamage()), isLeader);
                }
                else
                {
                    Debug.Log("Missed by BLIND");
                }
			}
			else if (GetCondition(eCONDITION.ATTACK) && isLeader)
			{
				// 버프 들어갔음. 근데 버프가 보이는건 리더만.
				damage = mySquad.GetUnitDamage();
				if (DataInfo.IsShortRangeAttack(mySquad.squadInfo.squadType))
					targetSquadHP = mySquad.attackSquad.AddHP(-(mySquad.GetUnitDamage()), isLeader, true, LabelManager.eFONTCOLOR.SKILLDAMAGE);
			}
			else
			{
				damage = mySquad.GetUnitDamage();
				if (DataInfo.IsShortRangeAttack(mySquad.squadInfo.squadType))
					targetSquadHP = mySquad.attackSquad.AddHP(-(mySquad.GetUnitDamage()), isLeader);
			}

            // A target below 0 HP, or out of the leader's range, is dropped, and the unit returns
            // to MOVE 0.95 s later if still attacking.
            if (targetSquadHP < 0 || (isLeader && distance > mySquad.GetRange()))
            {
                mySquad.attackSquad = null;

                if (gameObject.activeInHierarchy)
                    StartCoroutine(ChangeState(eSTATE.ATTACK, eSTATE.MOVE, 0.95f));
            }

            // Only the leader rolls for critical and passive effects, once per swing.
            if (isLeader)
            {
                CheckActivateCritical();
                CheckActivatePassive();
            }
        }
        else
        {
            // With no valid target, only the leader drops it and switches to MOVE. Followers keep
            // their state until the squad changes.
            if (isLeader)
            {
                mySquad.attackSquad = null;
                
                if (IsAlive())
                    state = eSTATE.MOVE;
            }
        }

        UpdateTargetIndex();
        // Clearing the flag lets the next FrameUpdate_Attack schedule another swing.
        isAttacking = false;

        return damage;
    }
    
    protected virtual void FrameUpdate_AttackApproch()
    {
        if (mySquad.attackSquad != null)
        {
            var distance = Vector3.Distance(GetPosition(), mySquad.attackSquad.GetLeaderPosition());
            // Melee squads close to 0.75. Squads with isApprochUnit false stop as soon as the
            // enemy leader is within squad range.
            float attackenableDistance = ATTACKABLE_UNIT_DISTANCE;
            if (!isApprochUnit)
                attackenableDistance = mySquad.GetRange();
            if (distance > attackenableDistance)
            {
                // If the path runs out before the unit is in reach, the target is abandoned and
                // the squad moves on.
                if (!MovePathPosition())
                {
                    mySquad.attackSquad = null;

                    if (IsAlive())
                        state = eSTATE.MOVE;
                }
            }
            else
            {
                mySquad.StartAnimationAttack();
                mySquad.SetApproching(false);
            }
        }
    }

    protected virtual void FrameUpdate_Attack()
    {
        if (isAttacking == false)
        {
            isAttacking = true;
			
			// The first swing after StartAnimationAttack uses the staggered gap. Later swings come
			// every ATTACK_CYCLE_TIME seconds.
			if (attackStartGapAdder == 0f)
			{
                Invoke("Attack", ATTACK_CYCLE_TIME);
			}
			else
			{
                Invoke("Attack", attackStartGapAdder);
			}
			
			attackStartGapAdder = 0f;
        }

        if (isApprochUnit)
            ApprochToTarget();
    }

    /// <summary>
    /// Moves a follower's aim down to the nearest living unit with a lower index. If 3 and 2 are
    /// dead and 1 is alive, it becomes 1. If no lower unit lives, it stays one below where it was.
    /// </summary>
    private void UpdateTargetIndex()
    {
        if (mySquad.attackSquad == null)
			return;
		
        if (isLeader == false && mySquad.attackSquad.IsUnitAlive(targetIndex) == false && targetIndex > 0)
        {
            targetIndex--;

            for (int i = targetIndex; i >= 0; --i)
            {
                if (mySquad.attackSquad.IsUnitAlive(i))
                {
                    targetIndex = i;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Followers only: each walks to its own target unit and leaves the leader at its spot.
    /// </summary>
    private void ApprochToTarget()
    {
        if (isLeader || mySquad.attackSquad == null)
			return;
		
        if (mySquad.attackSquad.GetUnit(targetIndex).IsAlive())
        {
            Vector3 targetPosition = mySquad.attackSquad.GetUnitPosition(targetIndex);
            var distance = Vector3.Distance(GetPosition(), targetPosition);

            if (distance > ATTACKABLE_UNIT_DISTANCE)
            {
                // A path request is made only when there is no path; isPathFollowWait stays set
                // until OnPathComplete runs or the request is dropped, so no second request is sent meanwhile. When the
                // path runs out it is cleared, so the next frame asks for a new one.
                if (isPathFollowWait == false && path == null)
                {
                    Vector3 dir = (targetPosition - GetPosition()).normalized;
                    RaycastHit2D hit = Physics2D.Raycast(GetPosition(), dir, distance, GS.m.gameManager.obstacleLayer);

                    isPathFollowWait = true;
                    FindPath(targetPosition);
                }
                else if (isPathFollowWait == false && !MovePathPosition())
                {
                    path = null;
                }
            }
            else
            {
                // Marks that this follower has reached its target at least once.
                isApprochingOnceDone = true;
            }
        }
    }

    public virtual bool ActiveSkill(bool isPVPEnemy)
    {
        bool result = false;
        // This base version only asserts. Skill-using types provide their own.
        ZDebug.Assert(false, "IMPLEMENT ActiveSkill " + gameObject.name);
        return result;
    }

    protected virtual IEnumerator ActiveSkill_Start()
    {
        yield return StartCoroutine(PauseWait(GameManager.SKILLFX_PAUSE_TIME));
    }

    /// <summary>
    /// Uses real time, so the wait also ends while Time.timeScale is 0.
    /// </summary>
    protected IEnumerator PauseWait(float pauseTime)
    {
		float pauseEndTime = Time.realtimeSinceStartup + pauseTime;
        while (Time.realtimeSinceStartup < pauseEndTime)
        {
            yield return null;
        }
    }

    public virtual void ActiveSkill2()
    {

    }

    public virtual void ActiveSkill3()
    {

    }

    public virtual bool ActiveSkill(int whatSkill, bool isPVPEnemy)
    {
        bool result = false;

        Debug.Log(gameObject.name + " ActiveSkill: " + whatSkill);

        for (int i = 0; i < activeSkillList.Length; i++)
        {
            // The non-short-circuit OR asks every child skill to spawn, even after one has already
            // returned true.
            result |= activeSkillList[i].SpawnSkill(whatSkill, isPVPEnemy);
        }

        return result;
    }

    float temp_currentSpeed = 0f;

    public void SetRageSpeed(float value)
    {
        temp_currentSpeed = currentSpeed;
        // Adds a percentage. value 20 at speed 1.5 gives 1.8, and EndRageSpeed restores the saved
        // 1.5.
        currentSpeed = currentSpeed + currentSpeed * value * 0.01f;
    }

    public void EndRageSpeed()
    {
        currentSpeed = temp_currentSpeed;
    }

    protected virtual void CheckActivatePassive()
    {
        float probability = ZCV.m.xmlManager.GetSquadParser(mySquad.GetSquadType()).GetPassiveChance();

        if (ZUtil.IsRandSuccess(probability))
        {
            ActivatePassive();
        }
    }

    protected virtual void ActivatePassive()
    {

    }

    void OnCollisionEnter2D(Collision2D col)
    {
        // Touching a wall_lr wall while moving flips the leader. A follower that hits it flips its
        // leader too, and the followers then copy that facing.
        if (state == ZObjectBase.eSTATE.MOVE)
        {
            if (col.collider.gameObject.tag.CompareTo("wall_lr") == 0)
            {
                if (isLeader)
                {
                    Flip();
                }
                else
                {
                    unitLeader.Flip();
                }
            }
        }
    }

    void OnDrawGizmos()
    {
        if (isLeader)
        {
            Gizmos.color = new Color(0, 0, 1, 0.2f);
            Gizmos.DrawSphere(thisTransform.position, mySquad.GetRange());
        }
    }

    void OnDrawGizmosSelected()
    {
        if (isLeader)
        {
            Gizmos.color = new Color(1, 0, 0, 0.2f);
            Gizmos.DrawSphere(thisTransform.position, mySquad.GetRange());
        }
    }

    public bool GetObstacleActivated(eOBSTACLE obstacle)
    {
        return mySquad.GetObstacleActivated(obstacle);
    }

    public void SetObstacleActivated(eOBSTACLE obstacle, bool enable)
    {
        mySquad.SetObstacleActivated(obstacle, enable);
    }

    private bool CheckWithinObstacle(Obstacle obstacle)
    {
        // Compares only the one obstacle collider OverlapCircle returns. If a different obstacle
        // overlaps first, this returns false.
        Collider2D hit = Physics2D.OverlapCircle(GetPosition(), colliderRadius, GS.m.gameManager.obstacleLayer);
        
        if (hit != null && hit.gameObject == obstacle.gameObject)
        {
            return true;
        }
        if (isLeader)
            Debug.LogWarning("nonono start: ");

        return false;
    }

    public void SetObstacle(eOBSTACLE obstacle, bool enable, Obstacle obstacleObj)
    {
        // Acts only when the flag changes, so re-entering an active obstacle does not start a
        // second coroutine.
        if (GetObstacleActivated(obstacle) != enable)
        {
            SetObstacleActivated(obstacle, enable);

            if (enable)
            {
                switch (obstacle)
                {
                    case eOBSTACLE.BUSH:
                        StartCoroutine(Obstacle_Bush(obstacleObj as ObstacleBush));
                        break;
                    case eOBSTACLE.SAND_PIT:
                    case eOBSTACLE.LUSH_GRASS:
                        StartCoroutine(Obstacle_SpeedControl(obstacle, obstacleObj));
                        break;
                    case eOBSTACLE.TELEPORT:
                        // Teleport drops the current path and clears its flag at once, so the next
                        // teleport triggers again.
                        path = null;
                        SetObstacleActivated(obstacle, false);
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Same search as GetTargetEnemy, but around any point instead of the leader's position.
    /// </summary>
    protected virtual Unit GetBushTargetEnemy(Vector2 point, float radius)
    {
        Unit target = null;

        _targetHitCount = Physics2D.OverlapCircleNonAlloc(point, radius, _targetHits, myEnemyLayerMask);

        if (_targetHitCount > 0)
        {
            for (int i = 0; i < _targetHitCount; i++)
            {
                Unit o = _targetHits[i].GetComponent<Unit>().GetLeader();

                if (target != o && o.IsAlive() && !o.GetCondition(eCONDITION.STEALTH) && !o.GetCondition(eCONDITION.INVINCIBLE))
                {
                    target = o;
                    break;
                }
            }
        }

        return target;
    }

    /// <summary>
    /// Bush ambush: the squad turns invincible for 5 s, moves at approach speed to the hide spot,
    /// and checks at the configured interval for an enemy in range. When one is found it gets the
    /// ATTACK condition and charges at double approach speed. Either way, once any charge ends, it
    /// returns to MOVE, restores the speed, and goes back to enemy search.
    /// </summary>
    private IEnumerator Obstacle_Bush(ObstacleBush obstacleObj)
    {
        eOBSTACLE obstacle = eOBSTACLE.BUSH;

        findEnemyAI = false;

        float savedCurrentSpeed = currentSpeed;
        currentSpeed = approchSpeed;

        // Condition values are stored on the squad, so every unit of the squad is invincible, not
        // just this one.
        mySquad.SetCondition(eCONDITION.INVINCIBLE, 5f, 0f, eSQUAD.MAX);

        float timeCount = 0f;
        float maxWaitTime = ZCV.m.xmlManager.GetObstacleParser().GetSec(obstacle);

        Debug.LogWarning("Obstacle_Bush start: " + obstacleObj.GetHidePosition(isLeft) + ", maxWaitTime: " + maxWaitTime);

        FindPath(obstacleObj.GetHidePosition(isLeft));

        bool foundTarget = false;

        while (foundTarget == false && timeCount < maxWaitTime && GetObstacleActivated(obstacle))
        {
            timeCount += GS.m.gameManager.deltaTime;
            yield return new WaitForSeconds(ZCV.m.xmlManager.GetObstacleParser().GetCheckTime(obstacle));

            Unit targetEnemyObject = GetBushTargetEnemy(GetLeaderPosition(), ZCV.m.xmlManager.GetObstacleParser().GetRange(obstacle));
            
            if (targetEnemyObject != null)
            {
                mySquad.lockingSquad = null;

                mySquad.SetCondition(eCONDITION.ATTACK, 5f, 0f, eSQUAD.MAX);
                mySquad.attackSquad = targetEnemyObject.mySquad;
                FindPath(mySquad.attackSquad.GetLeaderPosition());
                // The charge runs at twice the approach speed. savedCurrentSpeed brings back the
                // pre-bush speed afterward.
                currentSpeed = approchSpeed2x;

                if (IsAlive())
                    state = eSTATE.ATTACK;

                foundTarget = true;
            }

            timeCount += GS.m.gameManager.deltaTime;

        }

		mySquad.RemoveCondition(eCONDITION.INVINCIBLE);
        // Invincibility and the bush's claim end once the wait ends, whether or not a target was
        // found.
        obstacleObj.RemoveActivate(GetLeader());

        while (foundTarget && IsAlive() && state == eSTATE.ATTACK)
            yield return null;

        if (IsAlive())
            state = eSTATE.MOVE;

        SetObstacleActivated(obstacle, false);
        currentSpeed = savedCurrentSpeed;

        Debug.LogWarning("Obstacle_Bush END: " + timeCount);

        findEnemyAI = true;
    }

    /// <summary>
    /// Multiplies speed by the obstacle's factor while the unit stays inside. A factor of 0.5 turns
    /// 1.5 into 0.75. The coroutine re-checks every check interval and restores the saved speed
    /// when the unit leaves or the flag is cleared.
    /// </summary>
    private IEnumerator Obstacle_SpeedControl(eOBSTACLE obstacle, Obstacle obstacleObj)
    {
        Debug.Log("Obstacle_SpeedControl start: ");

        bool isStaying = true;

        float savedCurrentSpeed = currentSpeed;
        currentSpeed = currentSpeed * ZCV.m.xmlManager.GetObstacleParser().GetSpeed(obstacle);

        while (isStaying && GetObstacleActivated(obstacle))
        {
            yield return new WaitForSeconds(ZCV.m.xmlManager.GetObstacleParser().GetCheckTime(obstacle));

            isStaying = false;

            if (CheckWithinObstacle(obstacleObj))
            {
                Debug.Log("Obstacle_SpeedControl still in: ");
                isStaying = true;
            }
        }
        
        SetObstacleActivated(obstacle, false);
        currentSpeed = savedCurrentSpeed;
        Debug.Log("Obstacle_SpeedControl end: ");
    }

    /// <summary>
    /// Stays null until Start has run.
    /// </summary>
    public SpriteRenderer[] GetSpriteRenderers()
    {
        return spriteRenderers;
    }
}
