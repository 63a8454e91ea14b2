/*
 * Pools FxObject instances for a single FX type. MakeObject fills _objectList from one prefab. The
 * spawn methods call CheckMakeCount(1) and then reuse the first DEAD entry. FxManager sets fxType
 * and the shared facing flag, and each spawned FxObject reads both from this manager.
 */
using UnityEngine;

public class FxObjManager : ZObjectManager
{
    public FX fxType;
    /// <summary>
    /// Facing flag shared by every object in this pool. FxObject.Spawn reads it only at spawn time,
    /// so objects already alive keep their earlier facing.
    /// </summary>
    public bool iamLeft;

    public void SetType(FX newType)
    {
        fxType = newType;
    }

    // 방향에 따른 FX 연출 가능한 애. - 2014-05-12
    public void SetFxLeft(bool isLeft = false)
    {
        iamLeft = isLeft;
    }

    public void SpawnWithFollowObject(Vector3 position, FX fxType, float looptime, Unit followObject)
    {
        CheckMakeCount(1);
        // Takes the first DEAD entry. When no entry is DEAD, nothing is spawned and
        // _liveObjectCount stays unchanged.
        for (int i = 0; i < _objectList.Count; i++)
        {
            if (_objectList[i].state == ZObjectBase.eSTATE.DEAD)
            {
                FxObject tempObject = _objectList[i] as FxObject;
                tempObject.SpawnWithFollowObject(position, fxType, looptime, followObject);
                _liveObjectCount++;
                break;
            }
        }
    }
    public virtual void Spawn(Vector3 position, OnVoidDelegate onDelegate_)
    {
        CheckMakeCount(1);
        for (int i = 0; i < _objectList.Count; i++)
        {
            if (_objectList[i].state == ZObjectBase.eSTATE.DEAD)
            {
                FxObject tempObject = _objectList[i] as FxObject;
                tempObject.Spawn(position, onDelegate_);
                _liveObjectCount++;
                break;
            }
        }
    }

    protected override void MakeObject(int count)
    {
        GameObject tempGameObject;
        FxObject tempObject;
        // The prefab is loaded once and copied count times. Each copy is parented here so FxObject
        // can find this manager with GetComponentInParent.
        GameObject originalObjcet = (GameObject)Resources.Load(_strPrefabFullpath.ToString(), typeof(GameObject));

        for (int i = 0; i < count; i++)
        {
            tempGameObject = (GameObject)GameObject.Instantiate(originalObjcet, Vector3.zero, Quaternion.identity);
            tempGameObject.transform.parent = thisTransform;
            tempObject = tempGameObject.GetComponent<FxObject>();
            tempObject.SetType(fxType);
            tempObject.Initialize(this, null);
            _objectList.Add(tempObject);
        }
    }
}
