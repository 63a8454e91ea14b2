/*
 * Component with one public stage number, marked to run in edit mode.
 */
using UnityEngine;


[ExecuteInEditMode]
public class ZStageMaker : MonoBehaviour
{
    public int stage;
}
