/*
 * Keeps a pool of heal effects built from the HealFX prefab. Spawn takes the first dead pooled
 * effect, places and tints it for an enemy or an ally, and starts that effect's own timer, which
 * later hands it back to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class HealFXManager : ZObjectManager
{            
    private string STR_PREFAB_HEAL_FX = "HealFX";    

    private List<HealFX> healFX = null;

    public void Initialize(int initCount)
    {
        healFX = new List<HealFX>();

        // The pool size grows with the count passed in: initCount 3 gives (3 + 1) * 5 = 20
        // objects.
        int stackCount = (initCount + 1) * 5;
                
        base.Initialize(STR_PREFAB_HEAL_FX, stackCount);        
    }

    protected override void MakeObject(int count)
    {        
        GameObject prefab = Resources.Load(_strPrefabFullpath.ToString(), typeof(GameObject)) as GameObject;

        HealFX fx = null;

        for (int i = 0; i < count; i++)
        {
            GameObject newObj = (GameObject)GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity);
            newObj.transform.parent = thisTransform;

            fx = newObj.GetComponent<HealFX>();

            fx.Initialize(this, null);

            _objectList.Add(fx);

            healFX.Add(fx);
        }
    }   

    public void Spawn(Vector3 targetPos, bool iamEnemy)
    {
        CheckMakeCount(1);

        int useCount = 0;
        for (int i = 0; i < _objectList.Count; i++)
        {
            if (_objectList[i].state == ZObjectBase.eSTATE.DEAD)
            {
                _objectList[i].Spawn(targetPos, eSPAWNTYPE.DEFAULT, gameObject);

                if (iamEnemy == true)
                {
                    // Both branches set a color, because a reused effect would otherwise keep the
                    // tint from its previous spawn.
                    _objectList[i].GetComponent<SpriteRenderer>().color = Color.red;
                }
                else
                {
                    _objectList[i].GetComponent<SpriteRenderer>().color = Color.white;
                }                

                _liveObjectCount++;

                useCount++;

                // healFX is read at the same index as _objectList, which holds because MakeObject
                // adds each new effect to both lists together.
                healFX[i].SkillEndTimer();

                // At most one effect is shown per call; if no pooled effect is dead, nothing is
                // shown.
                if (useCount >= 1)
                {
                    break;
                }
            }
        }
    }   
}
