/*
 * Turns touch input into camera control and squad placement before the game starts, inside
 * FrameUpdate while the loaded level is named game. Two moving fingers pinch the orthographic size
 * between MINSCALE and DEFAULT_CAMSIZE. One finger either drags an ally squad hit on the
 * Minimap_Ally layer or pans the camera. The touch phases share state across frames: the raycast
 * and hit transform from Began are reused by Moved and Ended, and destPosition with moveCamera
 * lets the camera keep gliding after release. In the tutorial, drops are checked against an x band
 * for each squad type, and some wrong drops snap back.
 */
using UnityEngine;

public class TouchControl : MonoBehaviour
{
	/// <summary>
	/// Scale applied to a squad's root while it is dragged; it goes back to Vector3.one on release.
	/// </summary>
	public static Vector3 SQUAD_TOUCH_SCALE = new Vector3(1.5f, 1.5f, 1.5f);
	/// <summary>
	/// Lower bound for the pinch zoom; DEFAULT_CAMSIZE is the upper bound and also the base for the
	/// pan limits.
	/// </summary>
	private const float MINSCALE = 2.5f;								// 축소 최소값
	private const float DEFAULT_CAMSIZE = 3.6f;							// 카메라 기본크기
	private const float DELTA_SPEED = 3.0f;								// 카메라 이동 속도 
	/// <summary>
	/// Factor multiplied by Time.deltaTime for the opening camera move towards
	/// CAMERA_FIRSTANIM_VECTOR.
	/// </summary>
	private const float CAMERA_FIRSTANIM_DELTA_SPEED = 0.2f;
	private const float DELTA_ADD_VALUE = 4.0f;
	private readonly Vector3 CAMERA_FIRSTANIM_VECTOR = new Vector3(0, 0, -10);						// 카메라 중앙
	
	/// <summary>
	/// Half-width of the allowed camera x range, recomputed from the orthographic size before each
	/// use.
	/// </summary>
	private float xPosLimit;											// 이동 한계지점
	/// <summary>
	/// False while the camera should glide to destPosition. It is set true when a drag is too short
	/// or a squad is being dragged, which stops the glide.
	/// </summary>
	public bool moveCamera;
	/// <summary>
	/// While false, ally squads can be dragged into place; it is changed through SetGameStartFlag.
	/// </summary>
	private bool gameStartFlag = false;
	/// <summary>
	/// True from a Began touch that hit a non-GUI collider until the touch ends or a pinch moves.
	/// </summary>
	private bool touchFlag = false;
	/// <summary>
	/// While true, FrameUpdate ignores normal input and moves the camera towards
	/// CAMERA_FIRSTANIM_VECTOR.
	/// </summary>
	public bool cameraFirstAnim;
	
	private Vector3 delta;												// 이동할 변화값
	private Vector3 startPosition;
	/// <summary>
	/// Pan target; before it is used, z is forced to -10 and x and y are clamped.
	/// </summary>
	public Vector3 destPosition;												// 이동할 좌표
	
	private Camera mainCamera;
	/// <summary>
	/// Kept from the Began phase so that Moved and Ended know what the touch started on.
	/// </summary>
	private RaycastHit2D raycastHit;
	public Transform mainCameraCollider;								// 조이스틱 이동 콜라이더
	
	/// <summary>
	/// Parent of the collider hit at Began. For an ally it carries the ObjectFollower, and its own
	/// parent carries the Squad. Panning may replace it with the camera transform.
	/// </summary>
	private Transform hitTransform;
	/// <summary>
	/// In the tutorial, chooses whether units with IsHeroBoss true or false may be dragged, and
	/// which x band the warrior must reach.
	/// </summary>
	public bool heroSelect = false;
	/// <summary>
	/// Whether the dragged squad is currently enlarged, so the scaling and the range display happen
	/// once per drag.
	/// </summary>
	private bool unitScale = false;
    private Vector3 screenPoint;
    ObjectFollower objectFollow;
    public bool isGameOver = false;

