// Stand-in for Unity's 2D physics (Physics2D, Rigidbody2D, Box/CircleCollider2D, collision data): bodies integrate gravity,
// forces and velocity; colliders are axis-aligned boxes; triggers and contacts send their messages.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode2D { Force = 0, Impulse = 1 }

	public struct ContactPoint2D
	{
		private Vector2 m_normal;

		internal ContactPoint2D(Vector2 normal) { m_normal = normal; }

		/// <summary>Points from the other collider towards the one receiving the message.</summary>
		public Vector2 normal { get { return m_normal; } }
	}

	public class Collision2D
	{
		private Collider2D m_collider;
		private ContactPoint2D[] m_contacts;

		internal Collision2D(Collider2D collider, ContactPoint2D[] contacts) { m_collider = collider; m_contacts = contacts; }

		/// <summary>The other collider of the contact.</summary>
		public Collider2D collider { get { return m_collider; } }
		public ContactPoint2D[] contacts { get { return m_contacts; } }
	}

	public struct RaycastHit2D
	{
		private Collider2D m_collider;
		private Vector2 m_point;
		private Vector2 m_normal;
		private float m_distance;

		internal RaycastHit2D(Collider2D collider, Vector2 point, Vector2 normal, float distance)
		{
			m_collider = collider; m_point = point; m_normal = normal; m_distance = distance;
		}

		public Collider2D collider { get { return m_collider; } }
		public Vector2 point { get { return m_point; } }
		public Vector2 normal { get { return m_normal; } }
		public float distance { get { return m_distance; } }
	}

	public class Rigidbody2D : Component
	{
		[SerializeField] private bool m_isKinematic;
		[SerializeField] private float m_gravityScale = 1f;
		[SerializeField] private float m_mass = 1f;
		private Vector2 m_velocity;
		private Vector2 m_force;
		private bool m_isSleeping;
		private bool m_hasMovePosition;
		private Vector2 m_movePosition;

		public bool isKinematic { get { return m_isKinematic; } set { m_isKinematic = value; } }
		public float gravityScale { get { return m_gravityScale; } set { m_gravityScale = value; } }
		public Vector2 velocity { get { return m_velocity; } set { m_velocity = value; m_isSleeping = false; } }

		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			m_isSleeping = false;
			if (mode == ForceMode2D.Impulse)
				m_velocity += force * (1f / m_mass);
			else
				m_force += force;
		}

		public void Sleep() { m_isSleeping = true; }
		public void WakeUp() { m_isSleeping = false; }

		/// <summary>Moves the body there at the next physics step.</summary>
		public void MovePosition(Vector2 position)
		{
			m_movePosition = position;
			m_hasMovePosition = true;
		}

		internal bool IsDynamic { get { return !m_isKinematic; } }

		/// <summary>Integrates one step; returns how far the body moved by its velocity.</summary>
		internal Vector2 Step(float dt)
		{
			Vector3 position = transform.position;
			if (m_hasMovePosition)
			{
				m_hasMovePosition = false;
				transform.position = new Vector3(m_movePosition.x, m_movePosition.y, position.z);
				return Vector2.zero;
			}
			if (m_isSleeping)
				return Vector2.zero;
			if (!m_isKinematic)
				m_velocity += (new Vector2(0f, Physics2D.c_gravity * m_gravityScale) + m_force * (1f / m_mass)) * dt;
			m_force = Vector2.zero;
			Vector2 move = m_velocity * dt;
			if (move.x != 0f || move.y != 0f)
				transform.position = new Vector3(position.x + move.x, position.y + move.y, position.z);
			return move;
		}

		internal void Push(Vector2 push, Vector2 normal)
		{
			Vector3 position = transform.position;
			transform.position = new Vector3(position.x + push.x, position.y + push.y, position.z);
			// Only the part of the velocity going into the other collider is stopped.
			if (normal.x != 0f && m_velocity.x * normal.x < 0f) m_velocity.x = 0f;
			if (normal.y != 0f && m_velocity.y * normal.y < 0f) m_velocity.y = 0f;
		}
	}

	public class Collider2D : Behaviour
	{
		[SerializeField] private bool m_isTrigger;
		[SerializeField] private Vector2 m_offset;

		public bool isTrigger { get { return m_isTrigger; } set { m_isTrigger = value; } }
		public Vector2 offset { get { return m_offset; } set { m_offset = value; } }

		/// <summary>The Rigidbody2D on this GameObject or the nearest parent.</summary>
		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

		/// <summary>Half size of the axis-aligned shape, unscaled.</summary>
		internal virtual Vector2 HalfExtents { get { return Vector2.zero; } }

		internal void GetBounds(out Vector2 min, out Vector2 max)
		{
			Vector3 center = transform.TransformPoint(new Vector3(m_offset.x, m_offset.y, 0f));
			Vector3 scale = transform.lossyScale;
			Vector2 half = HalfExtents;
			half = new Vector2(Mathf.Abs(half.x * scale.x), Mathf.Abs(half.y * scale.y));
			if (this is CircleCollider2D)
				half.x = half.y = Mathf.Max(half.x, half.y);
			min = new Vector2(center.x - half.x, center.y - half.y);
			max = new Vector2(center.x + half.x, center.y + half.y);
		}
	}

	public class BoxCollider2D : Collider2D
	{
		[SerializeField] private Vector2 m_size = new Vector2(1f, 1f);

		public Vector2 size { get { return m_size; } set { m_size = value; } }

		internal override Vector2 HalfExtents { get { return m_size * 0.5f; } }
	}

	public class CircleCollider2D : Collider2D
	{
		[SerializeField] private float m_radius = 0.5f;

		public float radius { get { return m_radius; } set { m_radius = value; } }

		internal override Vector2 HalfExtents { get { return new Vector2(m_radius, m_radius); } }
	}

	public static class Physics2D
	{
		/// <summary>A collider taken by one step: its bounds and body.</summary>
		private class Shape
		{
			public Collider2D collider;
			public Rigidbody2D body;
			public Vector2 min, max;

			public void Refresh() { collider.GetBounds(out min, out max); }
		}

		/// <summary>Distance under which two solid colliders still touch.</summary>
		private const float c_contactSkin = 0.01f;
		/// <summary>Float rounding allowed when telling which axis a step crossed (seams between boxes).</summary>
		private const float c_epsilon = 0.0001f;

		internal const float c_gravity = -9.81f;

		/// <summary>Touching pairs of the last step, the first collider having the lower instance ID; true for trigger pairs.</summary>
		private static Dictionary<(Collider2D, Collider2D), bool> s_pairs = new Dictionary<(Collider2D, Collider2D), bool>();

		internal static void Simulate(float dt)
		{
			if (dt <= 0f)
				return;
			Dictionary<Rigidbody2D, Vector2> moves = new Dictionary<Rigidbody2D, Vector2>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody2D)))
				moves[(Rigidbody2D)o] = ((Rigidbody2D)o).Step(dt);

			List<Shape> shapes = new List<Shape>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider2D)))
			{
				Collider2D c = (Collider2D)o;
				if (!c.isActiveAndEnabled)
					continue;
				Shape s = new Shape { collider = c, body = c.attachedRigidbody };
				s.Refresh();
				shapes.Add(s);
			}

			// Solid shapes of dynamic bodies are pushed out of the solid shapes they entered.
			foreach (Shape a in shapes)
			{
				if (a.collider.isTrigger || a.body == null || !a.body.IsDynamic)
					continue;
				foreach (Shape b in shapes)
				{
					if (b.collider.isTrigger || b.body == a.body)
						continue;
					Vector2 move;
					moves.TryGetValue(a.body, out move);
					Vector2 normal;
					float depth;
					if (!Penetration(a, b, move, 0f, out normal, out depth))
						continue;
					bool bothDynamic = b.body != null && b.body.IsDynamic;
					float share = bothDynamic ? 0.5f : 1f;
					a.body.Push(normal * (depth * share), normal);
					RefreshBody(shapes, a.body);
					if (bothDynamic)
					{
						b.body.Push(-normal * (depth * share), -normal);
						RefreshBody(shapes, b.body);
					}
				}
			}

			Dictionary<(Collider2D, Collider2D), bool> pairs = new Dictionary<(Collider2D, Collider2D), bool>();
			for (int i = 0; i < shapes.Count; ++i)
			{
				for (int j = i + 1; j < shapes.Count; ++j)
				{
					Shape a = shapes[i], b = shapes[j];
					if (a.body == b.body || !((a.body != null && a.body.IsDynamic) || (b.body != null && b.body.IsDynamic)))
						continue;
					bool trigger = a.collider.isTrigger || b.collider.isTrigger;
					Vector2 normal;
					float depth;
					if (!Penetration(a, b, Vector2.zero, trigger ? 0f : -c_contactSkin, out normal, out depth))
						continue;
					bool aFirst = a.collider.GetInstanceID() < b.collider.GetInstanceID();
					var key = aFirst ? (a.collider, b.collider) : (b.collider, a.collider);
					pairs[key] = trigger;
					if (s_pairs.Remove(key))
						continue;
					if (trigger)
					{
						Send(a.collider, "OnTriggerEnter2D", b.collider);
						Send(b.collider, "OnTriggerEnter2D", a.collider);
					}
					else
					{
						Send(a.collider, "OnCollisionEnter2D", new Collision2D(b.collider, new[] { new ContactPoint2D(normal) }));
						Send(b.collider, "OnCollisionEnter2D", new Collision2D(a.collider, new[] { new ContactPoint2D(-normal) }));
					}
				}
			}
			foreach (KeyValuePair<(Collider2D, Collider2D), bool> ended in s_pairs)
			{
				Collider2D a = ended.Key.Item1, b = ended.Key.Item2;
				if (ended.Value)
				{
					Send(a, "OnTriggerExit2D", b);
					Send(b, "OnTriggerExit2D", a);
				}
				else
				{
					Send(a, "OnCollisionExit2D", new Collision2D(b, new ContactPoint2D[0]));
					Send(b, "OnCollisionExit2D", new Collision2D(a, new ContactPoint2D[0]));
				}
			}
			s_pairs = pairs;
		}

		private static void RefreshBody(List<Shape> shapes, Rigidbody2D body)
		{
			foreach (Shape s in shapes)
				if (s.body == body)
					s.Refresh();
		}

		/// <summary>
		/// Whether a's box overlaps b's box by more than minDepth on both axes. normal points from b to a along the axis
		/// a crossed this step (from its move), else the axis of least depth; depth is the overlap along it.
		/// </summary>
		private static bool Penetration(Shape a, Shape b, Vector2 move, float minDepth, out Vector2 normal, out float depth)
		{
			normal = Vector2.zero;
			depth = 0f;
			float dx = Mathf.Min(a.max.x, b.max.x) - Mathf.Max(a.min.x, b.min.x);
			float dy = Mathf.Min(a.max.y, b.max.y) - Mathf.Max(a.min.y, b.min.y);
			if (dx <= minDepth || dy <= minDepth)
				return false;
			bool wasApartX = dx - Mathf.Abs(move.x) <= c_epsilon, wasApartY = dy - Mathf.Abs(move.y) <= c_epsilon;
			bool alongY = wasApartY != wasApartX ? wasApartY : dy <= dx;
			if (alongY)
			{
				depth = dy;
				normal = new Vector2(0f, a.min.y + a.max.y >= b.min.y + b.max.y ? 1f : -1f);
			}
			else
			{
				depth = dx;
				normal = new Vector2(a.min.x + a.max.x >= b.min.x + b.max.x ? 1f : -1f, 0f);
			}
			return true;
		}

		/// <summary>Sends to the collider's GameObject and to its body's GameObject when that is another one.</summary>
		private static void Send(Collider2D receiver, string message, object value)
		{
			if (receiver == null)
				return;
			receiver.gameObject.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
			Rigidbody2D body = receiver.attachedRigidbody;
			if (body != null && body.gameObject != receiver.gameObject)
				body.gameObject.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>Hits of active colliders whose layer is in layerMask, nearest first; a ray starting inside hits at its origin.</summary>
		public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = -5)
		{
			Vector2 dir = direction * (1f / direction.magnitude);
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider2D)))
			{
				Collider2D c = (Collider2D)o;
				if (!c.isActiveAndEnabled || (layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				Vector2 min, max;
				c.GetBounds(out min, out max);
				float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
				Vector2 normal = Vector2.zero;
				if (!Slab(origin.x, dir.x, min.x, max.x, new Vector2(-Mathf.Sign(dir.x), 0f), ref enter, ref exit, ref normal)
					|| !Slab(origin.y, dir.y, min.y, max.y, new Vector2(0f, -Mathf.Sign(dir.y)), ref enter, ref exit, ref normal))
					continue;
				if (exit < 0f || enter > distance)
					continue;
				if (enter < 0f)
					hits.Add(new RaycastHit2D(c, origin, -dir, 0f));
				else
					hits.Add(new RaycastHit2D(c, origin + dir * enter, normal, enter));
			}
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			int count = Mathf.Min(hits.Count, results.Length);
			for (int i = 0; i < count; ++i)
				results[i] = hits[i];
			return count;
		}

		/// <summary>Narrows the ray's [enter, exit] span to one axis of a box; false when the ray misses it.</summary>
		private static bool Slab(float origin, float dir, float lo, float hi, Vector2 side, ref float enter, ref float exit, ref Vector2 normal)
		{
			if (dir == 0f)
				return origin >= lo && origin <= hi;
			float t0 = (lo - origin) / dir, t1 = (hi - origin) / dir;
			if (t0 > t1) { float t = t0; t0 = t1; t1 = t; }
			if (t0 > enter)
			{
				enter = t0;
				normal = side;
			}
			exit = Mathf.Min(exit, t1);
			return enter <= exit;
		}
	}
}
