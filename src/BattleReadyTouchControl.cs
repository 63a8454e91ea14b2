/*
 * Handles pointer input for dragging allied squads before battle; FrameUpdate must be called each
 * frame by other code. A press raycasts under the pointer and records the hit collider's parent,
 * ignoring colliders on the "2DGUI" layer. While held over a "Minimap_Ally" hit, the squad follows
 * the pointer inside a clamped area, enlarged, with its range cover shown. Release plays a smoke
 * effect, restores scale and hides the cover.
 */
using UnityEngine;

public class BattleReadyTouchControl : MonoBehaviour {

	const float MINSCALE = 2.5f;
	const float DEFAULT_CAMSIZE = 3.6f;
	const float DELTA_SPEED = 15.0f;
	const float CAMERA_FIRSTANIM_DELTA_SPEED = 0.2f;
	readonly Vector3 CAMERA_FIRSTANIM_VECTOR = new Vector3(0, 0, -10);
	public static Vector3 SQUAD_TOUCH_SCALE = new Vector3 (1.5f, 1.5f, 1.5f);

	bool touchFlag;
	float xPosLimit;
	
	Vector3 delta;
	Vector3 startPosition;
	public Vector3 destPosition;
	Camera mainCamera;
	RaycastHit2D raycastHit;
	public Transform mainCameraCollider;

	Transform hitTransform;
	
	bool unitScale;

	void Start() {
		mainCamera = Camera.main;
	}

	Vector3 screenPoint;

	ObjectFollower objectFollow;

	/// <summary>
	/// Limits yValue so that orthographicSize plus its magnitude stays within DEFAULT_CAMSIZE,
	/// keeping the sign. With size 3.0, an input of 1.0 gives 0.6 and -1.0 gives -0.6.
	/// </summary>
	private float CheckYposition(float yValue)
	{
		float tempYValue = yValue;

		if(yValue > 0.0f)
		{
			if(mainCamera.orthographicSize + yValue > DEFAULT_CAMSIZE)
			{
				tempYValue = DEFAULT_CAMSIZE - mainCamera.orthographicSize;
			}
		}
		else if(yValue < 0.0f)
		{
			if(mainCamera.orthographicSize + yValue*-1.0f > DEFAULT_CAMSIZE)
			{
				tempYValue = mainCamera.orthographicSize - DEFAULT_CAMSIZE;
			}
		}
		else
		{
			if(mainCamera.orthographicSize == DEFAULT_CAMSIZE)
			{
				tempYValue = 0.0f;
			}
		}

		return tempYValue;
	}
	public bool isGameOver;

	/// <summary>
	/// 유닛 터치 범위
	/// </summary>
	Vector3 GetMovablePosition(Vector3 position)
	{
		// Clamps x to [-11.5, -4.5] and y to [-1.5, 1.5], and flattens z. For example, (-2, 3, 5)
		// becomes (-4.5, 1.5, 0).
		Vector3 zeroPos = position;
		if(zeroPos.x < -11.5f)
		{
			zeroPos.x = -11.5f;
		}
		else if(zeroPos.x > -4.5f)
		{
			zeroPos.x = -4.5f;
		}
		if(zeroPos.y > 1.5f)
		{
			zeroPos.y = 1.5f;
		}
		else if(zeroPos.y < -1.5f)
		{
			zeroPos.y = -1.5f;
		}
		zeroPos.z = 0.0f;
		return zeroPos;
	}

	public void FrameUpdate() {
		if(Input.GetMouseButtonDown(0))
		{
			// A new press is ignored while a drag is still active.
			if(touchFlag)
			{
				return;
			}
			raycastHit = Physics2D.Raycast(mainCamera.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
			if(raycastHit.collider != null)
			{
				if(LayerMask.LayerToName(raycastHit.collider.gameObject.layer) == "2DGUI") {
					Debug.LogError("HEHE");
					return;
				}
				// The squad object is the parent of hitTransform, one level above it.
				hitTransform = (raycastHit.collider.transform.parent).transform;

				startPosition = mainCamera.ScreenToWorldPoint(Input.mousePosition);

				touchFlag = true;
			}
		}
		if(Input.GetMouseButtonUp(0))
		{
			
			if(raycastHit.collider != null)
			{
				if(raycastHit.transform.gameObject.layer == LayerMask.NameToLayer("Minimap_Ally"))
				{
					eSQUADTYPE myType = hitTransform.parent.GetComponent<Squad>().mySquadInfo.squad.squadType;
					ZUtil.SpawnParticle(hitTransform.transform.position, "cfx_as/CFXM3_Hit_SmokePuff_Ready");
				
					hitTransform.parent.localScale = Vector3.one;
					// objectFollow is assigned during the drag step below.
					if(objectFollow.rangeCover != null) {
						objectFollow.rangeCover.SetActive(false);
					}
					unitScale = false;
				}
			}

			// The drag ends on release even when no squad was hit.
			touchFlag = false;
		}
		
		if(touchFlag && raycastHit.collider != null)
		{
			if(raycastHit.transform.gameObject.layer == LayerMask.NameToLayer("Minimap_Ally"))
			{
				if(touchFlag == false)
				{
					return;
				}

				hitTransform.parent.localPosition = GetMovablePosition(mainCamera.ScreenToWorldPoint(Input.mousePosition));

				objectFollow = hitTransform.GetComponent<ObjectFollower>();
				
				// unitScale makes the enlargement and cover activation run only once per drag.
				if(unitScale == false)
				{
					hitTransform.parent.localScale = SQUAD_TOUCH_SCALE;
					unitScale = true;

					if(objectFollow.rangeCover != null) {
						objectFollow.rangeCover.SetActive(true);
					}
				}
			}
			
		}
	}
}
