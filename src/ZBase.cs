/*
 * Base component that caches its Transform; thisTransform fetches it on first read if Awake has
 * not yet stored it.
 */
using UnityEngine;

public class ZBase : MonoBehaviour
{
    Transform _thisTransform;

    public Transform thisTransform
    {
        get  
        {
            if(null == _thisTransform) 
                _thisTransform = gameObject.transform;

            return _thisTransform;
        }
    }

    public virtual void Awake()
    {
        _thisTransform = gameObject.transform;
    }
}
