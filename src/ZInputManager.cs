/*
 * Turns touch and left-mouse input into began, moved and ended callbacks that receive world
 * positions from the main camera. Listeners subscribe to each phase through AddDelegate and
 * RemoveDelegate. Each frame, Update polls touches first and then the mouse. Both sources feed the
 * same TouchBegan, TouchMoved and TouchEnded steps, which share isTouching, so a move or an end is
 * ignored unless a begin came first.
 */
using UnityEngine;

public class ZInputManager : MonoBehaviour
{
	public delegate void TouchDelegate(Vector2 position);
    
    TouchDelegate onTouchBegan;
    TouchDelegate onTouchMoved;
    TouchDelegate onTouchEnded;
	
	/// <summary>
	/// Holds -1 when no finger is being tracked.
	/// </summary>
	int currentFingerID = -1;
	public bool isTouching = false;
	public bool canMultiTouch = false;
	Vector2 prevMovePos;

    public void AddDelegate(eINPUT inputType, TouchDelegate addDelegate) {
        switch (inputType) {
        case eINPUT.TOUCH_BEGAN:
            onTouchBegan += addDelegate;
            break;
        case eINPUT.TOUCH_MOVED:
            onTouchMoved += addDelegate;
            break;
        case eINPUT.TOUCH_ENDED:
            onTouchEnded += addDelegate;
            break;
        }
    }

    public void RemoveDelegate(eINPUT inputType, TouchDelegate deleteDelegate) {
        switch (inputType) {
        case eINPUT.TOUCH_BEGAN:
            onTouchBegan -= deleteDelegate;
            break;
        case eINPUT.TOUCH_MOVED:
            onTouchMoved -= deleteDelegate;
            break;
        case eINPUT.TOUCH_ENDED:
            onTouchEnded -= deleteDelegate;
            break;
        }
    }

	// Update is called once per frame
	void Update () {
		CheckTouch();
        CheckMouse();
	}

	public
	void CheckTouch() {
		if (Input.touchCount > 0) {
			for (int i = 0; i < Input.touchCount; i++) {
				Touch touch = Input.touches[i];
				Debug.Log("CHECKTOUCH: " + i + " touch: " + touch.phase.ToString() + ", " + touch.fingerId
				          + ", currentFingerID " + currentFingerID + ", isTouching " + isTouching);
				
				switch (touch.phase) {
				case TouchPhase.Began:
					// Without multi-touch, a new finger is ignored while another one is down. With
					// multi-touch, each began touch replaces currentFingerID and fires began.
					if(isTouching == false || canMultiTouch == true) {
						currentFingerID = touch.fingerId;
						TouchBegan(touch.position);
					}
					break;
				case TouchPhase.Moved:
				case TouchPhase.Stationary:
					// Stationary touches count as moves, so the moved callback fires on every
					// frame the tracked finger stays down.
					if(currentFingerID == touch.fingerId || canMultiTouch == true) {
						TouchMoved(touch.position);
					}
					break;
				case TouchPhase.Ended:
					if(currentFingerID == touch.fingerId || canMultiTouch == true) {
						TouchEnded(touch.position);
						currentFingerID = -1;
					}
					break;
				}
			}
		}
	}

    public 
    void CheckMouse() {
        // Down is checked before up, so a press and a release in the same frame fire only began.
        if(Input.GetMouseButtonDown(0)) {
            TouchBegan(Input.mousePosition);
        }
        else if(Input.GetMouseButtonUp(0)) {
            TouchEnded(Input.mousePosition);
        }
        else if(Input.GetMouseButton(0)) {
            TouchMoved(Input.mousePosition);
        }
    }

	public 
	void CheckKeyboard() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
		}
	}

	void TouchBegan(Vector2 position) {
		isTouching = true;
		if(onTouchBegan != null) {
			// The screen position is converted only when a listener exists, and the Vector2
			// reaches ScreenToWorldPoint with a z of zero.
			Vector2 worldPos = Camera.main.ScreenToWorldPoint(position);
			onTouchBegan(worldPos);
		}
	}
	
	void TouchMoved(Vector2 position) {
		if(isTouching == false) {
			return;
		}
		prevMovePos = position;
		if(onTouchMoved != null) {
			Vector2 worldPos = Camera.main.ScreenToWorldPoint(position);
			onTouchMoved(worldPos);
		}
	}
	
	void TouchEnded(Vector2 position) {
		if(isTouching == false) {
			return;
		}

		// isTouching is cleared even when no end listener is subscribed.
		isTouching = false;
		if(onTouchEnded != null) {
			Vector2 worldPos = Camera.main.ScreenToWorldPoint(position);
			onTouchEnded(worldPos);
		}
	}
}
