// Stand-in for HOTween's Shake: the named property (a float or Vector3 field or property, found by reflection) is
// thrown to the given value and springs back to where it was with a damped shake over the duration on the engine's
// simulated clock, then is put back exactly. A new shake of a property that is still shaking replaces the old one and
// springs back to the same resting value. A hidden runner object advances the shakes every frame.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	public static class HOTween
	{
		/// <param name="amplitude">How much of the throw is kept at the first swing back (0..1).</param>
		/// <param name="period">The time of one swing, as a part of the duration.</param>
		public static void Shake(object target, float duration, string propName, object fromVal, float amplitude = 0.1f, float period = 0f)
		{
			if (target == null) return;
			ShakeRunner.Get().Add(target, duration, propName, fromVal, amplitude, period);
		}
	}

	internal class ShakeRunner : MonoBehaviour
	{
		internal class Shake
		{
			internal readonly object target;
			internal readonly string name;
			internal object start;
			readonly PropertyInfo property;
			readonly FieldInfo field;
			readonly object from;
			readonly float duration, amplitude, period;
			float elapsed;

			public Shake(object target, float duration, string name, object from, float amplitude, float period)
			{
				this.target = target;
				this.name = name;
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				property = target.GetType().GetProperty(name, flags);
				if (property == null) field = target.GetType().GetField(name, flags);
				start = Read();
				this.from = from;
				this.duration = duration;
				this.amplitude = Mathf.Clamp01(amplitude);
				this.period = period > 0f ? period : 0.3f;
			}

			object Read() { return property != null ? property.GetValue(target, null) : field != null ? field.GetValue(target) : null; }

			void Write(object value)
			{
				if (property != null) property.SetValue(target, value, null);
				else if (field != null) field.SetValue(target, value);
			}

			bool Gone { get { Object o = target as Object; return (object)o != null && o == null; } }

			/// <summary>Advances the shake; false once it is over (the start value is back).</summary>
			public bool Step(float delta)
			{
				if (Gone || start == null) return false;
				elapsed += delta;
				if (elapsed >= duration) { Write(start); return false; }
				float t = elapsed / duration;
				// The throw decays towards the start while swinging once per period.
				float k = Mathf.Lerp(1f, amplitude, Mathf.Min(1f, t / period)) * (1f - t) * System.MathF.Cos(2f * Mathf.PI * t / period);
				if (start is float) Write((float)start + ((float)from - (float)start) * k);
				else if (start is Vector3) Write((Vector3)start + ((Vector3)from - (Vector3)start) * k);
				return true;
			}
		}

		static ShakeRunner instance;
		readonly List<Shake> shakes = new List<Shake>();

		internal static ShakeRunner Get()
		{
			if (instance == null)
			{
				GameObject go = new GameObject("HOTween");
				Object.DontDestroyOnLoad(go);
				instance = go.AddComponent<ShakeRunner>();
			}
			return instance;
		}

		internal void Add(object target, float duration, string name, object from, float amplitude, float period)
		{
			object rest = null;
			for (int i = shakes.Count - 1; i >= 0; --i)
				if (shakes[i].target == target && shakes[i].name == name) { rest = shakes[i].start; shakes.RemoveAt(i); }
			Shake shake = new Shake(target, duration, name, from, amplitude, period);
			if (rest != null) shake.start = rest;
			shakes.Add(shake);
		}

		internal override void EngineTick()
		{
			float delta = Time.deltaTime;
			for (int i = shakes.Count - 1; i >= 0; --i)
				if (!shakes[i].Step(delta)) shakes.RemoveAt(i);
		}
	}
}
