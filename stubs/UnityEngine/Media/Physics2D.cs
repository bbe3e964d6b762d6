// Stand-in for the Unity engine (not rebuilt): 2D physics (Rigidbody2D, the 2D colliders, Collision2D,
// RaycastHit2D, Physics2D). Nothing is simulated and no contact happens by itself: bodies keep their state,
// forces change the velocity once, colliders answer bounds and point tests from their transform, and
// queries test rays against the colliders' bounds. The host sends OnTrigger*/OnCollision* messages.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode2D { Force = 0 }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public float drag;
		public float angularDrag = 0.05f;
		public float mass = 1f;
		public bool isKinematic;

		// Force acts for one fixed step (velocity += force / mass * fixedDeltaTime).
		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			if (isKinematic)
				return;
			velocity += force / mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f);
		}

		// The body is taken as having rotational inertia equal to its mass; angularVelocity is in degrees.
		public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
		{
			if (isKinematic)
				return;
			angularVelocity += torque / mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f) * Mathf.Rad2Deg;
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;

		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

		// World axis-aligned bounds of the shape, from the transform's position, rotation and scale.
		public virtual Bounds bounds { get { return BoundsOfRect(transform, offset, Vector2.zero); } }

		public virtual bool OverlapPoint(Vector2 point) { return bounds.Contains(new Vector3(point.x, point.y, bounds.center.z)); }

		// The world AABB of a local rectangle (center, size) carried through the transform.
		internal static Bounds BoundsOfRect(Transform t, Vector2 center, Vector2 size)
		{
			Vector2 h = size * 0.5f;
			return BoundsOfPoints(t, new Vector2[] {
				center + new Vector2(-h.x, -h.y), center + new Vector2(h.x, -h.y),
				center + new Vector2(h.x, h.y), center + new Vector2(-h.x, h.y) });
		}

		internal static Bounds BoundsOfPoints(Transform t, Vector2[] localPoints)
		{
			float z = t.position.z;
			if (localPoints.Length == 0)
				return new Bounds(t.position, Vector3.zero);
			Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = new Vector2(float.MinValue, float.MinValue);
			foreach (Vector2 p in localPoints)
			{
				Vector3 w = t.TransformPoint(p);
				min = new Vector2(Mathf.Min(min.x, w.x), Mathf.Min(min.y, w.y));
				max = new Vector2(Mathf.Max(max.x, w.x), Mathf.Max(max.y, w.y));
			}
			return new Bounds(new Vector3((min.x + max.x) / 2, (min.y + max.y) / 2, z), new Vector3(max.x - min.x, max.y - min.y, 0));
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		public override Bounds bounds { get { return BoundsOfRect(transform, offset, size); } }

		public override bool OverlapPoint(Vector2 point)
		{
			Vector2 local = (Vector2)transform.InverseTransformPoint(point) - offset;
			return Mathf.Abs(local.x) <= size.x / 2 && Mathf.Abs(local.y) <= size.y / 2;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		float WorldRadius
		{
			get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); }
		}

		public override Bounds bounds
		{
			get
			{
				Vector3 c = transform.TransformPoint(offset);
				float r = WorldRadius;
				return new Bounds(c, new Vector3(r * 2, r * 2, 0));
			}
		}

		public override bool OverlapPoint(Vector2 point)
		{
			return Vector2.Distance(point, transform.TransformPoint(offset)) <= WorldRadius;
		}
	}

	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points = {
			new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

		public override Bounds bounds
		{
			get
			{
				Vector2[] p = new Vector2[points.Length];
				for (int i = 0; i < p.Length; i++)
					p[i] = points[i] + offset;
				return BoundsOfPoints(transform, p);
			}
		}

		// Even-odd rule in the collider's local space.
		public override bool OverlapPoint(Vector2 point)
		{
			Vector2 q = (Vector2)transform.InverseTransformPoint(point) - offset;
			bool inside = false;
			for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
			{
				Vector2 a = points[i], b = points[j];
				if ((a.y > q.y) != (b.y > q.y) && q.x < (b.x - a.x) * (q.y - a.y) / (b.y - a.y) + a.x)
					inside = !inside;
			}
			return inside;
		}
	}

	public struct ContactPoint2D
	{
		public Vector2 normal;

		public ContactPoint2D(Vector2 normal)
		{
			this.normal = normal;
		}
	}

	// What the receiver of OnCollision*2D gets: collider is the other one, otherCollider the receiver's own.
	public class Collision2D
	{
		public Collider2D collider;
		public Vector2 relativeVelocity;
		public ContactPoint2D[] contacts;

		// Without contacts given, one contact is made from the two colliders' bounds: its normal points
		// from the other collider's face nearest the receiver at the receiver (zero when either collider
		// is null). Without relativeVelocity, the bodies' velocity difference is used.
		public Collision2D(Collider2D collider, Collider2D otherCollider = null, Vector2? relativeVelocity = null, params ContactPoint2D[] contacts)
		{
			this.collider = collider;
			this.relativeVelocity = relativeVelocity ?? VelocityOf(collider) - VelocityOf(otherCollider);
			this.contacts = contacts != null && contacts.Length > 0 ? contacts : new ContactPoint2D[] { DefaultContact(collider, otherCollider) };
		}

		public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }

		public GameObject gameObject
		{
			get
			{
				Rigidbody2D body = rigidbody;
				return body != null ? body.gameObject : collider != null ? collider.gameObject : null;
			}
		}

		public Transform transform { get { GameObject go = gameObject; return go != null ? go.transform : null; } }

		static Vector2 VelocityOf(Collider2D c)
		{
			Rigidbody2D body = c != null ? c.attachedRigidbody : null;
			return body != null ? body.velocity : Vector2.zero;
		}

		static ContactPoint2D DefaultContact(Collider2D other, Collider2D self)
		{
			if (other == null || self == null)
				return new ContactPoint2D();
			Bounds a = other.bounds, b = self.bounds;
			Vector2 d = b.center - a.center;
			float overlapX = a.extents.x + b.extents.x - Mathf.Abs(d.x);
			float overlapY = a.extents.y + b.extents.y - Mathf.Abs(d.y);
			return new ContactPoint2D(overlapX < overlapY ? new Vector2(Mathf.Sign(d.x), 0) : new Vector2(0, Mathf.Sign(d.y)));
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public float distance;

		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }

		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		static readonly bool[,] ignoredLayers = new bool[32, 32];

		// Kept, though nothing collides by itself here for the pairs to act on.
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			ignoredLayers[layer1, layer2] = ignoredLayers[layer2, layer1] = ignore;
		}

		public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignoredLayers[layer1, layer2]; }

		internal static void ResetIgnoredLayers() { System.Array.Clear(ignoredLayers, 0, ignoredLayers.Length); }

		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
		{
			Vector2 d = end - start;
			return Cast(start, d.normalized, d.magnitude, layerMask);
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction.normalized, distance, layerMask);
		}

		// Nearest hit among the enabled colliders of active objects in the mask, tested against their
		// bounds (slab test). A ray starting inside a collider hits it at its start.
		static RaycastHit2D Cast(Vector2 origin, Vector2 dir, float maxDistance, int layerMask)
		{
			RaycastHit2D best = new RaycastHit2D();
			float bestDistance = float.PositiveInfinity;
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
			{
				if (!c.enabled || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				float distance;
				if (Slab(origin, dir, maxDistance, c.bounds, out distance) && distance < bestDistance)
				{
					bestDistance = distance;
					best.collider = c;
					best.distance = distance;
					best.point = origin + dir * distance;
				}
			}
			return best;
		}

		static bool Slab(Vector2 o, Vector2 d, float maxDistance, Bounds b, out float distance)
		{
			float tMin = 0, tMax = maxDistance;
			distance = 0;
			for (int axis = 0; axis < 2; axis++)
			{
				float oa = axis == 0 ? o.x : o.y, da = axis == 0 ? d.x : d.y;
				float min = axis == 0 ? b.min.x : b.min.y, max = axis == 0 ? b.max.x : b.max.y;
				if (Mathf.Abs(da) < 1e-8f)
				{
					if (oa < min || oa > max)
						return false;
					continue;
				}
				float t1 = (min - oa) / da, t2 = (max - oa) / da;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tMin)
					tMin = t1;
				tMax = Mathf.Min(tMax, t2);
				if (tMin > tMax)
					return false;
			}
			distance = tMin;
			return true;
		}
	}
}
