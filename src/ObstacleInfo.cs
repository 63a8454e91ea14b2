/*
 * Holds one obstacle's type with its position, scale and sub-position.
 */
using UnityEngine;

public class ObstacleInfo
{
	public eOBSTACLE	obstacle;
	public Vector2		position;
	public Vector2		scale;
	public Vector2		subPosition;
}