    /// <summary>
    /// Set on each ally drag; Ended reads it to choose the drop sound and to run the tutorial
    /// checks.
    /// </summary>
    MySquadInfo clickSquad;
    public eSQUADTYPE tutorialSquad;				// tutorial진행시 선택된 구단
    public int squadIndex;							// tutorial 진행시 dialog 출력으로할 구단 위치 
    public bool isDialog;							// 튜토리얼 대화 진행중

	// Use this for initialization
	void Start ()
	{
		mainCamera = Camera.main;
	}

	/// <summary>
	/// Returns to the idle state: no touch in progress, no glide, because moveCamera is true,
	/// placement open, and input no longer ignored.
	/// </summary>
	public void Reset()
	{
		this.touchFlag = false;
		this.moveCamera = true;
		this.gameStartFlag = false;
		this.cameraFirstAnim = false;
		this.isGameOver = false;
	}
	
	public void SetGameStartFlag(bool enable)
	{
		this.gameStartFlag = enable;
	}
	
	/// <summary>
	/// Sets the flag that FrameUpdate checks first, so true turns off all touch handling.
	/// </summary>
	public void ForceTouchIgnore(bool enable)
	{
		this.isGameOver = enable;
	}
	
	// 새로운 Y위치 제한 값 찾기
	float CheckYposition(float yValue)
	{
		// Keeps the offset plus the orthographic size within DEFAULT_CAMSIZE. For example, with
		// size 3.0 a y of 1.0 gives 0.6 and a y of -1.0 gives -0.6, while 0 stays 0.
		float newValue = yValue;
		
		if( yValue > 0)
		{
			if(this.mainCamera.orthographicSize + yValue > DEFAULT_CAMSIZE)
				newValue = DEFAULT_CAMSIZE - mainCamera.orthographicSize;
		}
		else if( yValue < 0)
		{
			if(this.mainCamera.orthographicSize + yValue * -1 > DEFAULT_CAMSIZE)
				newValue = mainCamera.orthographicSize - DEFAULT_CAMSIZE;
		}
		else
		{
			if(this.mainCamera.orthographicSize == DEFAULT_CAMSIZE)
				newValue = 0;
		}

		return newValue;
	}

    // in my squad movable position check
    Vector3 GetMovablePosition(Vector3 position)
    {
        // Clamps to the placement box, x -11.5 to -4.5 and y -1.5 to 1.5, and flattens z; for
        // example (-3, 2, 5) becomes (-4.5, 1.5, 0).
        Vector3 myPosition = position;

        if( myPosition.x < -11.5f)
        {
            myPosition.x = -11.5f;
        }
        else if( myPosition.x > -4.5f)
        {
            myPosition.x = -4.5f;
        }

        if (myPosition.y > 1.5f)
        {
            myPosition.y = 1.5f;
        }
        else if (myPosition.y < -1.5f)
        {
            myPosition.y = -1.5f;
        }

        myPosition.z = 0.0f;

        return myPosition;
    }

    // in my squad movable position check - tutorial version
    bool GetMovablePosition_Tutorial(Vector3 position, eSQUADTYPE squadType)
    {
        // Checks only x against a band for each type: guard -5.2 to -4.5, warrior -6.1 to -4.9
        // with heroSelect or -6.6 to -5.7 without, cleric -8.3 to -7.0, mage -9.3 to -8.5, hunter
        // -10.8 to -9.9. Other types stay false unless the rogue check below applies.
        Vector3 myPosition = position;
        bool isReady = false;

        if( squadType == eSQUADTYPE.GUARD)
        {
			if(-5.2f <= myPosition.x && myPosition.x <= -4.5f)
				isReady = true;
        }
        else if( squadType == eSQUADTYPE.WARRIOR)
        {
            if (this.heroSelect)
            {
                if (-6.1f <= myPosition.x && myPosition.x <= -4.9f)
                    isReady = true;
            }
            else
            {
				if(-6.6f <= myPosition.x && myPosition.x <= -5.7f)
					isReady = true;
            }
        }
        else if( squadType == eSQUADTYPE.CLERIC)
        {
            if (-8.3f <= myPosition.x && myPosition.x <= -7.0f)
                isReady = true;
        }
        else if( squadType == eSQUADTYPE.MAGE)
        {
            if (-9.3f <= myPosition.x && myPosition.x <= -8.5f)
                isReady = true;
        }
        else if( squadType == eSQUADTYPE.HUNTER)
        {
            if (-10.8f <= myPosition.x && myPosition.x <= -9.9f)
                isReady = true;
        }
        
        // Rogue needs x from -12 to -10 and also y of at least 0.7 or at most -0.8. A y of 0.2
        // fails, and so does -0.5, which is below -0.3 but above -0.8.
        if( squadType == eSQUADTYPE.ROGUE)
        {
        	if( -12f <= myPosition.x && myPosition.x <= -10.0f)
        		isReady = true;
        		
            if( isReady == true)
            {
            	isReady = false;
	        	if( myPosition.y > -0.3f)
	        	{
		        	if( myPosition.y >= 0.7f)
		        	{
		        		isReady = true;
		        	}
	        	}
	        	else
	        	{
		        	if( myPosition.y <= -0.8f)
		        	{
		        		isReady = true;
		        	}
	        	}
        	}
        }

        return isReady;
    }


