// Stand-in for UnityEngine's 2D physics: Collider2D, CircleCollider2D, BoxCollider2D, Rigidbody2D, Collision2D,
// RaycastHit2D and Physics2D. Queries are computed over the enabled colliders of active objects; once a frame the
// overlapping pairs get OnTriggerEnter2D/OnTriggerStay2D or OnCollisionEnter2D/OnCollisionStay2D. Contacts do not
// push bodies apart; a dynamic body moves by the velocity its forces gave it (no gravity).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		internal static readonly List<Collider2D> all = new List<Collider2D>();

		public bool isTrigger;
		public Vector2 offset;

		internal override void EngineCreated() { all.Add(this); }
		internal override void EngineDestroyed() { all.Remove(this); }
		internal override void EngineTick() { Physics2D.Step(); }

		internal Rigidbody2D Body => GetComponentInParent<Rigidbody2D>();

		internal bool InWorld
		{
			get
			{
				if (this == null || !enabled || !gameObject.activeInHierarchy) return false;
				Rigidbody2D body = Body;
				return body == null || body.simulated;
			}
		}

		internal Vector2 Center => transform.TransformPoint(offset);

		// The product of the local scales up the hierarchy (rotation is not taken into account).
		internal Vector2 Scale
		{
			get
			{
				Vector3 s = Vector3.one;
				for (Transform t = transform; t != null; t = t.parent) s = Vector3.Scale(s, t.localScale);
				return new Vector2(Math.Abs(s.x), Math.Abs(s.y));
			}
		}

		internal abstract bool OverlapsCircle(Vector2 center, float radius);
		internal abstract bool Overlaps(Collider2D other);
		// The fraction along the segment a-b where it enters this shape (0 when a is inside), or -1.
		internal abstract float Enter(Vector2 a, Vector2 b);
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal float WorldRadius { get { Vector2 s = Scale; return radius * Math.Max(s.x, s.y); } }

		internal override bool OverlapsCircle(Vector2 center, float r)
		{
			float d = WorldRadius + r;
			return (Center - center).sqrMagnitude <= d * d;
		}

		internal override bool Overlaps(Collider2D other) => other.OverlapsCircle(Center, WorldRadius);

		internal override float Enter(Vector2 a, Vector2 b)
		{
			Vector2 d = b - a, f = a - Center;
			float r = WorldRadius;
			float c = f.x * f.x + f.y * f.y - r * r;
			if (c <= 0) return 0;
			float qa = d.x * d.x + d.y * d.y, qb = 2 * (f.x * d.x + f.y * d.y);
			float disc = qb * qb - 4 * qa * c;
			if (qa == 0 || disc < 0) return -1;
			float t = (-qb - (float)Math.Sqrt(disc)) / (2 * qa);
			return t >= 0 && t <= 1 ? t : -1;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		internal void Bounds(out Vector2 min, out Vector2 max)
		{
			Vector2 s = Scale, c = Center;
			Vector2 half = new Vector2(Math.Abs(size.x) * s.x, Math.Abs(size.y) * s.y) * 0.5f;
			min = c - half;
			max = c + half;
		}

		internal override bool OverlapsCircle(Vector2 center, float radius)
		{
			Bounds(out Vector2 min, out Vector2 max);
			Vector2 near = new Vector2(Mathf.Clamp(center.x, min.x, max.x), Mathf.Clamp(center.y, min.y, max.y));
			return (near - center).sqrMagnitude <= radius * radius;
		}

		internal override bool Overlaps(Collider2D other)
		{
			if (!(other is BoxCollider2D box)) return other.Overlaps(this);
			Bounds(out Vector2 min, out Vector2 max);
			box.Bounds(out Vector2 otherMin, out Vector2 otherMax);
			return min.x <= otherMax.x && otherMin.x <= max.x && min.y <= otherMax.y && otherMin.y <= max.y;
		}

		internal override float Enter(Vector2 a, Vector2 b)
		{
			Bounds(out Vector2 min, out Vector2 max);
			float enter = 0, exit = 1;
			if (!Slab(a.x, b.x - a.x, min.x, max.x, ref enter, ref exit)) return -1;
			if (!Slab(a.y, b.y - a.y, min.y, max.y, ref enter, ref exit)) return -1;
			return enter;
		}

		static bool Slab(float start, float delta, float min, float max, ref float enter, ref float exit)
		{
			if (delta == 0) return start >= min && start <= max;
			float t1 = (min - start) / delta, t2 = (max - start) / delta;
			if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
			enter = Math.Max(enter, t1);
			exit = Math.Min(exit, t2);
			return enter <= exit;
		}
	}

	public class Rigidbody2D : Component
	{
		public bool isKinematic;
		public bool simulated = true;
		public float mass = 1f;
		internal Vector2 velocity;

		// A force applied over one physics step.
		public void AddForce(Vector2 force)
		{
			velocity += force * (Time.fixedDeltaTime / mass);
		}

		internal override void EngineTick()
		{
			if (simulated && !isKinematic && velocity != Vector2.zero)
				transform.position += (Vector3)(velocity * Time.deltaTime);
		}
	}

	public class Collision2D
	{
		// The other collider of the contact.
		public Collider2D collider { get; internal set; }
	}

	public struct RaycastHit2D
	{
		internal float distance;
		public Collider2D collider { get; internal set; }
		public Transform transform => collider != null ? collider.transform : null;
	}

	public static class Physics2D
	{
		const int AllLayers = -1;
		const float FarAway = 100000f;

		static int stepFrame = -1;
		static Dictionary<(Collider2D, Collider2D), int> contacts = new Dictionary<(Collider2D, Collider2D), int>();

		static IEnumerable<Collider2D> Live(int layerMask)
		{
			foreach (Collider2D c in Collider2D.all)
				if (c.InWorld && (layerMask & (1 << c.gameObject.layer)) != 0) yield return c;
		}

		public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = AllLayers)
		{
			int count = 0;
			foreach (Collider2D c in Live(layerMask))
			{
				if (count == results.Length) break;
				if (c.OverlapsCircle(point, radius)) results[count++] = c;
			}
			return count;
		}

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = AllLayers)
		{
			foreach (Collider2D c in Live(layerMask))
				if (c.OverlapsCircle(point, radius)) return c;
			return null;
		}

		public static Collider2D OverlapPoint(Vector2 point, int layerMask = AllLayers) => OverlapCircle(point, 0, layerMask);

		// A ray with a zero direction finds a collider at the origin.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = AllLayers)
		{
			List<RaycastHit2D> hits = Cast(origin, origin + direction.normalized * Math.Min(distance, FarAway), layerMask);
			return hits.Count > 0 ? hits[0] : new RaycastHit2D();
		}

		public static int LinecastNonAlloc(Vector2 start, Vector2 end, RaycastHit2D[] results, int layerMask = AllLayers)
		{
			List<RaycastHit2D> hits = Cast(start, end, layerMask);
			int count = Math.Min(hits.Count, results.Length);
			hits.CopyTo(0, results, 0, count);
			return count;
		}

		// The colliders the segment a-b meets, nearest first; of those met at one distance (a ray starting inside them)
		// the one of the lowest z first, as a point query finds it.
		static List<RaycastHit2D> Cast(Vector2 a, Vector2 b, int layerMask)
		{
			var hits = new List<RaycastHit2D>();
			float length = (b - a).magnitude;
			foreach (Collider2D c in Live(layerMask))
			{
				float t = c.Enter(a, b);
				if (t >= 0) hits.Add(new RaycastHit2D { collider = c, distance = t * length });
			}
			hits.Sort((x, y) => x.distance != y.distance ? x.distance.CompareTo(y.distance)
				: x.transform.position.z.CompareTo(y.transform.position.z));
			return hits;
		}

		// Once a frame (from the first collider ticked): finds the touching pairs and sends their messages. As in
		// Box2D, a pair (trigger or not) needs a dynamic body on one side; colliders of one body never touch.
		internal static void Step()
		{
			int previous = stepFrame;
			if (previous == Time.frameCount) return;
			stepFrame = Time.frameCount;
			var live = new List<Collider2D>(Live(AllLayers));
			var bodies = live.ConvertAll(c => c.Body);
			var touching = new Dictionary<(Collider2D, Collider2D), int>();
			var found = new List<(Collider2D a, Collider2D b, bool trigger, bool stay)>();
			for (int i = 0; i < live.Count; i++)
			{
				Collider2D a = live[i];
				Rigidbody2D bodyA = bodies[i];
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider2D b = live[j];
					Rigidbody2D bodyB = bodies[j];
					if (bodyA == bodyB || !Dynamic(bodyA) && !Dynamic(bodyB) || !a.Overlaps(b)) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					bool stay = contacts.TryGetValue((a, b), out int seen) && seen == previous;
					touching[(a, b)] = stepFrame;
					found.Add((a, b, trigger, stay));
				}
			}
			contacts = touching;
			foreach (var pair in found)
			{
				Send(pair.a, pair.b, pair.trigger, pair.stay);
				Send(pair.b, pair.a, pair.trigger, pair.stay);
			}
		}

		static bool Dynamic(Rigidbody2D body) => body != null && !body.isKinematic;

		static void Send(Collider2D to, Collider2D other, bool trigger, bool stay)
		{
			if (to == null || other == null) return;
			string message = (trigger ? "OnTrigger" : "OnCollision") + (stay ? "Stay2D" : "Enter2D");
			object arg = trigger ? (object)other : new Collision2D { collider = other };
			to.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody2D body = to.Body;
			if (body != null && body.gameObject != to.gameObject)
				body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
