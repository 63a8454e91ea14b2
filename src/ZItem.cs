/*
 * A base for UI items. Start collects every UIButton under the object, inactive ones included, and
 * subscribes OnButtonClick to each button's click. A subclass can therefore override one handler
 * for all of its buttons.
 */
using UnityEngine;
using SimpleJSON;

public class ZItem : MonoBehaviour
{
    public int index;

    protected UIButton[] btnList;

    Transform _thisTransform;
    /// <summary>
    /// Looks up the transform on first access and reuses it afterwards.
    /// </summary>
    public Transform thisTransform { get { if(_thisTransform == null) _thisTransform = gameObject.transform; return _thisTransform; } }

    //------------------------------------------//
    public virtual void Initialize() {
    }
    
    public virtual void Reset() {
    }

    //------------------------------------------//
    public virtual void Start() {
        // Calling Start a second time adds the handler to each button again.
        btnList = GetComponentsInChildren<UIButton>(true);
        if(btnList != null) {
            for(int i = 0; i < btnList.Length; ++i) {
                UIEventListener.Get(btnList[i].gameObject).onClick += OnButtonClick;
            }
        }
    }

    public virtual void OnButtonClick(GameObject senderObject) {
        if(gameObject != null && senderObject != null) {
            Debug.Log(gameObject.name + " OnButtonClick: " + senderObject.name);
        }
    }
}
