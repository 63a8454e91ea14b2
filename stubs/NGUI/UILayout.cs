// Stand-in for NGUI's layout pieces: UIScrollView, UIGrid, UIWrapContent, UIFollowTarget. Nothing is drawn; they
// place children (grid cells, wrapped list rows) and move the scrolled panel the way the game reads them back.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

	public Movement movement = Movement.Horizontal;
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;

	bool mStartKnown;
	Vector3 mStartPosition;
	Vector2 mStartClipOffset;

	UIPanel panel { get { return GetComponent<UIPanel>(); } }

	void KeepStart()
	{
		if (mStartKnown) return;
		mStartKnown = true;
		mStartPosition = transform.localPosition;
		UIPanel p = panel;
		if (p != null) mStartClipOffset = p.clipOffset;
	}

	/// <summary>Scrolls the content by the given local offset (restricted to the movement axis): the view moves,
	/// the panel's clipped area moves the other way, and the panel's onClipMove is told.</summary>
	public void MoveRelative(Vector3 relative)
	{
		KeepStart();
		if (movement == Movement.Horizontal) relative.y = 0f;
		else if (movement == Movement.Vertical) relative.x = 0f;
		relative.z = 0f;
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p == null) return;
		p.clipOffset -= new Vector2(relative.x, relative.y);
		if (p.onClipMove != null) p.onClipMove(p);
	}

	/// <summary>Scrolls back to the start of the content.</summary>
	public void ResetPosition()
	{
		KeepStart();
		transform.localPosition = mStartPosition;
		UIPanel p = panel;
		if (p == null) return;
		p.clipOffset = mStartClipOffset;
		if (p.onClipMove != null) p.onClipMove(p);
	}
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	/// <summary>Cells per row (or column); 0 puts every cell on one line.</summary>
	public int maxPerLine = 0;
	public bool hideInactive = true;

	void Start() { Reposition(); }

	/// <summary>The children that take a cell, in order.</summary>
	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		Transform t = transform;
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf) list.Add(child);
		}
		return list;
	}

	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return index < list.Count ? list[index] : null;
	}

	/// <summary>Lays the children out in cells, left to right and top to bottom from the grid's origin.</summary>
	public void Reposition()
	{
		List<Transform> list = GetChildList();
		int x = 0, y = 0;
		foreach (Transform t in list)
		{
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	/// <summary>The range of real indices rows may take; equal values leave it open.</summary>
	public int minIndex = 0;
	public int maxIndex = 0;
	public OnInitializeItem onInitializeItem;

	protected UIPanel mPanel;
	protected UIScrollView mScroll;
	protected bool mHorizontal;
	protected List<Transform> mChildren = new List<Transform>();

	protected virtual void Start()
	{
		SortBasedOnScrollMovement();
		if (mPanel != null) mPanel.onClipMove = OnMove;
	}

	protected virtual void OnMove(UIPanel panel) { WrapContent(); }

	bool CacheScrollView()
	{
		mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
		mScroll = mPanel != null ? mPanel.GetComponent<UIScrollView>() : null;
		if (mScroll == null) return false;
		if (mScroll.movement == UIScrollView.Movement.Horizontal) mHorizontal = true;
		else if (mScroll.movement == UIScrollView.Movement.Vertical) mHorizontal = false;
		else return false;
		return true;
	}

	/// <summary>Orders the rows along the scroll axis, puts them one itemSize apart from the origin (rightwards or
	/// downwards) and initialises each with its real index.</summary>
	public void SortBasedOnScrollMovement()
	{
		if (!CacheScrollView()) return;
		mChildren.Clear();
		for (int i = 0; i < transform.childCount; ++i) mChildren.Add(transform.GetChild(i));
		if (mHorizontal) mChildren.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else mChildren.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			t.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
			UpdateItem(t, i);
		}
	}

	/// <summary>Moves the rows that left the panel's view to the other end (as often as needed), within
	/// minIndex..maxIndex, and initialises each moved row with its new real index.</summary>
	public void WrapContent()
	{
		if (mPanel == null || mChildren.Count == 0) return;
		float extents = itemSize * mChildren.Count * 0.5f;
		Vector3 center = transform.InverseTransformPoint(mPanel.transform.TransformPoint(mPanel.clipOffset));
		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			if (t == null) continue;
			Vector3 pos = t.localPosition;
			bool moved = false;
			while (true)
			{
				float distance = mHorizontal ? pos.x - center.x : pos.y - center.y;
				float shift = distance < -extents ? extents * 2f : distance > extents ? -extents * 2f : 0f;
				if (shift == 0f) break;
				Vector3 next = pos;
				if (mHorizontal) next.x += shift; else next.y += shift;
				int realIndex = (int)System.Math.Round((mHorizontal ? next.x : next.y) / itemSize);
				if (minIndex != maxIndex && (realIndex < minIndex || realIndex > maxIndex)) break;
				pos = next;
				moved = true;
			}
			if (moved)
			{
				t.localPosition = pos;
				UpdateItem(t, i);
			}
		}
	}

	protected virtual void UpdateItem(Transform item, int index)
	{
		if (onInitializeItem == null) return;
		Vector3 pos = item.localPosition;
		int realIndex = (int)System.Math.Round((mHorizontal ? pos.x : pos.y) / itemSize);
		onInitializeItem(item.gameObject, index, realIndex);
	}
}

public class UIFollowTarget : MonoBehaviour
{
	/// <summary>The world object to stay over (set by code); every frame the UI object is placed where the main camera
	/// sees it, through the UI camera above it in the hierarchy (NGUI's UI root holds that camera).</summary>
	[HideInInspector] public Transform target;

	internal override void EngineTick()
	{
		if (target == null) return;
		Camera game = Camera.main;
		Camera ui = NGUITools.FindInParents<Camera>(gameObject);
		if (game == null || ui == null) return;
		Vector3 pos = ui.ViewportToWorldPoint(game.WorldToViewportPoint(target.position));
		pos.z = 0f;
		transform.position = pos;
	}
}
