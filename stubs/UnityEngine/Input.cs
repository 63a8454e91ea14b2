// Stand-in for UnityEngine's input (Input, Touch, TouchPhase, KeyCode). The host feeds it between frames:
// SetMouse, SetTouches, PressKey and acceleration. What it feeds holds from the next frame on; the "Down"/"Up"
// answers and the touch phases Began/Moved/Ended last that one frame. As on a phone, the first touch also moves
// and presses mouse button 0.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3 }

	public enum KeyCode { Escape = 27 }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;

		public Touch(int fingerId, Vector2 position, TouchPhase phase)
		{
			this.fingerId = fingerId;
			this.position = position;
			this.phase = phase;
			deltaPosition = Vector2.zero;
		}
	}

	public static class Input
	{
		static Vector3 mouse;
		static bool mouseHeld;
		static int mouseDownFrame = -1, mouseUpFrame = -1;
		static Touch[] fed = new Touch[0];
		static int touchFrame = -1;
		static readonly Dictionary<KeyCode, int> keyFrames = new Dictionary<KeyCode, int>();

		// The number that Time.frameCount has during the next frame.
		static int NextFrame => Time.frameCount + 1;

		public static Vector3 acceleration { get; set; }

		public static Vector3 mousePosition => mouse;

		public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
		public static bool GetMouseButtonDown(int button) => button == 0 && mouseDownFrame == Time.frameCount;
		public static bool GetMouseButtonUp(int button) => button == 0 && mouseUpFrame == Time.frameCount;

		public static bool GetKeyDown(KeyCode key) => keyFrames.TryGetValue(key, out int frame) && frame == Time.frameCount;

		// The touches of this frame: after the frame they were fed in, Began and Moved touches stay as Stationary
		// and Ended ones are gone.
		public static Touch[] touches
		{
			get
			{
				if (Time.frameCount == touchFrame) return (Touch[])fed.Clone();
				var held = new List<Touch>();
				foreach (Touch t in fed)
				{
					if (t.phase == TouchPhase.Ended) continue;
					Touch s = t;
					s.phase = TouchPhase.Stationary;
					s.deltaPosition = Vector2.zero;
					held.Add(s);
				}
				return held.ToArray();
			}
		}

		public static int touchCount => touches.Length;

		public static Touch GetTouch(int index) => touches[index];

		// The host: the mouse is at a screen position (pixels, origin bottom left), button 0 held or not.
		public static void SetMouse(Vector3 position, bool down)
		{
			mouse = position;
			if (down && !mouseHeld) mouseDownFrame = NextFrame;
			if (!down && mouseHeld) mouseUpFrame = NextFrame;
			mouseHeld = down;
		}

		// The host: the touches of the next frame (fingerId, screen position, phase). deltaPosition is taken from
		// the finger's last position.
		public static void SetTouches(params Touch[] next)
		{
			Touch[] last = touches;
			next = (Touch[])next.Clone();
			for (int i = 0; i < next.Length; i++)
				foreach (Touch t in last)
					if (t.fingerId == next[i].fingerId && next[i].phase != TouchPhase.Began)
						next[i].deltaPosition = next[i].position - t.position;
			fed = next;
			touchFrame = NextFrame;
			if (next.Length > 0) SetMouse(next[0].position, next[0].phase != TouchPhase.Ended);
		}

		// The host: a key goes down during the next frame.
		public static void PressKey(KeyCode key)
		{
			keyFrames[key] = NextFrame;
		}

		// For Engine.Reset: frame numbers start again, so nothing fed before may count.
		internal static void Reset()
		{
			mouse = acceleration = Vector3.zero;
			mouseHeld = false;
			mouseDownFrame = mouseUpFrame = touchFrame = -1;
			fed = new Touch[0];
			keyFrames.Clear();
		}
	}
}
