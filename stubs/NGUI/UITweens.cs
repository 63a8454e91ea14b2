// Stand-in for NGUI's animated pieces: UITweener with TweenPosition, TweenScale and TweenAlpha, TypewriterEffect,
// UISpriteAnimation and Spin. They advance every frame by the engine's simulated clock while enabled on an active
// object: tweens (unless ignoreTimeScale is off), the typewriter and sprite animations by the unscaled frame time, so
// they run on while the game is paused (Time.timeScale 0, as the tutorial and the settings popup do); Spin by
// Time.deltaTime.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
	public enum Style { Once, Loop, PingPong }

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float delay = 0f;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	protected bool mStarted;
	protected float mWaited;
	protected float mFactor;
	protected float mDirection = 1f;

	public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }
	public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }

	public void PlayForward() { Play(true); }

	/// <summary>Runs the tween towards "to" (forward) or "from", from where it stands; enables it.</summary>
	public void Play(bool forward = true)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	/// <summary>Puts the tween back at its start for the current direction, delay included, and shows that value.</summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mWaited = 0f;
		mFactor = mDirection < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	internal override void EngineTick()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!mStarted) { mStarted = true; mWaited = 0f; }
		if (mWaited < delay) { mWaited += delta; return; }

		mFactor += (duration > 0f ? delta / duration : 1f) * mDirection;
		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= System.MathF.Floor(mFactor);
			else if (mFactor < 0f) mFactor += System.MathF.Ceiling(-mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = 1f - (mFactor - 1f); mDirection = -1f; }
			else if (mFactor < 0f) { mFactor = -mFactor; mDirection = 1f; }
		}

		if (style == Style.Once && (mDirection > 0f ? mFactor >= 1f : mFactor <= 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
		else Sample(mFactor, false);
	}

	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		if (method == Method.EaseIn) val = 1f - System.MathF.Sin(0.5f * Mathf.PI * (1f - val));
		else if (method == Method.EaseOut) val = System.MathF.Sin(0.5f * Mathf.PI * val);
		else if (method == Method.EaseInOut) val = val - System.MathF.Sin(val * 2f * Mathf.PI) / (2f * Mathf.PI);
		OnUpdate(val, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	/// <summary>The local position.</summary>
	public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	/// <summary>The local scale.</summary>
	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	float mValue = 1f;

	/// <summary>The alpha of the widget or panel on this object.</summary>
	public float value
	{
		get { UIRect rect = GetComponent<UIRect>(); return rect != null ? rect.alpha : mValue; }
		set { mValue = value; UIRect rect = GetComponent<UIRect>(); if (rect != null) rect.alpha = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }
}

/// <summary>Reveals the text of the UILabel on its object a character at a time; starts when enabled or reset.</summary>
public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 20;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	UILabel mLabel;
	string mFullText = "";
	int mOffset;
	float mNextChar;
	bool mReset = true;
	bool mActive;

	public bool isActive { get { return mActive; } }

	void OnEnable()
	{
		mReset = true;
		mActive = true;
	}

	public void ResetToBeginning()
	{
		Finish();
		mReset = true;
		mActive = true;
		mNextChar = 0f;
		mOffset = 0;
	}

	/// <summary>Shows the whole text at once and reports the end.</summary>
	public void Finish()
	{
		if (!mActive) return;
		mActive = false;
		if (!mReset)
		{
			mOffset = mFullText.Length;
			if (mLabel != null) mLabel.text = mFullText;
		}
		EventDelegate.Execute(onFinished);
	}

	internal override void EngineTick()
	{
		if (!mActive) return;
		if (mReset)
		{
			mReset = false;
			mOffset = 0;
			mNextChar = 0f;
			mLabel = GetComponent<UILabel>();
			mFullText = mLabel != null ? mLabel.text : "";
		}
		mNextChar -= Time.unscaledDeltaTime;
		while (mOffset < mFullText.Length && mNextChar <= 0f)
		{
			++mOffset;
			mNextChar += 1f / Mathf.Max(1, charsPerSecond);
		}
		if (mLabel != null) mLabel.text = mFullText.Substring(0, mOffset);
		if (mOffset >= mFullText.Length)
		{
			mActive = false;
			EventDelegate.Execute(onFinished);
		}
	}
}

/// <summary>Steps the UISprite on its object through the atlas sprites whose names start with namePrefix.</summary>
public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix = "";
	public bool loop = true;

	bool mActive = true;
	int mIndex;
	float mDelta;

	public void Play() { mActive = true; }
	public void Pause() { mActive = false; }

	public void ResetToBeginning()
	{
		mActive = true;
		mIndex = 0;
		mDelta = 0f;
		ShowFrame();
	}

	List<string> Frames()
	{
		List<string> frames = new List<string>();
		UISprite sprite = GetComponent<UISprite>();
		if (sprite == null || sprite.atlas == null) return frames;
		foreach (string name in sprite.atlas.GetListOfSprites())
			if (string.IsNullOrEmpty(namePrefix) || name.StartsWith(namePrefix)) frames.Add(name);
		return frames;
	}

	void ShowFrame()
	{
		List<string> frames = Frames();
		if (mIndex < frames.Count) GetComponent<UISprite>().spriteName = frames[mIndex];
	}

	internal override void EngineTick()
	{
		if (!mActive || framesPerSecond <= 0) return;
		mDelta += Time.unscaledDeltaTime;
		float rate = 1f / framesPerSecond;
		if (mDelta < rate) return;
		mDelta -= rate;
		int count = Frames().Count;
		if (count == 0) return;
		if (++mIndex >= count)
		{
			mIndex = 0;
			mActive = loop;
		}
		if (mActive) ShowFrame();
	}
}

/// <summary>Turns its object by rotationsPerSecond (in turns per second about each axis).</summary>
public class Spin : MonoBehaviour
{
	public Vector3 rotationsPerSecond = new Vector3(0f, 0.1f, 0f);

	internal override void EngineTick()
	{
		transform.localRotation = transform.localRotation * Quaternion.Euler(rotationsPerSecond * (Time.deltaTime * 360f));
	}
}
