/*
 * Holds a single public UILabel reference, lblText, and nothing else.
 */
using UnityEngine;

public class WrapTestItem : MonoBehaviour
{
	public UILabel lblText;
}