	// Update is called once per frame
	public void FrameUpdate ()
	{
        if (Application.loadedLevelName.CompareTo("game") != 0)
            return;
            
		if( this.isGameOver == false)
		{
	        // No input is handled until the game manager reports ready, and none while the
	        // settings popup is open.
	        if (GS.m.gameManager.isReady == true)
	        {
				if( GS.m.gameLayer != null)
				{
					if( GS.m.gameLayer.popup_setting.gameObject.activeInHierarchy == true)
						return;				
				}

                // zoom in/out
		        if (this.cameraFirstAnim == true)
		        {
                    // The opening move ends on any single touch or once the camera is within 0.3
                    // units of the target. destPosition is then synced so a later glide starts
                    // from here, and the Slerp below still runs on that frame.
                    if (Input.touchCount == 1 || Mathf.Abs(Vector2.Distance(this.mainCamera.transform.position, this.CAMERA_FIRSTANIM_VECTOR)) < 0.3F)
                    {
		        		this.cameraFirstAnim = false;
		        		this.destPosition = this.mainCamera.transform.position;
		        	}

                    // Each frame eases the camera by a fraction Time.deltaTime * 0.2 towards the
                    // target, so the approach slows as it nears it.
                    this.mainCamera.transform.position = Vector3.Slerp(this.mainCamera.transform.position, this.CAMERA_FIRSTANIM_VECTOR, Time.deltaTime * CAMERA_FIRSTANIM_DELTA_SPEED);
		        }
		        else if (Input.touchCount == 2)
		        {
		            // The pinch acts only when both fingers moved this frame, and it clears
		            // touchFlag so that no one-finger drag carries on from it.
		            if (Input.GetTouch(0).phase == TouchPhase.Moved)
		            {
		                if (Input.GetTouch(1).phase == TouchPhase.Moved)
		                {
							touchFlag = false;
							
		                    Touch touch1 = Input.GetTouch(0);
		                    Touch touch2 = Input.GetTouch(1);

		                    // The previous frame's positions are rebuilt by subtracting
		                    // deltaPosition.
		                    Vector2 pTouch1 = touch1.position - touch1.deltaPosition;
		                    Vector2 pTouch2 = touch2.position - touch2.deltaPosition;

		                    float prevPinchDistance = (pTouch1 - pTouch2).magnitude;
		                    float pinchDistance = (touch1.position - touch2.position).magnitude;

		                    // Positive when the fingers close together, which grows the size and
		                    // zooms out; spreading them zooms in.
		                    float pinchDelta = prevPinchDistance - pinchDistance;

		                    float cameraSize = this.mainCamera.orthographicSize;
		                    // The pixel change is added to the size unscaled. For example, a 20
		                    // pixel pinch from size 3.0 asks for 23.0, which is clamped to 3.6,
		                    // and the Lerp at Time.deltaTime * 5 then eases towards it.
		                    cameraSize = cameraSize + pinchDelta * 1.0f;
		                    cameraSize = Mathf.Max(cameraSize, MINSCALE);
		                    cameraSize = Mathf.Min(cameraSize, DEFAULT_CAMSIZE);
							
							this.mainCamera.orthographicSize = Mathf.Lerp(mainCamera.orthographicSize, cameraSize, Time.deltaTime * 5.0f);

                            // The allowed camera x grows as the view narrows: size 3.6 gives 7.68,
                            // and size 2.5 gives 7.68 + 1.1 * 1.78 = 9.638.
                            this.xPosLimit = 7.68f + (DEFAULT_CAMSIZE - this.mainCamera.orthographicSize) * 1.78f;
                        
							// Sizes the camera collider to the visible area: height 2 * size and
							// width 16/9 of that, so size 3.0 gives about 10.67 by 6.
							this.mainCameraCollider.localScale = new Vector3((DEFAULT_CAMSIZE * 2 * 16 / 9) * mainCamera.orthographicSize / DEFAULT_CAMSIZE, DEFAULT_CAMSIZE * 2 * mainCamera.orthographicSize / DEFAULT_CAMSIZE, 1.0f);
		                }
		            }
		        }
		        else if (Input.touchCount == 1)
		        {
		            switch (Input.GetTouch(0).phase)
		            {
                        case TouchPhase.Began:
                            {
                                //if it is already touching, stop
                                if (touchFlag == true)
                                    break;
                                // if click collider is not null
                                this.raycastHit = Physics2D.Raycast(this.mainCamera.ScreenToWorldPoint(Input.GetTouch(0).position), Vector2.zero);

                                // The ray has zero direction, so it only tests the collider under
                                // the touch point.
                                if (this.raycastHit.collider != null)
                                {
                                    // A touch on the 2DGUI layer stops here with touchFlag still
                                    // false, so its later phases neither drag nor pan.
                                    if (LayerMask.LayerToName(this.raycastHit.collider.gameObject.layer) == "2DGUI")
                                    {
										Debug.LogError ("HEHE");
                                        return;
                                    }

                                    // The collider sits one level below the object that moves, so
                                    // its parent is stored.
                                    this.hitTransform = this.raycastHit.collider.transform.parent.transform;
                                    // startPosition anchors the whole drag; Moved measures from
                                    // it, not from the previous frame.
                                    this.startPosition = this.mainCamera.ScreenToWorldPoint(Input.GetTouch(0).position);
                                    this.mainCameraCollider.localScale = new Vector3((DEFAULT_CAMSIZE * 2 * 16 / 9) * mainCamera.orthographicSize / DEFAULT_CAMSIZE, DEFAULT_CAMSIZE * 2 * mainCamera.orthographicSize / DEFAULT_CAMSIZE, 1.0f);
                                    this.touchFlag = true;
                                }

                                break;
                            }

                        case TouchPhase.Stationary:
                            {
                                break;
                            }

                        case TouchPhase.Ended:
                            {
                                // The drop is handled only when the touch began on an ally and
                                // placement is still open; otherwise only touchFlag is cleared.
                                if (this.raycastHit.collider != null && this.raycastHit.transform.gameObject.layer == LayerMask.NameToLayer("Minimap_Ally") && this.gameStartFlag == false)
                                {
                                    bool isReady = false;

                                    // clickSquad is assigned in Moved, so it is null until some
                                    // ally has been dragged, and the touch then just ends.
                                    if( this.clickSquad == null)
                                    {
                                    	this.touchFlag = false;
                                    	return;
                                    }
                                    
                                    // Cleric and hunter use the female drop sound; all other types
                                    // use the male one.
                                    if( this.clickSquad.squad.squadType == eSQUADTYPE.CLERIC || this.clickSquad.squad.squadType == eSQUADTYPE.HUNTER)
                                    	GS.m.soundManager.PlayEffectByType(SOUNDTYPE.DROPSQUAD_FEMALE);
									else
                                    	GS.m.soundManager.PlayEffectByType(SOUNDTYPE.DROPSQUAD_MALE);

                                    // In the tutorial, outside a dialog, only a drop of the
                                    // expected type inside its band counts as ready. Here the
                                    // position comes from Input.mousePosition, not from the touch.
                                    if( ZCV.m.isTutorial == true && this.isDialog == false)
                                    {
                                        if( this.clickSquad.squad.squadType == tutorialSquad)
                                        {
                                            isReady = GetMovablePosition_Tutorial(this.mainCamera.ScreenToWorldPoint(Input.mousePosition), this.clickSquad.squad.squadType);
                                        }

                                        if (isReady == true)
                                        {
                                            GS.m.tutorialManager.StateReady();
                                            ZUtil.SpawnParticle(this.hitTransform.transform.position, "cfx_as/CFXM3_Hit_SmokePuff_Ready");
                                        }
                                        else
                                        {
                                            // A failed drop of the expected type snaps back to the
                                            // preset tutorial position only for units whose
                                            // IsHeroBoss value matches heroSelect; other units
                                            // stay where they were dropped.
                                            if( this.clickSquad.squad.squadType == tutorialSquad)
                                            {
                                                if (this.heroSelect == false)
                                                {
                                                    if (DataInfo.IsHeroBoss(this.clickSquad.squad.unitType) == false)
                                                    {
                                                        this.hitTransform.parent.localPosition = GS.m.gameManager.tutorialPos[squadIndex];
														ZUtil.SpawnParticle(this.hitTransform.transform.position, "cfx_as/CFXM3_Hit_SmokePuff_Ready");
                                                    }
                                                }
                                                else
                                                {
                                                    if (DataInfo.IsHeroBoss(this.clickSquad.squad.unitType) == true)
                                                    {
                                                        this.hitTransform.parent.localPosition = GS.m.gameManager.tutorialPos[squadIndex];
														ZUtil.SpawnParticle(this.hitTransform.transform.position, "cfx_as/CFXM3_Hit_SmokePuff_Ready");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                    	ZUtil.SpawnParticle(this.hitTransform.transform.position, "cfx_as/CFXM3_Hit_SmokePuff_Ready");
                                    }

                                    // Undoes the drag enlargement and hides the range cover so the
                                    // next drag starts fresh.
                                    this.hitTransform.parent.localScale = Vector3.one;

                                    if( objectFollow != null)
                                    {
                                        if( objectFollow.rangeCover != null)
                                        {
                                            objectFollow.rangeCover.SetActive(false);
                                        }
                                    }

                                    this.unitScale = false;
                                }

                                // Always cleared so that the next Began can start a new touch.
                                this.touchFlag = false;
                                break;
                            }

                        case TouchPhase.Moved:
                            {
                                // Moving touches are ignored once the game manager is in GAMEOVER.
                                if( GS.m.gameManager != null && GS.m.gameManager.state == eGAMESTATE.GAMEOVER)
                                {
                                    return;
                                }
                                
                                // Dragging an ally before the game starts takes priority over
                                // panning.
                                if (this.touchFlag == true && this.raycastHit.collider != null && this.raycastHit.transform.gameObject.layer == LayerMask.NameToLayer("Minimap_Ally") && this.gameStartFlag == false)
                                {
                                    if (this.touchFlag == false || this.isDialog == true)
                                        return;

                                    // Read on every moving frame from the Squad on the root being
                                    // dragged.
                                    this.clickSquad = this.hitTransform.parent.GetComponent<Squad>().mySquadInfo;
                                    bool isReady = false;

                                    // In the tutorial only the expected type moves, and only units
                                    // whose IsHeroBoss value matches heroSelect. Any other touch
                                    // returns without moving or scaling anything.
                                    if (ZCV.m.isTutorial == true && this.isDialog == false)
                                    {
                                        if (this.clickSquad.squad.squadType == this.tutorialSquad)
                                        {
                                            if (this.heroSelect == false)
                                            {
                                                // infantry keep on the fixed position
                                                if (DataInfo.IsHeroBoss(this.clickSquad.squad.unitType) == false)
                                                {
                                                    this.hitTransform.parent.localPosition = GetMovablePosition(this.mainCamera.ScreenToWorldPoint(Input.GetTouch(0).position));
                                                }
                                                else return;
                                            }
                                            else
                                            {
                                                if (DataInfo.IsHeroBoss(this.clickSquad.squad.unitType) == true)
                                                {
                                                    this.hitTransform.parent.localPosition = GetMovablePosition(this.mainCamera.ScreenToWorldPoint(Input.GetTouch(0).position));
                                                }
                                                else return;                                            
                                            }
                                        }
                                        else return;
                                    }
                                    else
                                    {
                                        this.hitTransform.parent.localPosition = GetMovablePosition(this.mainCamera.ScreenToWorldPoint(Input.GetTouch(0).position));
                                    }

                                    // Looked up on the collider's parent; it carries the range
                                    // cover shown during the drag.
                                    this.objectFollow = this.hitTransform.GetComponent<ObjectFollower>();

                                    // The first moving frame of a drag enlarges the squad and
                                    // shows its range, once.
                                    if (this.unitScale == false)
                                    {
                                        this.hitTransform.parent.localScale = TouchControl.SQUAD_TOUCH_SCALE;
                                        this.unitScale = true;
                                        
                                        if( objectFollow.rangeCover != null)
                                        {
                                            objectFollow.rangeCover.SetActive(true);
                                        }
                                    }

                                    // Stops any camera glide while a squad is held.
                                    this.moveCamera = true;
                                }
                                else if (this.touchFlag == true && this.raycastHit.collider != null)
                                {
                                    // Unless the ray hit an object tagged MainCamera, panning
                                    // moves the camera itself; otherwise it moves the parent
                                    // stored at Began.
                                    if (this.hitTransform == null || this.raycastHit.transform.tag != "MainCamera")
                                        this.hitTransform = this.mainCamera.transform;
                                    // Offset from the touch start, multiplied by four, so a 0.5
                                    // unit drag gives 2.0.
                                    delta = (this.mainCamera.ScreenToWorldPoint(Input.GetTouch(0).position) - this.startPosition) * 4.0f;

                                    // An offset under 1, which is a finger move under 0.25 units,
                                    // counts as a tap and stops the glide.
                                    if (delta.magnitude < 1.0f)
                                    {
                                        this.moveCamera = true;
                                    }
                                    else
                                    {
                                        this.moveCamera = false;
                                        // The target is the current position minus the offset, so
                                        // the view moves against the finger: a finger moving 0.5
                                        // to the right moves the target 2.0 to the left.
                                        this.destPosition = this.hitTransform.localPosition - delta;
                                    }
                                }

                                // Shared by both branches above: clamp the target, then ease
                                // towards it.
                                if ((this.moveCamera == false) && (this.hitTransform != null))
                                {
                                    // z is held at -10, the same depth as CAMERA_FIRSTANIM_VECTOR.
                                    this.destPosition.z = -10;
                                    destPosition.y = this.CheckYposition(this.destPosition.y);
                                    this.xPosLimit = 7.68f + (DEFAULT_CAMSIZE - this.mainCamera.orthographicSize) * 1.78f;
                                
                                    // x is clamped to plus or minus xPosLimit.
                                    if (destPosition.x > xPosLimit)
                                    {
                                        this.destPosition.x = xPosLimit;
                                    }
                                    else if (this.destPosition.x < -xPosLimit)
                                    {
                                        this.destPosition.x = -xPosLimit;
                                    }

                                    // smoothing
                                    this.hitTransform.localPosition = Vector3.Slerp(this.hitTransform.localPosition, destPosition, Time.deltaTime * DELTA_SPEED);
                                }
                                break;
                            }

                        default:
                            {
                                break;
                            }
                    }
                }
                else
                {
                    // With no touch or three or more touches, the camera keeps gliding to the last
                    // destPosition after release, with the same clamping as during a drag.
                    if (this.moveCamera == false && this.touchFlag == false && (this.hitTransform != null))
                    {
                        this.destPosition.z = -10;
                        destPosition.y = this.CheckYposition(this.destPosition.y);
                        this.xPosLimit = 7.68f + (DEFAULT_CAMSIZE - this.mainCamera.orthographicSize) * 1.78f;
                        
                        if (destPosition.x > xPosLimit)
                        {
                            this.destPosition.x = xPosLimit;
                        }
                        else if (this.destPosition.x < -xPosLimit)
                        {
                            this.destPosition.x = -xPosLimit;
                        }
                        
                        this.hitTransform.localPosition = Vector3.Slerp(this.hitTransform.localPosition, destPosition, Time.deltaTime * DELTA_SPEED);
                    }
                }
			}
		}
	}
}
