// Stand-in for the game engine's 2D physics, written for this project. Not a physics engine:
// a Rigidbody2D moves its transform by its velocity each fixed step (no gravity, no collision
// response); line casts answer from the world bounds of enabled colliders; trigger and collision
// messages go to both objects when two colliders' bounds begin or stop overlapping, unless the
// settings say their layers do not meet.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }
	public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }

	public class PhysicsMaterial2D : Object
	{
		public float friction = 0.4f;
		public float bounciness;
	}

	public class Rigidbody2D : Component
	{
		/// <summary>
		/// simulate applies only velocity and the position constraints. gravityScale, drag,
		/// angularVelocity, isKinematic and FreezeRotation change nothing here, unlike Unity.
		/// </summary>
		public Vector2 velocity;
		public float angularVelocity;
		public float gravityScale = 1;
		public float mass = 1;
		public float drag;
		public float angularDrag = 0.05f;
		public bool isKinematic;
		public RigidbodyConstraints2D constraints;

		public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
		public void AddForce(Vector2 force, ForceMode2D mode)
		{
			float m = mass > 0 ? mass : 1;
			velocity += force / m * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1);
		}
		/// <summary>
		/// The position is ignored, so no torque comes of it, unlike Unity.
		/// </summary>
		public void AddForceAtPosition(Vector2 force, Vector2 position) { AddForce(force); }
		public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode) { AddForce(force, mode); }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		public PhysicsMaterial2D sharedMaterial;
		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
		// The local rectangle the collider covers, before the transform.
		internal virtual Rect local() { return new Rect(offset.x - 0.5f, offset.y - 0.5f, 1, 1); }
		public Bounds bounds
		{
			get
			{
				Rect r = local();
				Vector3 min = new Vector3(float.MaxValue, float.MaxValue, 0), max = new Vector3(float.MinValue, float.MinValue, 0);
				foreach (Vector2 p in new Vector2[] { new Vector2(r.xMin, r.yMin), new Vector2(r.xMax, r.yMin), new Vector2(r.xMin, r.yMax), new Vector2(r.xMax, r.yMax) })
				{
					Vector3 w = transform.TransformPoint(p);
					min = Vector3.Min(min, w); max = Vector3.Max(max, w);
				}
				min.z = transform.position.z; max.z = min.z;
				Bounds b = new Bounds();
				b.SetMinMax(min, max);
				return b;
			}
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		internal override Rect local() { return new Rect(offset.x - size.x / 2, offset.y - size.y / 2, size.x, size.y); }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		/// <summary>
		/// A circle, like a polygon, is treated as its bounding rectangle, so casts and contacts
		/// can hit corners that the shape does not cover.
		/// </summary>
		internal override Rect local() { return new Rect(offset.x - radius, offset.y - radius, radius * 2, radius * 2); }
	}

	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
		internal override Rect local()
		{
			Rect r = Rect.MinMaxRect(float.MaxValue, float.MaxValue, float.MinValue, float.MinValue);
			foreach (Vector2 p in points) r = Rect.MinMaxRect(Mathf.Min(r.xMin, p.x + offset.x), Mathf.Min(r.yMin, p.y + offset.y), Mathf.Max(r.xMax, p.x + offset.x), Mathf.Max(r.yMax, p.y + offset.y));
			return r;
		}
	}

	public struct ContactPoint2D
	{
		public Vector2 point;
		public Vector2 normal;
	}

	public class Collision2D
	{
		public Collider2D collider;
		public Rigidbody2D rigidbody;
		public Vector2 relativeVelocity;
		public ContactPoint2D[] contacts;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public float distance;
		public float fraction;
		public Transform transform { get { return collider ? collider.transform : null; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider; }
	}

	public static class Physics2D
	{
		public const int AllLayers = -1;
		static HashSet<long> s_ignored = new HashSet<long>();
		static Dictionary<long, Collider2D[]> s_contacts = new Dictionary<long, Collider2D[]>();
		static Dictionary<Object, long> s_ids = new Dictionary<Object, long>();

		static long id(Object o)
		{
			long v;
			if (!s_ids.TryGetValue(o, out v)) { v = s_ids.Count + 1; s_ids[o] = v; }
			return v;
		}
		static long key(Collider2D a, Collider2D b)
		{
			long x = id(a), y = id(b);
			return x < y ? (x << 32) | y : (y << 32) | x;
		}
		internal static void reset() { s_ignored.Clear(); s_contacts.Clear(); s_ids.Clear(); }

		public static void IgnoreCollision(Collider2D a, Collider2D b) { IgnoreCollision(a, b, true); }
		public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore)
		{
			if (ignore) s_ignored.Add(key(a, b)); else s_ignored.Remove(key(a, b));
		}

		static List<Collider2D> colliders()
		{
			List<Collider2D> l = new List<Collider2D>();
			foreach (GameObject go in Engine.objects())
				if (go.activeInHierarchy)
					foreach (Component c in go.m_components)
						if (c is Collider2D && ((Collider2D)c).enabled && !c.m_destroyed) l.Add((Collider2D)c);
			return l;
		}

		// Where the segment from a to b first enters the box, as a fraction of the way; -1 for a miss.
		static float enter(Bounds box, Vector2 a, Vector2 b)
		{
			float t0 = 0, t1 = 1;
			Vector2 d = b - a;
			for (int i = 0; i < 2; i++)
			{
				float p = i == 0 ? a.x : a.y, v = i == 0 ? d.x : d.y;
				float lo = i == 0 ? box.min.x : box.min.y, hi = i == 0 ? box.max.x : box.max.y;
				if (Mathf.Abs(v) < 1e-7f) { if (p < lo || p > hi) return -1; continue; }
				float ta = (lo - p) / v, tb = (hi - p) / v;
				if (ta > tb) { float s = ta; ta = tb; tb = s; }
				t0 = Mathf.Max(t0, ta); t1 = Mathf.Min(t1, tb);
				if (t0 > t1) return -1;
			}
			return t0;
		}

		public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end) { return LinecastAll(start, end, AllLayers); }
		public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask)
		{
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			float len = Vector2.Distance(start, end);
			foreach (Collider2D c in colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float t = enter(c.bounds, start, end);
				if (t < 0) continue;
				RaycastHit2D h = new RaycastHit2D();
				h.collider = c; h.fraction = t; h.distance = t * len; h.point = Vector2.Lerp(start, end, t);
				hits.Add(h);
			}
			hits.Sort((x, y) => x.fraction.CompareTo(y.fraction));
			return hits.ToArray();
		}
		public static RaycastHit2D Linecast(Vector2 start, Vector2 end) { return Linecast(start, end, AllLayers); }
		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
		{
			RaycastHit2D[] all = LinecastAll(start, end, layerMask);
			return all.Length > 0 ? all[0] : new RaycastHit2D();
		}
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			return Linecast(origin, origin + direction.normalized * distance, layerMask);
		}

		// The layer pairs that do not meet, from ProjectSettings/Physics2DSettings.txt ("layer: layer").
		static HashSet<int> s_apart;
		static bool meets(int a, int b)
		{
			if (s_apart == null)
			{
				s_apart = new HashSet<int>();
				foreach (KeyValuePair<string, string> p in ProjectSettings.lines("Physics2DSettings.txt"))
				{
					int x = LayerMask.NameToLayer(p.Key), y = LayerMask.NameToLayer(p.Value);
					s_apart.Add(x * 32 + y);
					s_apart.Add(y * 32 + x);
				}
			}
			return !s_apart.Contains(a * 32 + b);
		}

		static bool overlap(Bounds a, Bounds b)
		{
			return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y;
		}

		// One fixed step: bodies move by their velocity, then contacts begin and end.
		internal static void simulate()
		{
			foreach (GameObject go in Engine.objects())
			{
				if (!go.activeInHierarchy) continue;
				Rigidbody2D rb = go.GetComponent<Rigidbody2D>();
				if (rb == null) continue;
				Vector2 v = rb.velocity;
				if ((rb.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0;
				if ((rb.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0;
				if (v != Vector2.zero) go.transform.position += (Vector3)(v * Time.fixedDeltaTime);
			}
			List<Collider2D> all = colliders();
			List<Collider2D> moving = all.FindAll(c => c.attachedRigidbody != null);
			Dictionary<long, Collider2D[]> now = new Dictionary<long, Collider2D[]>();
			Dictionary<Collider2D, Bounds> bounds = new Dictionary<Collider2D, Bounds>();
			foreach (Collider2D c in all) bounds[c] = c.bounds;
			foreach (Collider2D a in moving)
				foreach (Collider2D b in all)
				{
					if (a == b) continue;
					Rigidbody2D rb = b.attachedRigidbody;
					if (rb != null && (rb == a.attachedRigidbody || moving.IndexOf(b) < moving.IndexOf(a))) continue;
					long k = key(a, b);
					if (s_ignored.Contains(k) || !meets(a.gameObject.layer, b.gameObject.layer) || !overlap(bounds[a], bounds[b])) continue;
					now[k] = new Collider2D[] { a, b };
				}
			foreach (KeyValuePair<long, Collider2D[]> p in now)
				if (!s_contacts.ContainsKey(p.Key)) message(p.Value[0], p.Value[1], "Enter");
				else message(p.Value[0], p.Value[1], "Stay");
			foreach (KeyValuePair<long, Collider2D[]> p in s_contacts)
				if (!now.ContainsKey(p.Key) && p.Value[0] && p.Value[1]) message(p.Value[0], p.Value[1], "Exit");
			s_contacts = now;
		}
		static void message(Collider2D a, Collider2D b, string phase)
		{
			bool trigger = a.isTrigger || b.isTrigger;
			send(a, b, trigger, phase);
			if (a && b) send(b, a, trigger, phase);
		}
		static void send(Collider2D self, Collider2D other, bool trigger, string phase)
		{
			object arg = other;
			if (!trigger)
			{
				Collision2D c = new Collision2D();
				c.collider = other; c.rigidbody = other.attachedRigidbody;
				Rigidbody2D mine = self.attachedRigidbody;
				c.relativeVelocity = (c.rigidbody != null ? c.rigidbody.velocity : Vector2.zero) - (mine != null ? mine.velocity : Vector2.zero);
				Bounds a = self.bounds, b = other.bounds;
				ContactPoint2D cp = new ContactPoint2D();
				// The contact is the centre of the two boxes' overlap, and the normal points
				// between their centres, not Unity's computed contact.
				cp.point = new Vector2((Mathf.Max(a.min.x, b.min.x) + Mathf.Min(a.max.x, b.max.x)) / 2, (Mathf.Max(a.min.y, b.min.y) + Mathf.Min(a.max.y, b.max.y)) / 2);
				cp.normal = ((Vector2)(a.center - b.center)).normalized;
				c.contacts = new ContactPoint2D[] { cp };
				arg = c;
			}
			string m = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
			// Only behaviours on the collider's own object receive the message, while Unity also
			// sends it to the object of the attached Rigidbody2D.
			foreach (Component c in self.gameObject.m_components.ToArray())
				if (c is MonoBehaviour && ((Behaviour)c).isActiveAndEnabled && !c.m_destroyed) Engine.call(c, m, arg, true);
		}
	}
}
