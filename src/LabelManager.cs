/*
 * Pools floating damage labels. Initialize builds the pool from the DamageLabel prefab through the
 * base object manager. Each spawn call reuses the first pooled label in DEAD state and starts its
 * tween with a value, position and color type. MakeObject adds each label to both _objectList and
 * label_Control together, so index i refers to the same label in both.
 */
using UnityEngine;
using System.Collections.Generic;

public class LabelManager : ZObjectManager 
{
	public enum eFONTCOLOR
	{
		DEFAULT = 0,
		CRITICAL,
		SKILLDAMAGE,
		HEAL,
		PARRY,
		EXP,
		CRITICAL_NUMBER,
		OBJECTDAMAGE,
		MAX,
	}

	private string STR_PREFAB_DAMAGE_LABEL = "DamageLabel";

	private List<Label_Control> label_Control;

	/// <summary>
	/// One color per eFONTCOLOR value before MAX, in the same order; for example, PARRY is
	/// half-transparent white.
	/// </summary>
	public Color[] fontColor = new Color[]
	{
		Color.white,
		Color.red,
		new Color(0.9137255f, 1f, 0.078431375f, 1),
		Color.green,
		new Color(1f, 1f, 1f, 0.5f),
		new Color(0f, 0.8352941f, 0.9019608f, 1),
		Color.white,
		new Color(1f, 0.25882354f, 0, 1f)
	};

	public void Initialize(int initCount)
	{
		// Must exist before any MakeObject call, which appends to it.
		label_Control = new List<Label_Control>();
      	int makeCount = initCount;
		base.Initialize(STR_PREFAB_DAMAGE_LABEL, makeCount);
   	}

    protected override void MakeObject(int count)
    {
    	GameObject newObject;
    	Label_Control labelScript;
    	GameObject resource = (GameObject) Resources.Load(_strPrefabFullpath.ToString(), typeof(GameObject));
		for(int i=0; i<count; ++i) {
			newObject = Instantiate(resource, Vector3.zero, Quaternion.identity) as GameObject;
			newObject.transform.parent = thisTransform;
			newObject.transform.localPosition = Vector3.one;
			newObject.transform.localScale = Vector3.one;
			labelScript = newObject.GetComponent<Label_Control>();
			labelScript.Initialize(this, null);
			_objectList.Add(labelScript);
			label_Control.Add(labelScript);
		}
    }
    
    public void SpawnFloat(Vector3 targetPos, eFONTCOLOR eFONTCOLOR, float addValue, Transform unitTransform)
	{
		CheckMakeCount(1);
		
		int count = 0;
		// Takes the first DEAD label, spawns it, counts it as live and starts its tween. count
		// reaching 1 ends the loop, so at most one label spawns per call, and none shows if no
		// label is DEAD.
		for(int i=0; i<_objectList.Count; ++i) {
			if(_objectList[i].state == ZObjectBase.eSTATE.DEAD) {
				_objectList[i].Spawn(Vector3.zero, eSPAWNTYPE.DEFAULT, gameObject);
				_liveObjectCount++;
				count++;

				label_Control[i].StartLabelTweenFloat(addValue, targetPos, unitTransform, eFONTCOLOR);
						
				if(count >= 1) {
					break;
				}
			}
		}
	}
	public void SpawnString(Vector3 targetPos, eFONTCOLOR eFONTCOLOR, string addValue)
	{
		CheckMakeCount(1);
		
		int count = 0;
		for(int i=0; i<_objectList.Count; ++i) {
			if(_objectList[i].state == ZObjectBase.eSTATE.DEAD) {
				// EXP labels have their scale reset to one before spawning.
				if(eFONTCOLOR == LabelManager.eFONTCOLOR.EXP) {
					_objectList[i].transform.localScale = Vector3.one;
				}

				_objectList[i].Spawn(Vector3.zero, eSPAWNTYPE.DEFAULT, gameObject);
				_liveObjectCount++;
				count++;

				label_Control[i].StartLabelTweenString(addValue, targetPos, eFONTCOLOR);
						
				if(count >= 1) {
					break;
				}
			}
		}
	}
}
