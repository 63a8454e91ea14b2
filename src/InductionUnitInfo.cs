/*
 * Holds editor-assigned UILabel references; its Start and Update bodies are empty.
 */
using UnityEngine;

public class InductionUnitInfo : MonoBehaviour
{
    public UILabel[] uiLabel;

	void Start ()
    {
    }
	
	void Update ()
    {
	    
	}
}
