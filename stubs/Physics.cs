// Stand-in for the Unity engine: plain physics. Colliders are axis-aligned boxes; rigidbodies fall,
// move by their velocity and are pushed out of what they sink into; rays and spheres find boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only two modes exist here; Unity also has Acceleration and VelocityChange.
	/// </summary>
	public enum ForceMode { Force, Impulse }

	public abstract class Collider : Component
	{
		internal abstract void Box(out Vector3 min, out Vector3 max);

		internal bool Overlaps(Collider other)
		{
			Vector3 a0, a1, b0, b1;
			Box(out a0, out a1);
			other.Box(out b0, out b1);
			return a0.x < b1.x && b0.x < a1.x && a0.y < b1.y && b0.y < a1.y && a0.z < b1.z && b0.z < a1.z;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		/// <summary>
		/// The box stays axis-aligned and ignores the transform's rotation, unlike Unity, whose
		/// BoxCollider turns with its object.
		/// </summary>
		internal override void Box(out Vector3 min, out Vector3 max)
		{
			Vector3 s = transform.lossyScale;
			Vector3 c = transform.position + Vector3.Scale(center, s);
			Vector3 h = Vector3.Scale(size, s) * 0.5f;
			h = new Vector3(Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z));
			min = c - h;
			max = c + h;
		}
	}

	public class CharacterController : Collider
	{
		public float height = 2;
		public float radius = 0.5f;
		public Vector3 center = Vector3.zero;

		public bool isGrounded { get; private set; }

		internal override void Box(out Vector3 min, out Vector3 max)
		{
			// A box of the controller's radius and height stands in here for Unity's capsule.
			Vector3 c = transform.position + center, h = new Vector3(radius, height * 0.5f, radius);
			min = c - h;
			max = c + h;
		}

		// Moves by motion; where that sinks it into a collider below, it stands on that collider's top.
		public void Move(Vector3 motion)
		{
			// Only landing on a collider's top is resolved here; sideways or upward overlaps are
			// left in place, where Unity's controller stops at or slides along any collider.
			Vector3 min, max;
			Box(out min, out max);
			float bottomBefore = min.y;
			transform.position += motion;
			isGrounded = false;
			foreach (Collider other in EngineHost.Active<Collider>())
			{
				if (other == this || !Overlaps(other)) continue;
				Vector3 o0, o1;
				other.Box(out o0, out o1);
				if (bottomBefore < o1.y - 1e-4f) continue;
				Box(out min, out max);
				transform.position += new Vector3(0, o1.y - min.y, 0);
				isGrounded = true;
			}
		}
	}

	public class Rigidbody : Component
	{
		internal HashSet<Collider> touching = new HashSet<Collider>();

		public Vector3 velocity;
		public float mass = 1;
		public bool isKinematic;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			velocity += force / mass * (mode == ForceMode.Impulse ? 1 : Time.deltaTime);
		}

		// Pushes away from the centre (lowered by upwardsModifier, which lifts the push), fading to
		// nothing at the radius.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
		{
			Vector3 away = transform.position - explosionPosition;
			float fade = 1 - away.magnitude / explosionRadius;
			if (fade <= 0) return;
			Vector3 dir = (transform.position - (explosionPosition - Vector3.up * upwardsModifier)).normalized;
			velocity += dir * (explosionForce * fade / mass);
		}
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public Collider collider;
		public Transform transform { get { return collider.transform; } }
	}

	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		// The nearest collider along the ray within maxDistance on a layer of layerMask, leaving out
		// one the ray starts inside.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = ~0)
		{
			hitInfo = new RaycastHit();
			float best = maxDistance;
			bool found = false;
			foreach (Collider c in EngineHost.Active<Collider>())
			{
				// With the default mask every layer passes here, while Unity's default leaves out
				// the Ignore Raycast layer.
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Vector3 min, max;
				c.Box(out min, out max);
				float enter = 0, exit = float.MaxValue;
				int axis = -1;
				bool inside = true, miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					float o = Get(ray.origin, i), d = Get(ray.direction, i), lo = Get(min, i), hi = Get(max, i);
					inside &= o > lo && o < hi;
					if (Math.Abs(d) < 1e-8f) { miss = o < lo || o > hi; continue; }
					float t0 = (lo - o) / d, t1 = (hi - o) / d;
					if (t0 > t1) { float t = t0; t0 = t1; t1 = t; }
					if (t0 > enter) { enter = t0; axis = i; }
					exit = Math.Min(exit, t1);
					miss = enter > exit;
				}
				if (miss || inside || axis < 0 || enter > best) continue;
				best = enter;
				found = true;
				Vector3 normal = Vector3.zero;
				Set(ref normal, axis, Get(ray.direction, axis) > 0 ? -1 : 1);
				hitInfo = new RaycastHit { point = ray.origin + ray.direction * enter, normal = normal, collider = c };
			}
			return found;
		}

		// The colliders whose box lies within radius of position.
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			var result = new List<Collider>();
			foreach (Collider c in EngineHost.Active<Collider>())
			{
				Vector3 min, max;
				c.Box(out min, out max);
				Vector3 nearest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
				if (Vector3.Distance(nearest, position) <= radius) result.Add(c);
			}
			return result.ToArray();
		}

		static float Get(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
		static void Set(ref Vector3 v, int i, float value) { if (i == 0) v.x = value; else if (i == 1) v.y = value; else v.z = value; }

		static bool Within(Transform t, Transform root)
		{
			for (; t != null; t = t.parent) if (t == root) return true;
			return false;
		}

		// Each body that is not kinematic falls and moves; where its collider then overlaps another it
		// is pushed out along the shallowest axis, that axis's velocity stops, and two colliders that
		// begin to touch tell both their behaviours.
		internal static void Step()
		{
			var colliders = new List<Collider>(EngineHost.Active<Collider>());
			foreach (Rigidbody rb in EngineHost.Active<Rigidbody>())
			{
				if (rb.isKinematic) continue;
				// Gravity always applies here; Unity lets useGravity turn it off.
				rb.velocity += gravity * Time.deltaTime;
				rb.transform.position += rb.velocity * Time.deltaTime;
				Collider own = rb.GetComponent<Collider>();
				if (own == null) continue;
				var touching = new HashSet<Collider>();
				foreach (Collider other in colliders)
				{
					if (Within(other.transform, rb.transform) || !own.Overlaps(other)) continue;
					touching.Add(other);
					Vector3 a0, a1, b0, b1;
					own.Box(out a0, out a1);
					other.Box(out b0, out b1);
					int axis = 0;
					float depth = float.MaxValue, push = 0;
					for (int i = 0; i < 3; i++)
					{
						float up = Get(b1, i) - Get(a0, i), down = Get(a1, i) - Get(b0, i);
						float d = Math.Min(up, down);
						if (d < depth) { depth = d; axis = i; push = up < down ? up : -down; }
					}
					Vector3 shift = Vector3.zero;
					Set(ref shift, axis, push);
					rb.transform.position += shift;
					Vector3 v = rb.velocity;
					Set(ref v, axis, 0);
					rb.velocity = v;
				}
				foreach (Collider other in touching)
				{
					if (rb.touching.Contains(other)) continue;
					foreach (Component c in rb.gameObject.components.ToArray()) EngineHost.Send(c, "OnCollisionEnter", new Collision { collider = other });
					foreach (Component c in other.gameObject.components.ToArray()) EngineHost.Send(c, "OnCollisionEnter", new Collision { collider = own });
				}
				rb.touching = touching;
			}
		}
	}
}
