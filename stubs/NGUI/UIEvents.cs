// Stand-in for NGUI's input and event pieces: UIButtonColor, UIButton, UIEventListener, UIInput, EventDelegate,
// BetterList, NGUITools, NGUIDebug. Clicks arrive as the "OnClick" and "OnPress(bool)" messages that the host sends
// to the tapped object, as NGUI's camera does; a button that is not isEnabled takes no clicks (its collider is off
// in NGUI), so neither it nor a UIEventListener on the same object reacts.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	public Callback callback;

	public EventDelegate(Callback call) { callback = call; }

	public void Execute()
	{
		if (callback != null) callback();
	}

	/// <summary>Adds the callback unless the list already holds it.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null || callback == null) return null;
		foreach (EventDelegate d in list)
			if (d != null && d.callback == callback) return d;
		EventDelegate del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}

	public static void Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return;
		list.Clear();
		Add(list, callback);
	}

	/// <summary>Runs every delegate of the list in order (those a delegate adds run from the next time on).</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray())
			if (d != null) d.Execute();
	}
}

public class BetterList<T> : IEnumerable<T>
{
	T[] buffer = new T[0];
	public int size = 0;

	public T this[int i]
	{
		get { if (i < 0 || i >= size) throw new System.IndexOutOfRangeException(); return buffer[i]; }
		set { if (i < 0 || i >= size) throw new System.IndexOutOfRangeException(); buffer[i] = value; }
	}

	public void Add(T item)
	{
		if (size == buffer.Length) System.Array.Resize(ref buffer, System.Math.Max(8, size * 2));
		buffer[size++] = item;
	}

	public void Clear() { size = 0; }

	public IEnumerator<T> GetEnumerator()
	{
		for (int i = 0; i < size; ++i) yield return buffer[i];
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
}

public class UIButtonColor : MonoBehaviour
{
	public float duration = 0.2f;

	protected bool mColorKnown;
	protected Color mDefaultColor = Color.white;

	protected UIWidget TargetWidget() { return GetComponent<UIWidget>(); }

	/// <summary>The colour of the button's widget at rest; setting it recolours the widget.</summary>
	public Color defaultColor
	{
		get
		{
			if (!mColorKnown)
			{
				UIWidget w = TargetWidget();
				if (w != null) mDefaultColor = w.color;
				mColorKnown = true;
			}
			return mDefaultColor;
		}
		set
		{
			mDefaultColor = value;
			mColorKnown = true;
			UIWidget w = TargetWidget();
			if (w != null) w.color = value;
		}
	}
}

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] protected string mNormalSprite = "";
	public string hoverSprite = "";
	public string pressedSprite = "";
	public string disabledSprite = "";
	[SerializeField] protected bool mIsEnabled = true;
	protected bool mPressed;

	/// <summary>The sprite shown at rest; setting it shows it at once when the button is at rest.</summary>
	public string normalSprite
	{
		get { return mNormalSprite; }
		set { mNormalSprite = value; ShowStateSprite(); }
	}

	public bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set
		{
			mIsEnabled = value;
			if (!value) mPressed = false;
			ShowStateSprite();
		}
	}

	protected void ShowStateSprite()
	{
		UISprite sprite = GetComponent<UISprite>();
		if (sprite == null) return;
		string name = mNormalSprite;
		if (!isEnabled) { if (!string.IsNullOrEmpty(disabledSprite)) name = disabledSprite; }
		else if (mPressed && !string.IsNullOrEmpty(pressedSprite)) name = pressedSprite;
		if (!string.IsNullOrEmpty(name)) sprite.spriteName = name;
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (!isEnabled) return;
		mPressed = isPressed;
		ShowStateSprite();
	}

	protected virtual void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public VoidDelegate onClick;
	public BoolDelegate onPress;

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}

	bool Blocked()
	{
		UIButton button = GetComponent<UIButton>();
		return button != null && !button.isEnabled;
	}

	void OnClick()
	{
		if (onClick != null && !Blocked()) onClick(gameObject);
	}

	void OnPress(bool isPressed)
	{
		if (onPress != null && !Blocked()) onPress(gameObject, isPressed);
	}
}

public class UIInput : MonoBehaviour
{
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	[SerializeField, HideInInspector] protected UILabel mLabel;
	[SerializeField] protected string mValue = "";

	/// <summary>The label that shows the text: the one the view names, else the first under the input, else one
	/// added to the input's own object.</summary>
	public UILabel label
	{
		get
		{
			if (mLabel == null) mLabel = GetComponentInChildren<UILabel>();
			if (mLabel == null) mLabel = gameObject.AddComponent<UILabel>();
			return mLabel;
		}
		set { mLabel = value; }
	}

	/// <summary>The typed text; the label shows it.</summary>
	public string value
	{
		get { return mValue; }
		set
		{
			mValue = value ?? "";
			label.text = mValue;
		}
	}

	/// <summary>Ends the typing (the host calls it after setting value): runs onSubmit.</summary>
	public void Submit() { EventDelegate.Execute(onSubmit); }
}

public static class NGUITools
{
	/// <summary>A new empty child of the parent, on the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		Attach(go, parent);
		return go;
	}

	/// <summary>A copy of the prefab made a child of the parent at its origin, on the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		Attach(go, parent);
		return go;
	}

	static void Attach(GameObject go, GameObject parent)
	{
		if (go == null || parent == null) return;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	/// <summary>The first T on the object or on one of its parents.</summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}
}

public static class NGUIDebug
{
	public static void Log(params object[] objs)
	{
		UnityEngine.Debug.Log(string.Join(", ", System.Array.ConvertAll(objs ?? new object[0], o => o == null ? "null" : o.ToString())));
	}

	public static void Clear() { }
}
