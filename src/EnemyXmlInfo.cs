/*
 * Unity component exposing a single public integer, level, as serialized data.
 */
using UnityEngine;

public class EnemyXmlInfo : MonoBehaviour
{
    public int level;
}
