// Stand-in for the Unity engine: simple physics on world-aligned bounds (colliders, CharacterController, Rigidbody, Physics, layers). Not the real engine.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Every collider becomes a world-axis-aligned box built from its own size and the lossy scale,
	/// with rotation ignored. Raycasts, overlaps, triggers, contacts and hit normals therefore
	/// treat spheres, capsules and rotated boxes as such boxes, unlike Unity, which uses the real
	/// shapes. CharacterController.Move lifts the controller onto any surface no higher than
	/// stepOffset above its old feet, and triggers fire from trigger pairs. Physics.Trigger and
	/// CollisionStay keep pair state in static sets that Clear empties.
	/// </summary>
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		// The Rigidbody on this object or a parent.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.GetComponent<Rigidbody>();
					if (r != null)
						return r;
				}
				return null;
			}
		}

		// World-aligned box from the transform's position and lossy scale.
		public virtual Bounds bounds { get { return new Bounds(transform.position, Abs(transform.lossyScale)); } }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Physics.Cast(this, ray, distance, out hitInfo); }

		internal static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }
		internal static float MaxAbs(Vector3 v) { return Mathf.Max(Mathf.Abs(v.x), Mathf.Max(Mathf.Abs(v.y), Mathf.Abs(v.z))); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, Abs(transform.lossyScale))); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public float radius { get; set; } = 0.5f;
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.one * (2 * radius * MaxAbs(transform.lossyScale))); } }
	}

	public class CharacterController : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public float stepOffset { get; set; } = 0.3f;
		public Vector3 velocity { get; private set; }
		public bool isGrounded { get; private set; }

		public override Bounds bounds
		{
			get
			{
				Vector3 s = Abs(transform.lossyScale);
				float r = radius * Mathf.Max(s.x, s.z);
				return new Bounds(transform.TransformPoint(center), new Vector3(2 * r, Mathf.Max(height * s.y, 2 * r), 2 * r));
			}
		}

		// Moves, then reports trigger entries and contacts; the ground below holds it up.
		public CollisionFlags Move(Vector3 motion)
		{
			Vector3 start = transform.position;
			transform.position += motion;
			isGrounded = false;
			CollisionFlags flags = CollisionFlags.None;
			float bottomBefore = bounds.min.y - motion.y;
			var hits = new List<ControllerColliderHit>();
			Collider[] own = GetComponentsInChildren<Collider>();
			foreach (Collider other in Physics.Colliders())
			{
				if (other.transform.IsChildOf(transform))
					continue;
				foreach (Collider mine in own)
				{
					if (!mine.enabled || Physics.Ignored(mine, other))
						continue;
					Bounds mb = mine.bounds, ob = other.bounds;
					// Colliders carried by the controller meet triggers only when the other side is a body.
					if (mine.isTrigger || other.isTrigger)
					{
						if (mine == this || other.attachedRigidbody != null || other is CharacterController)
							Physics.Trigger(mine, other, mb.Intersects(ob));
					}
					else if (mine == this)
					{
						bool overHorizontally = ob.min.x <= mb.max.x && ob.max.x >= mb.min.x && ob.min.z <= mb.max.z && ob.max.z >= mb.min.z;
						Vector3 normal;
						if (overHorizontally && ob.max.y <= bottomBefore + stepOffset && ob.max.y >= mb.min.y)
						{
							transform.position += Vector3.up * (ob.max.y - mb.min.y);
							isGrounded = true;
							flags |= CollisionFlags.Below;
							normal = Vector3.up;
						}
						else if (mb.Intersects(ob))
						{
							// Sides only sets the flag and records a contact. The controller stays
							// overlapping the obstacle instead of being pushed out or slid along
							// it as Unity's controller is, and Above is never reported.
							flags |= CollisionFlags.Sides;
							normal = mb.center - ob.center;
							normal.y = 0;
							normal = normal.normalized;
						}
						else
							continue;
						Vector3 c = mb.center;
						Vector3 point = new Vector3(Mathf.Clamp(c.x, ob.min.x, ob.max.x), Mathf.Clamp(c.y, ob.min.y, ob.max.y), Mathf.Clamp(c.z, ob.min.z, ob.max.z));
						hits.Add(new ControllerColliderHit { controller = this, collider = other, point = point, normal = normal, moveDirection = motion.normalized });
					}
				}
			}
			velocity = Time.deltaTime > 0 ? (transform.position - start) / Time.deltaTime : Vector3.zero;
			foreach (ControllerColliderHit hit in hits)
				if (!destroyed)
					gameObject.SendMessage("OnControllerColliderHit", hit, SendMessageOptions.DontRequireReceiver);
			return flags;
		}
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1;
		public float drag;
		public Vector3 velocity;
		public Vector3 angularVelocity;

		// A force acts for one physics step (Unity's ForceMode.Force); only non-kinematic bodies move.
		public void AddForce(Vector3 force)
		{
			if (!isKinematic)
				velocity += force * (Time.fixedDeltaTime / mass);
		}
		/// <summary>
		/// The position is ignored, so no torque results, unlike Unity, where a force off the
		/// centre of mass also spins the body.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForce(force); }
		public void AddTorque(Vector3 torque)
		{
			if (!isKinematic)
				angularVelocity += torque * (Time.fixedDeltaTime / mass);
		}
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			Vector3 d = transform.position - explosionPosition;
			float dist = d.magnitude;
			if (explosionRadius > 0 && dist > explosionRadius)
				return;
			float falloff = explosionRadius > 0 ? 1 - dist / explosionRadius : 1;
			AddForce((dist > 0 ? d / dist : Vector3.up) * (explosionForce * falloff));
		}

		internal void Advance(float dt)
		{
			if (isKinematic)
				return;
			transform.position += velocity * dt;
			// Even with drag 0 the body loses speed every step, unlike Unity, where zero drag
			// keeps its velocity.
			velocity *= Mathf.Max(0, 1 - dt * (drag + 0.5f));
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
	}

	public class ControllerColliderHit
	{
		public CharacterController controller { get; internal set; }
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Vector3 moveDirection { get; internal set; }
	}

	public struct LayerMask
	{
		internal static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }

		public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(names, layerName); }
		public static string LayerToName(int layer) { return names[layer]; }
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
				if (NameToLayer(n) >= 0)
					mask |= 1 << NameToLayer(n);
			return mask;
		}
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
		static readonly HashSet<(Collider, Collider)> triggerPairs = new HashSet<(Collider, Collider)>();

		internal static void Clear()
		{
			ignored.Clear();
			triggerPairs.Clear();
		}

		internal static List<Collider> Colliders() { return Engine.Scene<Collider>(true).FindAll(c => c.enabled && !c.destroyed); }

		public static void IgnoreCollision(Collider collider1, Collider collider2) { IgnoreCollision(collider1, collider2, true); }
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
			if (ignore)
			{
				ignored.Add((collider1, collider2));
				ignored.Add((collider2, collider1));
			}
			else
			{
				ignored.Remove((collider1, collider2));
				ignored.Remove((collider2, collider1));
			}
		}
		internal static bool Ignored(Collider a, Collider b) { return ignored.Contains((a, b)); }

		// OnTriggerEnter once per entering pair, to both sides; a pair that leaves may enter again.
		internal static void Trigger(Collider a, Collider b, bool touching)
		{
			// Leaving only forgets the pair, with no message, where Unity would send
			// OnTriggerExit.
			if (!touching)
			{
				triggerPairs.Remove((a, b));
				triggerPairs.Remove((b, a));
				return;
			}
			if (triggerPairs.Contains((b, a)) || !triggerPairs.Add((a, b)))
				return;
			a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
			if (!b.destroyed)
				b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
		}

		// Each frame: OnCollisionStay to a rigidbody's object while another collider overlaps it, and to that other object.
		internal static void CollisionStay()
		{
			triggerPairs.RemoveWhere(p => p.Item1.destroyed || p.Item2.destroyed);
			List<Collider> all = Colliders();
			var done = new HashSet<(Collider, Collider)>();
			foreach (Rigidbody rb in Engine.Scene<Rigidbody>(true))
				foreach (Collider mine in rb.GetComponentsInChildren<Collider>())
				{
					if (!mine.enabled || mine.isTrigger || mine.attachedRigidbody != rb)
						continue;
					foreach (Collider other in all)
					{
						if (other.isTrigger || other.attachedRigidbody == rb || Ignored(mine, other) || !done.Add((mine, other)))
							continue;
						done.Add((other, mine));
						if (mine.destroyed || other.destroyed || !mine.bounds.Intersects(other.bounds))
							continue;
						rb.gameObject.SendMessage("OnCollisionStay", new Collision { collider = other }, SendMessageOptions.DontRequireReceiver);
						other.gameObject.SendMessage("OnCollisionStay", new Collision { collider = mine }, SendMessageOptions.DontRequireReceiver);
					}
				}
		}

		public static bool Raycast(Vector3 origin, Vector3 direction) { return Raycast(new Ray(origin, direction), out _, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { return Raycast(new Ray(origin, direction), out _, distance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) { return Raycast(new Ray(origin, direction), out _, distance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(new Ray(origin, direction), out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return Raycast(new Ray(origin, direction), out hitInfo, distance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) { return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers); }

		// The nearest enabled non-trigger collider in the mask whose bounds the ray enters.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			bool found = false;
			foreach (Collider c in Colliders())
			{
				RaycastHit h;
				// Triggers are always skipped, whereas Unity's raycasts hit triggers by default
				// through Physics.queriesHitTriggers.
				if (!c.isTrigger && (layerMask & (1 << c.gameObject.layer)) != 0 && Cast(c, ray, distance, out h))
				{
					hitInfo = h;
					distance = h.distance;
					found = true;
				}
			}
			return found;
		}

		internal static bool Cast(Collider c, Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			Bounds b = c.bounds;
			float d;
			if (b.Contains(ray.origin) || !b.IntersectRay(ray, out d) || d < 0 || d > maxDistance)
				return false;
			Vector3 p = ray.GetPoint(d);
			hit = new RaycastHit { point = p, normal = FaceNormal(b, p), distance = d, collider = c };
			return true;
		}

		// The normal of the box face the point lies on.
		static Vector3 FaceNormal(Bounds b, Vector3 p)
		{
			Vector3 l = p - b.center, e = b.extents;
			float rx = e.x > 0 ? Mathf.Abs(l.x) / e.x : float.MaxValue;
			float ry = e.y > 0 ? Mathf.Abs(l.y) / e.y : float.MaxValue;
			float rz = e.z > 0 ? Mathf.Abs(l.z) / e.z : float.MaxValue;
			if (ry >= rx && ry >= rz)
				return new Vector3(0, l.y >= 0 ? 1 : -1, 0);
			if (rx >= rz)
				return new Vector3(l.x >= 0 ? 1 : -1, 0, 0);
			return new Vector3(0, 0, l.z >= 0 ? 1 : -1);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, AllLayers); }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			var found = new List<Collider>();
			foreach (Collider c in Colliders())
			{
				Bounds b = c.bounds;
				Vector3 p = new Vector3(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y), Mathf.Clamp(position.z, b.min.z, b.max.z));
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && (p - position).sqrMagnitude <= radius * radius)
					found.Add(c);
			}
			return found.ToArray();
		}
	}
}
