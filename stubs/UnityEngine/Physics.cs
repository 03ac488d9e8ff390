// Stand-in of the engine, written for this program: plain physics (Rigidbody, ray and shape queries,
// the step that moves bodies, pushes them out of solid colliders and sends the trigger and
// collision messages).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Simulates rigid bodies and answers ray, sphere and box queries against the registered
	/// colliders. Refresh turns each enabled collider on an active object into a world-space shape,
	/// tied to the nearest Rigidbody on its own transform or a parent. Queries reuse those shapes
	/// until a collider or body is added or a body's isKinematic changes. Simulate rebuilds them
	/// every step, puts colliders without a body into a grid, and moves each active non-kinematic
	/// body out of the solid colliders it enters. It then compares this step's touching pairs with
	/// the last step's to send Enter, Stay and Exit messages.
	/// </summary>
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16,
		FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public struct RaycastHit
	{
		internal Collider m_Collider;

		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }

		public Collider collider { get { return m_Collider; } }

		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }

		/// The transform of the Rigidbody hit, or of the collider when it has none.
		public Transform transform {
			get {
				Rigidbody rb = rigidbody;
				if (rb != null)
					return rb.transform;
				return m_Collider != null ? m_Collider.transform : null;
			}
		}
	}

	public struct ContactPoint
	{
		internal Vector3 m_Point, m_Normal;

		public Vector3 point { get { return m_Point; } }
		/// Points away from the other collider, towards this one.
		public Vector3 normal { get { return m_Normal; } }
	}

	/// What OnCollisionEnter/Stay/Exit receive: the other collider and the contacts.
	public class Collision
	{
		internal Collider m_Collider;
		internal Rigidbody m_Body;
		internal ContactPoint[] m_Contacts;

		public Collider collider { get { return m_Collider; } }
		public Rigidbody rigidbody { get { return m_Body; } }
		public GameObject gameObject { get { return m_Collider != null ? m_Collider.gameObject : null; } }
		public Transform transform { get { return m_Body != null ? m_Body.transform : m_Collider != null ? m_Collider.transform : null; } }
		public ContactPoint[] contacts { get { return m_Contacts; } }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass = 1f, drag = 0f, angularDrag = 0.05f, maxAngularVelocity = 7f;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;
		bool m_IsKinematic;

		// Forces wait for the next step, as in the engine.
		internal Vector3 m_Accel, m_DeltaV, m_AngAccel, m_DeltaW;

		public Rigidbody () { Physics.Register (this); }

		public bool isKinematic { get { return m_IsKinematic; } set { if (m_IsKinematic != value) Physics.dirty = true; m_IsKinematic = value; } }

		/// <summary>
		/// In this stub, setting position moves the transform at once; in Unity, a position set on
		/// a Rigidbody reaches the transform only after the next physics step.
		/// </summary>
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		public void AddForce (Vector3 force, ForceMode mode = ForceMode.Force)
		{
			float m = mass > 1e-6f ? mass : 1e-6f;
			switch (mode) {
			case ForceMode.Force: m_Accel += force / m; break;
			case ForceMode.Acceleration: m_Accel += force; break;
			case ForceMode.Impulse: m_DeltaV += force / m; break;
			default: m_DeltaV += force; break;
			}
		}

		public void AddTorque (Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			float inertia = mode == ForceMode.Force || mode == ForceMode.Impulse ? Inertia () : 1f;
			switch (mode) {
			case ForceMode.Force:
			case ForceMode.Acceleration: m_AngAccel += torque / inertia; break;
			default: m_DeltaW += torque / inertia; break;
			}
		}

		public void AddRelativeTorque (Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque (transform.TransformDirection (torque), mode); }

		public void AddForceAtPosition (Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			AddForce (force, mode);
			AddTorque (Vector3.Cross (position - transform.position, force), mode);
		}

		/// A push away from the explosion that falls off linearly to nothing at the radius (a
		/// radius of 0 pushes with the full force at any distance).
		public void AddExplosionForce (float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 p = transform.position;
			Collider c = gameObject.GetComponentInChildren<Collider> ();
			if (c != null)
				p = c.ClosestPoint (explosionPosition);
			Vector3 d = p - explosionPosition;
			float dist = d.magnitude;
			if (explosionRadius > 0f && dist > explosionRadius)
				return;
			Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
			Vector3 dir = (transform.position - from).normalized;
			float scale = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
			AddForce (dir * explosionForce * scale, mode);
		}

		// Moment of inertia of a solid sphere around the body's colliders.
		float Inertia ()
		{
			// Torque is divided by one sphere-like moment, 0.4 times mass times r squared, with r
			// at least 0.5 and otherwise the distance to the farthest bounds corner. Unity uses
			// the body's per-axis inertia tensor, so spin here can differ, most of all for long or
			// flat shapes.
			float r = 0.5f;
			foreach (var c in gameObject.GetComponentsInChildren<Collider> ())
				r = Math.Max (r, (c.bounds.max - transform.position).magnitude);
			return Math.Max (mass, 1e-6f) * 0.4f * r * r;
		}
	}

	public static class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2), AllLayers = -1;
		/// <summary>
		/// Friction is a fixed 0.6 for every contact, because this stub never reads a material's
		/// friction values; Unity combines the two materials' friction.
		/// </summary>
		const float ContactOffset = 0.01f, CellSize = 4f, Friction = 0.6f;

		static Vector3 s_Gravity = new Vector3 (0f, -9.81f, 0f);

		public static Vector3 gravity { get { return s_Gravity; } set { s_Gravity = value; } }

		/// Slower contacts than this do not bounce.
		public static float bounceThreshold = 2f;

		// Queries see the colliders as they stood at the last step, unless colliders or bodies were
		// added or changed since (as the engine does without auto-synced transforms).
		internal static bool dirty = true;

		static readonly List<Collider> allColliders = new List<Collider> ();
		static readonly List<Rigidbody> allBodies = new List<Rigidbody> ();

		internal static void Register (Collider c) { allColliders.Add (c); dirty = true; }

		internal static void Register (Rigidbody b) { allBodies.Add (b); dirty = true; }

		class Entry
		{
			public Collider col;
			public Shape s;
			public Rigidbody body;
			public bool dyn;
			public int mark;
		}

		struct Pose
		{
			public Vector3 p, s;
			public Quaternion q;
		}

		static List<Entry> entries = new List<Entry> ();
		static List<Entry> moving = new List<Entry> ();
		static readonly Dictionary<Rigidbody, List<Entry>> byBody = new Dictionary<Rigidbody, List<Entry>> ();
		static readonly Dictionary<Transform, Pose> poses = new Dictionary<Transform, Pose> ();
		static readonly Dictionary<long, List<Entry>> cells = new Dictionary<long, List<Entry>> ();
		static readonly List<Entry> bigStatics = new List<Entry> (), statics = new List<Entry> ();
		static int stamp;

		// The world pose as Transform computes it, with the parents' poses kept while one refresh runs.
		static Pose WorldPose (Transform t, bool keep)
		{
			Pose r;
			if (keep && poses.TryGetValue (t, out r))
				return r;
			if (t.m_Parent == null) {
				r.p = t.m_LocalPosition;
				r.q = t.m_LocalRotation;
				r.s = t.m_LocalScale;
			} else {
				Pose pp = WorldPose (t.m_Parent, true);
				r.p = pp.p + pp.q * Vector3.Scale (pp.s, t.m_LocalPosition);
				r.q = pp.q * t.m_LocalRotation;
				r.s = Vector3.Scale (pp.s, t.m_LocalScale);
			}
			if (keep)
				poses [t] = r;
			return r;
		}

		static void Refresh ()
		{
			dirty = false;
			allColliders.RemoveAll (c => c == null);
			allBodies.RemoveAll (b => b == null);
			poses.Clear ();
			entries = new List<Entry> ();
			moving = new List<Entry> ();
			byBody.Clear ();
			var bodyAt = new Dictionary<Transform, Rigidbody> ();
			foreach (var b in allBodies)
				if (b.gameObject != null && b.gameObject.activeInHierarchy && !bodyAt.ContainsKey (b.transform))
					bodyAt [b.transform] = b;
			foreach (var c in allColliders) {
				if (!c.enabled || c.gameObject == null || !c.gameObject.activeInHierarchy)
					continue;
				Rigidbody body = null;
				for (Transform t = c.transform; t != null && body == null; t = t.m_Parent)
					bodyAt.TryGetValue (t, out body);
				Pose p = WorldPose (c.transform, false);
				var e = new Entry { col = c, s = c.GetShape (p.p, p.q, p.s), body = body, dyn = body != null && !body.isKinematic };
				entries.Add (e);
				if (body != null) {
					moving.Add (e);
					List<Entry> l;
					if (!byBody.TryGetValue (body, out l))
						byBody [body] = l = new List<Entry> ();
					l.Add (e);
				}
			}
			poses.Clear ();
		}

		static void Sync ()
		{
			if (dirty)
				Refresh ();
		}

		static bool Alive (Collider c) { return c != null && c.enabled && c.gameObject.activeInHierarchy; }

		static bool Accepts (Collider c, int layerMask, QueryTriggerInteraction q)
		{
			if ((layerMask & (1 << c.gameObject.layer)) == 0)
				return false;
			return !c.isTrigger || q != QueryTriggerInteraction.Ignore;
		}

		// ---- ray and sphere casts ----

		static bool RayBox (Vector3 o, Vector3 d, Vector3 mn, Vector3 mx, float maxDist)
		{
			float t0 = 0f, t1 = maxDist;
			for (int i = 0; i < 3; i++) {
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
				float lo = i == 0 ? mn.x : i == 1 ? mn.y : mn.z, hi = i == 0 ? mx.x : i == 1 ? mx.y : mx.z;
				if (Math.Abs (di) < 1e-12f) {
					if (oi < lo || oi > hi)
						return false;
					continue;
				}
				float a = (lo - oi) / di, b = (hi - oi) / di;
				if (a > b) {
					float tmp = a;
					a = b;
					b = tmp;
				}
				if (a > t0)
					t0 = a;
				if (b < t1)
					t1 = b;
				if (t0 > t1)
					return false;
			}
			return true;
		}

		/// Every hit of a ray (radius 0) or a swept sphere, nearest first. Colliders the cast starts
		/// in are skipped, or for keepStartOverlaps reported at distance 0.
		static List<RaycastHit> Cast (Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, QueryTriggerInteraction q, bool keepStartOverlaps)
		{
			var hits = new List<RaycastHit> ();
			Vector3 dir = direction.normalized;
			if (dir.sqrMagnitude < 0.5f || maxDistance < 0f)
				return hits;
			Sync ();
			Vector3 grow = new Vector3 (radius, radius, radius);
			foreach (var e in entries) {
				if (!Accepts (e.col, layerMask, q) || !RayBox (origin, dir, e.s.min - grow, e.s.max + grow, maxDistance) || !Alive (e.col))
					continue;
				if (radius > 0f && (e.s.ClosestPoint (origin) - origin).sqrMagnitude <= radius * radius) {
					if (keepStartOverlaps)
						hits.Add (new RaycastHit { m_Collider = e.col, point = Vector3.zero, normal = -dir, distance = 0f });
					continue;
				}
				float t;
				Vector3 n;
				if (!e.s.Ray (origin, dir, radius, out t, out n) || t > maxDistance)
					continue;
				Vector3 at = origin + dir * t, p = at;
				if (radius > 0f) {
					p = e.s.ClosestPoint (at);
					if ((at - p).sqrMagnitude > 1e-8f)
						n = (at - p).normalized;
				}
				hits.Add (new RaycastHit { m_Collider = e.col, point = p, normal = n, distance = t });
			}
			hits.Sort ((a, b) => a.distance.CompareTo (b.distance));
			return hits;
		}

		static bool First (List<RaycastHit> hits, out RaycastHit hitInfo)
		{
			hitInfo = hits.Count > 0 ? hits [0] : default(RaycastHit);
			return hits.Count > 0;
		}

		public static bool Raycast (Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Cast (origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction, false).Count > 0;
		}

		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return First (Cast (origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction, false), out hitInfo);
		}

		public static bool Raycast (Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Raycast (ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Raycast (ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static RaycastHit[] RaycastAll (Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Cast (origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction, false).ToArray ();
		}

		public static RaycastHit[] RaycastAll (Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return RaycastAll (ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static bool Linecast (Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			RaycastHit hit;
			return Linecast (start, end, out hit, layerMask, queryTriggerInteraction);
		}

		public static bool Linecast (Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Raycast (start, end - start, out hitInfo, (end - start).magnitude, layerMask, queryTriggerInteraction);
		}

		public static bool SphereCast (Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return First (Cast (origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction, false), out hitInfo);
		}

		public static bool SphereCast (Ray ray, float radius, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Cast (ray.origin, ray.direction, radius, maxDistance, layerMask, queryTriggerInteraction, false).Count > 0;
		}

		public static bool SphereCast (Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return SphereCast (ray.origin, radius, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
		}

		/// Colliders the sphere overlaps at the start come back at distance 0, with point zero and
		/// the normal against the sweep.
		public static RaycastHit[] SphereCastAll (Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Cast (origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction, true).ToArray ();
		}

		public static RaycastHit[] SphereCastAll (Ray ray, float radius, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return SphereCastAll (ray.origin, radius, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
		}

		// ---- overlaps ----

		public static Collider[] OverlapSphere (Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			Sync ();
			var l = new List<Collider> ();
			Vector3 g = new Vector3 (radius, radius, radius);
			foreach (var e in entries)
				if (e.s.AabbOverlaps (position - g, position + g, 0f) && Accepts (e.col, layerMask, queryTriggerInteraction)
				    && (e.s.ClosestPoint (position) - position).sqrMagnitude <= radius * radius && Alive (e.col))
					l.Add (e.col);
			return l.ToArray ();
		}

		public static Collider[] OverlapBox (Vector3 center, Vector3 halfExtents)
		{
			return OverlapBox (center, halfExtents, Quaternion.identity);
		}

		public static Collider[] OverlapBox (Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			Sync ();
			var l = new List<Collider> ();
			Shape box = Shape.Box (center, orientation, Shape.Abs (halfExtents));
			foreach (var e in entries) {
				Vector3 n, p;
				if (e.s.AabbOverlaps (box.min, box.max, 0f) && Accepts (e.col, layerMask, queryTriggerInteraction)
				    && Shape.Contact (box, e.s, out n, out p) >= 0f && Alive (e.col))
					l.Add (e.col);
			}
			return l.ToArray ();
		}

		// ---- the step ----

		struct PairKey : IEquatable<PairKey>
		{
			public Collider a, b;

			public bool Equals (PairKey o) { return (ReferenceEquals (a, o.a) && ReferenceEquals (b, o.b)) || (ReferenceEquals (a, o.b) && ReferenceEquals (b, o.a)); }

			public override bool Equals (object o) { return o is PairKey && Equals ((PairKey)o); }

			public override int GetHashCode () { return RuntimeHelpers.GetHashCode (a) ^ RuntimeHelpers.GetHashCode (b); }
		}

		class Pair
		{
			public Collider a, b;
			public Rigidbody ba, bb;
			public bool trigger;
			public Vector3 n, point;
		}

		static Dictionary<PairKey, Pair> previous = new Dictionary<PairKey, Pair> ();
		static readonly List<Entry> none = new List<Entry> ();

		static long Key (int x, int y, int z) { return ((long)(x & 0x1FFFFF) << 42) | ((long)(y & 0x1FFFFF) << 21) | (long)(z & 0x1FFFFF); }

		static int Cell (float f) { return (int)Math.Floor (Mathf.Clamp (f, -1e6f, 1e6f) / CellSize); }

		static long CellCount (Vector3 mn, Vector3 mx)
		{
			return (long)(Cell (mx.x) - Cell (mn.x) + 1) * (Cell (mx.y) - Cell (mn.y) + 1) * (Cell (mx.z) - Cell (mn.z) + 1);
		}

		// Colliders without a body go into a grid of cells; the few very large ones are kept aside.
		static void BuildGrid ()
		{
			cells.Clear ();
			bigStatics.Clear ();
			statics.Clear ();
			foreach (var e in entries) {
				if (e.body != null)
					continue;
				statics.Add (e);
				if (CellCount (e.s.min, e.s.max) > 64) {
					bigStatics.Add (e);
					continue;
				}
				for (int x = Cell (e.s.min.x); x <= Cell (e.s.max.x); x++)
					for (int y = Cell (e.s.min.y); y <= Cell (e.s.max.y); y++)
						for (int z = Cell (e.s.min.z); z <= Cell (e.s.max.z); z++) {
							List<Entry> l;
							long k = Key (x, y, z);
							if (!cells.TryGetValue (k, out l))
								cells [k] = l = new List<Entry> ();
							l.Add (e);
						}
			}
		}

		static void Add (Entry e, Vector3 mn, Vector3 mx, List<Entry> result)
		{
			if (e.mark != stamp && e.s.AabbOverlaps (mn, mx, ContactOffset)) {
				e.mark = stamp;
				result.Add (e);
			}
		}

		/// The colliders whose boxes touch the box mn..mx.
		static void Candidates (Vector3 mn, Vector3 mx, List<Entry> result)
		{
			result.Clear ();
			stamp++;
			Vector3 g = new Vector3 (ContactOffset, ContactOffset, ContactOffset);
			mn -= g;
			mx += g;
			if (CellCount (mn, mx) > 512) {
				foreach (var e in statics)
					Add (e, mn, mx, result);
			} else {
				foreach (var e in bigStatics)
					Add (e, mn, mx, result);
				for (int x = Cell (mn.x); x <= Cell (mx.x); x++)
					for (int y = Cell (mn.y); y <= Cell (mx.y); y++)
						for (int z = Cell (mn.z); z <= Cell (mx.z); z++) {
							List<Entry> l;
							if (cells.TryGetValue (Key (x, y, z), out l))
								foreach (var e in l)
									Add (e, mn, mx, result);
						}
			}
			foreach (var e in moving)
				Add (e, mn, mx, result);
		}

		static Vector3 Freeze (Vector3 v, RigidbodyConstraints c, int xBit)
		{
			int f = (int)c;
			return new Vector3 ((f & xBit) != 0 ? 0f : v.x, (f & (xBit << 1)) != 0 ? 0f : v.y, (f & (xBit << 2)) != 0 ? 0f : v.z);
		}

		static void Translate (Rigidbody rb, List<Entry> own, Vector3 d)
		{
			d = Freeze (d, rb.constraints, 2);
			if (d.sqrMagnitude == 0f)
				return;
			rb.transform.position += d;
			foreach (var e in own)
				e.s.Translate (d);
		}

		static void Reshape (List<Entry> own)
		{
			foreach (var e in own)
				e.s = e.col.GetShape ();
		}

		/// Moves a body (in sub-steps when it is fast against its size), pushing it out of the solid
		/// colliders it enters; the speed into them is lost. True when it stood on ground.
		static bool Move (Rigidbody rb, List<Entry> own, ref Vector3 v, float dt, List<Entry> cand, Dictionary<PairKey, Pair> current)
		{
			Vector3 delta = v * dt;
			float size = float.MaxValue;
			foreach (var e in own)
				size = Math.Min (size, e.s.MinHalfExtent);
			int n = own.Count == 0 ? 1 : (int)Math.Ceiling (delta.magnitude / Math.Max (size, 0.05f));
			n = Mathf.Clamp (n, 1, 20);
			Vector3 step = delta / n;
			bool grounded = false;
			for (int k = 0; k < n; k++) {
				Translate (rb, own, step);
				if (k < n - 1)
					foreach (var e in own) {
						Candidates (e.s.min, e.s.max, cand);
						foreach (var o in cand)
							if (o.body != rb && (e.col.isTrigger || o.col.isTrigger))
								Detect (e, o, current);
					}
				Resolve (rb, own, ref v, ref step, cand, ref grounded, current);
			}
			return grounded;
		}

		static void Resolve (Rigidbody rb, List<Entry> own, ref Vector3 v, ref Vector3 step, List<Entry> cand, ref bool grounded, Dictionary<PairKey, Pair> current)
		{
			foreach (var e in own) {
				if (e.col.isTrigger)
					continue;
				Candidates (e.s.min, e.s.max, cand);
				foreach (var o in cand) {
					if (o.body == rb || o.col.isTrigger)
						continue;
					Vector3 n, p;
					float depth = Shape.Contact (e.s, o.s, out n, out p);
					if (depth <= 0f)
						continue;
					// A contact met on the way is a collision even when the body slides off it by the step's end.
					Detect (e, o, current);
					Translate (rb, own, n * depth * (o.dyn ? 0.5f : 1f));
					float vn = Vector3.Dot (v, n);
					if (vn < 0f) {
						// Above the bounce threshold the body keeps the average bounciness of both materials.
						v -= n * vn * (vn < -bounceThreshold ? 1f + (Bounciness (e.col) + Bounciness (o.col)) * 0.5f : 1f);
						// On ground (a surface facing up) the sliding speed drops by the friction
						// of the speed lost into it.
						if (n.y > 0.7f) {
							grounded = true;
							Vector3 vt = v - n * Vector3.Dot (v, n);
							float m = vt.magnitude, drop = -vn * Friction;
							v -= m <= drop ? vt : vt * (drop / m);
						}
					}
					vn = Vector3.Dot (step, n);
					if (vn < 0f)
						step -= n * vn;
				}
			}
		}

		/// <summary>
		/// Only bounciness is read from a material, and Resolve always averages the two values;
		/// Unity follows the materials' bounceCombine setting.
		/// </summary>
		static float Bounciness (Collider c) { return c.sharedMaterial != null ? c.sharedMaterial.bounciness : 0f; }

		static void Detect (Entry e, Entry o, Dictionary<PairKey, Pair> current)
		{
			bool trigger = e.col.isTrigger || o.col.isTrigger;
			if (!trigger && !e.dyn && !o.dyn)
				return;
			var key = new PairKey { a = e.col, b = o.col };
			if (current.ContainsKey (key))
				return;
			Vector3 n, p;
			float depth = Shape.Contact (e.s, o.s, out n, out p);
			if (depth < (trigger ? 0f : -ContactOffset))
				return;
			current [key] = new Pair {
				a = e.col, b = o.col, ba = e.body, bb = o.body, trigger = trigger, n = n, point = p
			};
		}

		/// One physics step: bodies are moved (speed changes first, then the move, then forces and
		/// gravity), pushed out of solid colliders, and the trigger and collision messages are sent.
		public static void Simulate (float dt)
		{
			if (dt <= 0f)
				return;
			Refresh ();
			BuildGrid ();
			var current = new Dictionary<PairKey, Pair> ();
			var cand = new List<Entry> ();
			foreach (var rb in allBodies.ToArray ()) {
				if (rb == null || rb.gameObject == null || !rb.gameObject.activeInHierarchy)
					continue;
				List<Entry> own;
				if (!byBody.TryGetValue (rb, out own))
					own = none;
				Vector3 accel = rb.m_Accel, dv = rb.m_DeltaV, angAccel = rb.m_AngAccel, dw = rb.m_DeltaW;
				rb.m_Accel = rb.m_DeltaV = rb.m_AngAccel = rb.m_DeltaW = Vector3.zero;
				if (rb.isKinematic)
					continue;
				Vector3 w = Freeze (rb.angularVelocity + dw + angAccel * dt, rb.constraints, 16) / (1f + rb.angularDrag * dt);
				if (w.magnitude > rb.maxAngularVelocity)
					w = w.normalized * rb.maxAngularVelocity;
				rb.angularVelocity = w;
				if (w.sqrMagnitude > 1e-12f) {
					rb.transform.rotation = Quaternion.AngleAxis (w.magnitude * dt * Mathf.Rad2Deg, w.normalized) * rb.transform.rotation;
					Reshape (own);
				}
				Vector3 v = Freeze (rb.velocity + dv, rb.constraints, 2);
				if (Move (rb, own, ref v, dt, cand, current))
					rb.angularVelocity *= 1f - Friction * 0.5f;
				v += (accel + (rb.useGravity ? s_Gravity : Vector3.zero)) * dt;
				rb.velocity = Freeze (v / (1f + rb.drag * dt), rb.constraints, 2);
			}
			foreach (var e in moving) {
				Candidates (e.s.min, e.s.max, cand);
				foreach (var o in cand)
					if (o.body != e.body)
						Detect (e, o, current);
			}
			SendMessages (current);
		}

		static void SendMessages (Dictionary<PairKey, Pair> current)
		{
			var prev = previous;
			previous = current;
			foreach (var kv in prev)
				if (!current.ContainsKey (kv.Key) && kv.Value.a != null && kv.Value.b != null)
					Deliver (kv.Value, "Exit", true);
			foreach (var kv in new List<KeyValuePair<PairKey, Pair>> (current))
				Deliver (kv.Value, prev.ContainsKey (kv.Key) ? "Stay" : "Enter", false);
		}

		// Both sides get the message; a side that is gone by now gets nothing (and, but for Exit,
		// neither does the other).
		static void Deliver (Pair p, string suffix, bool exit)
		{
			bool aOk = Alive (p.a), bOk = Alive (p.b);
			if (!exit && !(aOk && bOk))
				return;
			string name = (p.trigger ? "OnTrigger" : "OnCollision") + suffix;
			if (aOk)
				Send (p.a, p.ba, p.trigger ? (object)p.b : MakeCollision (p, true, exit), name);
			if (bOk && Alive (p.b))
				Send (p.b, p.bb, p.trigger ? (object)p.a : MakeCollision (p, false, exit), name);
		}

		static void Send (Collider c, Rigidbody body, object arg, string name)
		{
			GameObject g = c.gameObject;
			g.SendMessage (name, arg, SendMessageOptions.DontRequireReceiver);
			if (body != null && body.gameObject != g && body.gameObject.activeInHierarchy)
				body.gameObject.SendMessage (name, arg, SendMessageOptions.DontRequireReceiver);
		}

		static Collision MakeCollision (Pair p, bool forA, bool exit)
		{
			Collider other = forA ? p.b : p.a;
			var contact = new ContactPoint {
				m_Point = p.point, m_Normal = forA ? p.n : -p.n
			};
			return new Collision {
				m_Collider = other, m_Body = forA ? p.bb : p.ba,
				m_Contacts = exit ? new ContactPoint[0] : new[] { contact }
			};
		}
	}
}
