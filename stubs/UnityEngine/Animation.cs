// Stand-in for UnityEngine's Animator and legacy Animation: named clips (from a view) with a length and events;
// playing a clip runs it on the simulated clock and sends its events to the object by name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
		/// <summary>The view's parameter (string, int or float), or null.</summary>
		internal object parameter;
	}

	public sealed class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
	}

	/// <summary>A clip being played: its time runs on the clock and its events fire as the time passes them.</summary>
	public sealed class AnimationState
	{
		internal AnimationClip clip;
		internal bool playing;
		public float time;
		public float speed = 1f;
		public string name => clip.name;
		public float length => clip.length;

		/// <summary>Advances by dt; returns false when a clip that does not loop has ended.</summary>
		internal void Advance(GameObject go, float dt, bool loop)
		{
			float from = time, to = time + dt;
			bool first = true;
			while (true)
			{
				float end = clip.length > 0 ? Math.Min(to, clip.length) : to;
				foreach (AnimationEvent e in clip.events.ToArray())
					if ((e.time > from || first && e.time == from && from == 0) && e.time <= end && !go.destroyed)
						go.SendMessage(e.functionName, e.parameter, SendMessageOptions.RequireReceiver);
				first = false;
				if (clip.length <= 0 || to < clip.length) { time = to; return; }
				if (!loop) { time = clip.length; playing = false; return; }
				to -= clip.length;
				from = 0;
				first = true;
				if (to <= 0) { time = to; return; }
			}
		}
	}

	public class Animator : Behaviour
	{
		internal List<AnimationClip> clips = new List<AnimationClip>();
		[NonSerialized] AnimationState state;
		[NonSerialized] int lastTick = -10;
		[NonSerialized] bool played;
		public float speed = 1f;

		public static int StringToHash(string name)
		{
			int h = 17;
			foreach (char c in name) h = h * 31 + c;
			return h;
		}

		public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
		public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);
		/// <summary>Starts the clip of that name; without a normalizedTime a clip that is still playing goes on.</summary>
		public void Play(string stateName, int layer, float normalizedTime) =>
			Play(clips.Find(c => c.name == stateName), normalizedTime);
		public void Play(int stateNameHash) => Play(stateNameHash, -1, float.NegativeInfinity);
		public void Play(int stateNameHash, int layer) => Play(stateNameHash, layer, float.NegativeInfinity);
		public void Play(int stateNameHash, int layer, float normalizedTime) =>
			Play(clips.Find(c => StringToHash(c.name) == stateNameHash), normalizedTime);

		void Play(AnimationClip clip, float normalizedTime)
		{
			if (clip == null) { Debug.LogWarning("Animator.Play: no such state on " + name); return; }
			played = true;
			if (state != null && state.clip == clip && state.playing && float.IsNegativeInfinity(normalizedTime)) return;
			state = new AnimationState { clip = clip, playing = true };
			if (!float.IsNegativeInfinity(normalizedTime)) state.time = normalizedTime * clip.length;
		}

		internal override void EngineTick()
		{
			// Entering play (first frame, or after being inactive) starts the default state: the view's first clip.
			if (lastTick != Time.frameCount - 1 && !played && clips.Count > 0) { state = null; Play(clips[0], 0); }
			played = false;
			lastTick = Time.frameCount;
			if (state != null && state.playing)
				state.Advance(gameObject, Time.deltaTime * speed, state.clip.wrapMode == WrapMode.Loop);
		}
	}

	public class Animation : Behaviour
	{
		internal List<AnimationClip> clips = new List<AnimationClip>();
		[NonSerialized] Dictionary<string, AnimationState> states;
		[NonSerialized] AnimationState current;
		[NonSerialized] int lastTick = -10;
		[NonSerialized] bool played;
		public AnimationClip clip;
		public WrapMode wrapMode;
		public bool playAutomatically = true;

		public AnimationClip GetClip(string name) => clips.Find(c => c.name == name);

		public AnimationState this[string name]
		{
			get
			{
				states = states ?? new Dictionary<string, AnimationState>();
				if (!states.TryGetValue(name, out AnimationState s))
				{
					AnimationClip c = GetClip(name);
					if (c == null) return null;
					states[name] = s = new AnimationState { clip = c };
				}
				return s;
			}
		}

		public bool isPlaying => current != null && current.playing;

		public bool Play() => clip != null && Play(clip.name);
		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null) return false;
			if (current != null && current != s) { current.playing = false; current.time = 0; }
			current = s;
			s.playing = true;
			played = true;
			return true;
		}

		public void Stop()
		{
			if (current != null) { current.playing = false; current.time = 0; }
			current = null;
		}

		internal override void EngineTick()
		{
			if (lastTick != Time.frameCount - 1 && !played && playAutomatically && clip != null) Play();
			played = false;
			lastTick = Time.frameCount;
			if (current == null || !current.playing) return;
			WrapMode mode = wrapMode != WrapMode.Default ? wrapMode : current.clip.wrapMode;
			current.Advance(gameObject, Time.deltaTime * current.speed, mode == WrapMode.Loop);
			if (!current.playing) { current.time = 0; current = null; }
		}
	}
}
