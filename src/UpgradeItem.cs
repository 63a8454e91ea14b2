/*
 * Hides the parent object of every item slot in Start; SetItem then shows the first count slots. A
 * SetItem call must come after Start, or Start hides the slots again.
 */
using UnityEngine;

public class UpgradeItem : MonoBehaviour {

	public UISprite[] itemBackground;
	public UISprite[] item;
	public UILabel[] itemLabel;

	public UpgradeItem(){}

	public void SetItem(int count)
	{
		// A count larger than itemBackground's length throws an index exception.
		for (int i = 0; i < count; i++) {
			itemBackground[i].transform.parent.gameObject.SetActive(true);
		}
	}

	void Start () 
	{
		for (int i = 0; i < itemBackground.Length; i++) {
			itemBackground[i].transform.parent.gameObject.SetActive(false);
		}
	}
	
	void Update ()
	{
	
	}
}
