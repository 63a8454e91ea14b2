// Stand-in for NGUI's widgets (UIRect, UIWidget, UILabel, UIBasicSprite, UISprite, UI2DSprite, UIAtlas, UIPanel,
// UIProgressBar, UISlider): they keep what the game sets and reads back; nothing is drawn.
// UIAtlas: an atlas knows the sprites in its spriteList, which a view may give by name ("spriteList = [5]",
// "spriteList[0].name = Star_1", ...); a placeholder atlas that Resources.Load gives for an art path knows none, so
// GetSprite answers null (callers then show their dummy icon) and GetListOfSprites is empty. A UISprite whose view
// names no atlas uses such a placeholder.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public GameObject cachedGameObject { get { return gameObject; } }
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public int width { get { return mWidth; } set { mWidth = System.Math.Max(2, value); } }
	public int height { get { return mHeight; } set { mHeight = System.Math.Max(2, value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}

	/// <summary>Sizes the widget to its content; a plain widget has none and keeps its size.</summary>
	public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	[SerializeField] protected string mText = "";
	public int fontSize = 16;
	public bool multiLine = true;

	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UIBasicSprite : UIWidget
{
	[SerializeField] protected float mFillAmount = 1f;
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
	[SerializeField, HideInInspector] protected UIAtlas mAtlas;
	[SerializeField] protected string mSpriteName = "";

	/// <summary>The atlas a view or the code gave, else the blank placeholder atlas that stands for the prefab's art.</summary>
	public UIAtlas atlas
	{
		get
		{
			if (mAtlas == null) mAtlas = Resources.Load("atlas", typeof(UIAtlas)) as UIAtlas;
			return mAtlas;
		}
		set { mAtlas = value; }
	}
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

public class UI2DSprite : UIBasicSprite
{
	[SerializeField] protected Sprite mSprite;
	public Sprite sprite2D { get { return mSprite; } set { mSprite = value; } }
}

/// <summary>One named sprite of an atlas.</summary>
[System.Serializable]
public class UISpriteData
{
	public string name = "";
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData s in spriteList)
			if (s != null && s.name == name) return s;
		return null;
	}

	public BetterList<string> GetListOfSprites()
	{
		BetterList<string> list = new BetterList<string>();
		foreach (UISpriteData s in spriteList)
			if (s != null) list.Add(s.name);
		return list;
	}
}

public class UIPanel : UIRect
{
	public delegate void OnClippingMoved(UIPanel panel);

	/// <summary>Called when the scroll view moves the panel's clipped area.</summary>
	public OnClippingMoved onClipMove;
	public int sortingOrder = 0;
	public Vector2 clipOffset = Vector2.zero;

	[SerializeField] protected float mAlpha = 1f;
	[SerializeField] protected int mDepth = 0;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
}

public class UIProgressBar : MonoBehaviour
{
	[SerializeField] protected float mValue = 1f;
	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar { }
