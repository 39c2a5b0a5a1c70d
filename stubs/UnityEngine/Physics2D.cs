// Stand-in for Unity's 2D physics (Physics2D, Rigidbody2D, the colliders, Collision2D): gravity,
// circles, boxes and convex polygons (against a box a polygon acts as its bounding box), push-out
// with a bounce, and the contact messages OnCollisionEnter2D, OnCollisionExit2D and OnTriggerEnter2D.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		/// <summary>
		/// Simulate never reads this, so bodies do not turn, unlike Unity, which rotates a body by
		/// its angular velocity each step.
		/// </summary>
		public float angularVelocity;
		public bool isKinematic;
		public float mass = 1f, gravityScale = 1f;
		/// <summary>How much of the speed into a contact comes back out (the body's material).</summary>
		public float bounciness;

		/// <summary>A force over one fixed step.</summary>
		public void AddForce(Vector2 force)
		{
			if (!isKinematic) velocity += force / mass * Time.fixedDeltaTime;
		}

		internal float inverseMass { get { return isKinematic ? 0 : 1 / mass; } }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;

		public Rigidbody2D attachedRigidbody
		{
			get {
				for (var t = transform; t != null; t = t.parent) {
					var body = t.GetComponent<Rigidbody2D>();
					if (body != null) return body;
				}
				return null;
			}
		}

		public bool IsTouching(Collider2D other) { return Physics2D.Touching(this, other); }

		/// <summary>
		/// Neither the offset nor a polygon's points are turned by the object's rotation, unlike
		/// Unity, whose colliders rotate with their transform.
		/// </summary>
		internal Vector2 centre { get { return (Vector2)transform.position + offset; } }
		/// <summary>Half the width and height; a circle's is its radius.</summary>
		internal virtual Vector2 extents { get { return Vector2.zero; } }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal override Vector2 extents { get { return new Vector2(radius, radius); } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		internal override Vector2 extents { get { return size / 2; } }
	}

	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points = new Vector2[0];

		internal override Vector2 extents
		{
			get { return new Vector2(points.Max(p => Math.Abs(p.x)), points.Max(p => Math.Abs(p.y))); }
		}
	}

	public class Collision2D
	{
		public GameObject gameObject;
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
		const float skin = 0.01f;
		static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

		internal static void Reset() { contacts.Clear(); }

		internal static bool Touching(Collider2D a, Collider2D b)
		{
			return contacts.Contains(a.id < b.id ? (a, b) : (b, a));
		}

		internal static void Simulate(float step)
		{
			var colliders = Engine.objects.Where(go => go.activeInHierarchy)
				.SelectMany(go => go.components.OfType<Collider2D>()).Where(c => c.enabledFlag).ToList();
			foreach (var body in Engine.objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<Rigidbody2D>())) {
				// Kinematic bodies are not moved here, unlike Unity, which moves a kinematic body
				// by its velocity.
				if (body == null || body.isKinematic) continue;
				body.velocity += gravity * body.gravityScale * step;
				body.transform.position += (Vector3)(body.velocity * step);
			}
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (var i = 0; i < colliders.Count; i++) {
				for (var j = i + 1; j < colliders.Count; j++) {
					Collider2D a = colliders[i], b = colliders[j];
					Rigidbody2D bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
					if (bodyA == bodyB || (bodyA == null && bodyB == null)) continue;
					Vector2 normal;
					float depth;
					if (!Overlap(a, b, out normal, out depth)) continue;
					now.Add(a.id < b.id ? (a, b) : (b, a));
					if (!a.isTrigger && !b.isTrigger && depth > 0) Resolve(bodyA, bodyB, normal, depth);
				}
			}
			var before = contacts;
			contacts = now;
			foreach (var pair in now.Where(p => !before.Contains(p)).ToList()) Message(pair, true);
			foreach (var pair in before.Where(p => !now.Contains(p)).ToList()) Message(pair, false);
		}

		/// <summary>The object that hears a collider's contacts: its body's, else its own.</summary>
		static GameObject Owner(Collider2D c)
		{
			var body = c.attachedRigidbody;
			return body != null ? body.gameObject : c.gameObject;
		}

		static void Message((Collider2D, Collider2D) pair, bool enter)
		{
			var (a, b) = pair;
			if (a.isTrigger || b.isTrigger) {
				// A trigger pair only gets OnTriggerEnter2D here, unlike Unity, which also sends
				// OnTriggerExit2D and OnTriggerStay2D.
				if (!enter) return;
				Engine.SendTo(Owner(a), "OnTriggerEnter2D", b);
				Engine.SendTo(Owner(b), "OnTriggerEnter2D", a);
				return;
			}
			// No OnCollisionStay2D is sent while a contact lasts, unlike Unity.
			var message = enter ? "OnCollisionEnter2D" : "OnCollisionExit2D";
			Engine.SendTo(Owner(a), message, new Collision2D { gameObject = Owner(b) });
			Engine.SendTo(Owner(b), message, new Collision2D { gameObject = Owner(a) });
		}

		/// <summary>Whether the two touch (within a skin); the normal points from a to b.</summary>
		static bool Overlap(Collider2D a, Collider2D b, out Vector2 normal, out float depth)
		{
			bool circleA = a is CircleCollider2D, circleB = b is CircleCollider2D;
			Vector2 ca = a.centre, cb = b.centre, ea = a.extents, eb = b.extents;
			if (circleA && circleB) {
				var d = cb - ca;
				var distance = d.magnitude;
				normal = distance > 1e-5f ? d / distance : Vector2.up;
				depth = ea.x + eb.x - distance;
			} else if (circleA || circleB) {
				var circle = (CircleCollider2D)(circleA ? a : b);
				var other = circleA ? b : a;
				var polygon = other as PolygonCollider2D;
				var corners = polygon != null ? polygon.points : new[] { new Vector2(-1, -1), new Vector2(-1, 1), new Vector2(1, 1), new Vector2(1, -1) }.Select(p => new Vector2(p.x * other.extents.x, p.y * other.extents.y)).ToArray();
				CirclePolygon(circle.centre - other.centre, circle.radius, corners, out normal, out depth);
				if (circleA) normal = -normal;
			} else {
				BoxAxis(ca, ea, cb, eb, out normal, out depth);
			}
			return depth > -skin;
		}

		/// <summary>A circle (centre relative to the polygon's) against a convex polygon; the normal points from the polygon to the circle.</summary>
		static void CirclePolygon(Vector2 centre, float radius, Vector2[] corners, out Vector2 normal, out float depth)
		{
			Vector2 closest = corners[0];
			bool inside = true;
			float side = 0;
			for (var i = 0; i < corners.Length; i++) {
				Vector2 p = corners[i], edge = corners[(i + 1) % corners.Length] - p;
				var t = Mathf.Clamp01(Vector2.Dot(centre - p, edge) / Vector2.Dot(edge, edge));
				var q = p + edge * t;
				if ((centre - q).magnitude < (centre - closest).magnitude) closest = q;
				var cross = edge.x * (centre.y - p.y) - edge.y * (centre.x - p.x);
				if (cross * side < 0) inside = false;
				if (cross != 0) side = cross;
			}
			var d = centre - closest;
			var distance = d.magnitude;
			normal = distance > 1e-5f ? (inside ? -d : d) / distance : Vector2.up;
			depth = inside ? radius + distance : radius - distance;
		}

		/// <summary>The axis of least overlap between two boxes, pointing from the first to the second.</summary>
		static void BoxAxis(Vector2 ca, Vector2 ea, Vector2 cb, Vector2 eb, out Vector2 normal, out float depth)
		{
			var d = cb - ca;
			float x = ea.x + eb.x - Math.Abs(d.x), y = ea.y + eb.y - Math.Abs(d.y);
			if (x < y) {
				normal = new Vector2(d.x < 0 ? -1 : 1, 0);
				depth = x;
			} else {
				normal = new Vector2(0, d.y < 0 ? -1 : 1);
				depth = y;
			}
		}

		static void Resolve(Rigidbody2D a, Rigidbody2D b, Vector2 normal, float depth)
		{
			float ia = a == null ? 0 : a.inverseMass, ib = b == null ? 0 : b.inverseMass;
			if (ia + ib == 0) return;
			if (a != null) a.transform.position -= (Vector3)(normal * depth * ia / (ia + ib));
			if (b != null) b.transform.position += (Vector3)(normal * depth * ib / (ia + ib));
			Vector2 va = a == null ? Vector2.zero : a.velocity, vb = b == null ? Vector2.zero : b.velocity;
			var closing = Vector2.Dot(vb - va, normal);
			if (closing >= 0) return;
			var bounce = Math.Max(a == null ? 0 : a.bounciness, b == null ? 0 : b.bounciness);
			var impulse = -(1 + bounce) * closing / (ia + ib);
			if (a != null) a.velocity -= normal * impulse * ia;
			if (b != null) b.velocity += normal * impulse * ib;
		}
	}
}
