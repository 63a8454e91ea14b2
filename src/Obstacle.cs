/*
 * Flags units standing in this obstacle's trigger, and lets callers tint all of its sprites or
 * toggle its walkable colliders, which Awake turns off until a caller enables them.
 */
using UnityEngine;

public class Obstacle : ZObject
{
	public eOBSTACLE		obstacleType;
	public Collider2D[]		walkableColliders;
	
	SpriteRenderer[]		sprites;
	
	protected virtual void ZaxisControl(SpriteRenderer spriteRenderer)
	{
		// Objects lower on screen draw in front. For example, y 1.5 gives order -150 and y -2
		// gives 200; the cast truncates toward zero.
		int newZOrder = (int)(thisTransform.position.y * -100);
		spriteRenderer.sortingOrder = newZOrder;
	}

	public void SetColor(Color color)
	{
		for (int i = 0; i < sprites.Length; i++)
		{
			sprites[i].color = color;
		}
	}

	public override void Awake()
	{
		base.Awake();
		sprites = this.GetComponentsInChildren<SpriteRenderer>(true);
		SetEnableWalkableCollider(false);
	}

	public virtual void SetEnableWalkableCollider(bool enable)
	{
		for (int i = 0; i < walkableColliders.Length; i++)
		{
			walkableColliders[i].enabled = enable;
		}
	}

	protected virtual void OnTriggerOccured(Collider2D col)
	{
		Unit unit = col.GetComponent<Unit>();
		if (unit != null)
		{
			unit.SetObstacle(obstacleType, true, this);
		}
	}

	void OnTriggerStay2D(Collider2D col)
	{
		OnTriggerOccured(col);
	}
}
