// Stand-in of the engine, written for this program: colliders (Box, Sphere, Capsule) in world space,
// and the plain geometry the physics step and the queries use.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Only bounciness is kept here; Unity's PhysicMaterial also has static and dynamic friction
	/// and the friction and bounce combine modes, which this stub lacks.
	/// </summary>
	public class PhysicMaterial : Object
	{
		public float bounciness;
	}

	public class Collider : Component
	{
		bool m_Enabled = true, m_IsTrigger;

		public Collider () { Physics.Register (this); }

		public bool enabled { get { return m_Enabled; } set { if (m_Enabled != value) Physics.dirty = true; m_Enabled = value; } }

		public bool isTrigger { get { return m_IsTrigger; } set { if (m_IsTrigger != value) Physics.dirty = true; m_IsTrigger = value; } }

		/// The surface's material: how much of the speed into a contact comes back out of it.
		public PhysicMaterial sharedMaterial;

		/// The Rigidbody on this object or the nearest parent that has one.
		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.m_Parent) {
					var rb = t.gameObject.GetComponent<Rigidbody> ();
					if (rb != null)
						return rb;
				}
				return null;
			}
		}

		/// World-space axis-aligned box around the collider.
		public Bounds bounds {
			get {
				Shape s = GetShape ();
				return new Bounds ((s.min + s.max) * 0.5f, s.max - s.min);
			}
		}

		/// The point of the collider nearest to position (position itself when it is inside).
		public Vector3 ClosestPoint (Vector3 position) { return GetShape ().ClosestPoint (position); }

		internal Shape GetShape ()
		{
			Transform t = transform;
			return GetShape (t.position, t.rotation, t.lossyScale);
		}

		/// The shape for the given world pose of the transform (position p, rotation q, lossy scale s).
		internal virtual Shape GetShape (Vector3 p, Quaternion q, Vector3 s) { return Shape.Box (p, q, Shape.Abs (s) * 0.5f); }

		internal static float MaxAbs (Vector3 v) { return Math.Max (Math.Abs (v.x), Math.Max (Math.Abs (v.y), Math.Abs (v.z))); }
	}

	public class BoxCollider : Collider
	{
		Vector3 m_Center = Vector3.zero, m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { if (m_Center != value) Physics.dirty = true; m_Center = value; } }

		public Vector3 size { get { return m_Size; } set { if (m_Size != value) Physics.dirty = true; m_Size = value; } }

		internal override Shape GetShape (Vector3 p, Quaternion q, Vector3 s)
		{
			Vector3 c = m_Center.x == 0f && m_Center.y == 0f && m_Center.z == 0f ? p : p + q * Vector3.Scale (s, m_Center);
			return Shape.Box (c, q, new Vector3 (Math.Abs (m_Size.x * s.x), Math.Abs (m_Size.y * s.y), Math.Abs (m_Size.z * s.z)) * 0.5f);
		}
	}

	public class SphereCollider : Collider
	{
		Vector3 m_Center = Vector3.zero;
		float m_Radius = 0.5f;

		public Vector3 center { get { return m_Center; } set { if (m_Center != value) Physics.dirty = true; m_Center = value; } }

		public float radius { get { return m_Radius; } set { if (m_Radius != value) Physics.dirty = true; m_Radius = value; } }

		internal override Shape GetShape (Vector3 p, Quaternion q, Vector3 s)
		{
			Vector3 c = p + q * Vector3.Scale (s, m_Center);
			return Shape.Capsule (c, c, Math.Abs (m_Radius) * MaxAbs (s));
		}
	}

	public class CapsuleCollider : Collider
	{
		Vector3 m_Center = Vector3.zero;
		float m_Radius = 0.5f, m_Height = 2f;
		int m_Direction = 1;

		public Vector3 center { get { return m_Center; } set { if (m_Center != value) Physics.dirty = true; m_Center = value; } }

		public float radius { get { return m_Radius; } set { if (m_Radius != value) Physics.dirty = true; m_Radius = value; } }

		public float height { get { return m_Height; } set { if (m_Height != value) Physics.dirty = true; m_Height = value; } }

		/// The axis of the capsule in local space: 0 = X, 1 = Y, 2 = Z.
		public int direction { get { return m_Direction; } set { if (m_Direction != value) Physics.dirty = true; m_Direction = value; } }

		internal override Shape GetShape (Vector3 p, Quaternion q, Vector3 scale)
		{
			Vector3 s = Shape.Abs (scale);
			Vector3 axis = m_Direction == 0 ? Vector3.right : m_Direction == 2 ? Vector3.forward : Vector3.up;
			float along = m_Direction == 0 ? s.x : m_Direction == 2 ? s.z : s.y;
			float across = m_Direction == 0 ? Math.Max (s.y, s.z) : m_Direction == 2 ? Math.Max (s.x, s.y) : Math.Max (s.x, s.z);
			float r = Math.Abs (m_Radius) * across;
			float half = Math.Max (Math.Abs (m_Height) * along * 0.5f - r, 0f);
			Vector3 c = p + q * Vector3.Scale (scale, m_Center), w = q * axis * half;
			return Shape.Capsule (c - w, c + w, r);
		}
	}

	/// A collider's shape in world space: an oriented box, or a capsule (a sphere when a == b).
	internal struct Shape
	{
		public bool box;
		public Vector3 c, h, a, b, min, max;
		public Quaternion q;
		public float r;

		public static Vector3 Abs (Vector3 v) { return new Vector3 (Math.Abs (v.x), Math.Abs (v.y), Math.Abs (v.z)); }

		public static Shape Box (Vector3 center, Quaternion rot, Vector3 half)
		{
			var s = new Shape { box = true, c = center, q = rot, h = half };
			// World half-extents from the rotation matrix, in plain floats (this runs for every box
			// at every step).
			float x = rot.x, y = rot.y, z = rot.z, w = rot.w;
			float xx = x * x, yy = y * y, zz = z * z, xy = x * y, xz = x * z, yz = y * z, wx = w * x, wy = w * y, wz = w * z;
			float ex = Math.Abs (1f - 2f * (yy + zz)) * half.x + Math.Abs (2f * (xy - wz)) * half.y + Math.Abs (2f * (xz + wy)) * half.z;
			float ey = Math.Abs (2f * (xy + wz)) * half.x + Math.Abs (1f - 2f * (xx + zz)) * half.y + Math.Abs (2f * (yz - wx)) * half.z;
			float ez = Math.Abs (2f * (xz - wy)) * half.x + Math.Abs (2f * (yz + wx)) * half.y + Math.Abs (1f - 2f * (xx + yy)) * half.z;
			s.min = new Vector3 (center.x - ex, center.y - ey, center.z - ez);
			s.max = new Vector3 (center.x + ex, center.y + ey, center.z + ez);
			return s;
		}

		public static Shape Capsule (Vector3 a, Vector3 b, float r)
		{
			var s = new Shape { c = (a + b) * 0.5f, a = a, b = b, r = r, q = Quaternion.identity };
			Vector3 e = new Vector3 (r, r, r);
			s.min = new Vector3 (Math.Min (a.x, b.x), Math.Min (a.y, b.y), Math.Min (a.z, b.z)) - e;
			s.max = new Vector3 (Math.Max (a.x, b.x), Math.Max (a.y, b.y), Math.Max (a.z, b.z)) + e;
			return s;
		}

		public void Translate (Vector3 d)
		{
			c += d;
			a += d;
			b += d;
			min += d;
			max += d;
		}

		public bool AabbOverlaps (Vector3 mn, Vector3 mx, float margin)
		{
			return min.x <= mx.x + margin && max.x >= mn.x - margin && min.y <= mx.y + margin && max.y >= mn.y - margin
				&& min.z <= mx.z + margin && max.z >= mn.z - margin;
		}

		public float MinHalfExtent { get { return Math.Min (max.x - min.x, Math.Min (max.y - min.y, max.z - min.z)) * 0.5f; } }

		// ---- closest points ----
		public static Vector3 OnSegment (Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 ab = b - a;
			float l2 = Vector3.Dot (ab, ab);
			if (l2 < 1e-12f)
				return a;
			float t = Vector3.Dot (p - a, ab) / l2;
			return a + ab * (t < 0f ? 0f : t > 1f ? 1f : t);
		}

		Vector3 OnBox (Vector3 p)
		{
			Vector3 l = Quaternion.Inverse (q) * (p - c);
			l = new Vector3 (Mathf.Clamp (l.x, -h.x, h.x), Mathf.Clamp (l.y, -h.y, h.y), Mathf.Clamp (l.z, -h.z, h.z));
			return c + q * l;
		}

		public Vector3 ClosestPoint (Vector3 p)
		{
			if (box)
				return OnBox (p);
			Vector3 s = OnSegment (a, b, p), d = p - s;
			float m = d.magnitude;
			return m <= r ? p : s + d * (r / m);
		}

		// ---- contact between two shapes ----

		/// Depth of overlap of A into B (negative: the gap between them), the normal pointing from B
		/// towards A, and a contact point.
		public static float Contact (Shape A, Shape B, out Vector3 n, out Vector3 point)
		{
			if (A.box && B.box)
				return BoxBox (A, B, out n, out point);
			if (A.box) {
				float d = CapsuleBox (B, A, out n, out point);
				n = -n;
				return d;
			}
			if (B.box)
				return CapsuleBox (A, B, out n, out point);
			Vector3 p = OnSegment (A.a, A.b, B.c), s = p;
			for (int i = 0; i < 4; i++) {
				s = OnSegment (B.a, B.b, p);
				p = OnSegment (A.a, A.b, s);
			}
			Vector3 dv = p - s;
			float m = dv.magnitude;
			n = m > 1e-6f ? dv / m : AxisFallback (A, B);
			point = s + n * B.r;
			return A.r + B.r - m;
		}

		static Vector3 AxisFallback (Shape A, Shape B)
		{
			Vector3 d = A.c - B.c;
			if (d.sqrMagnitude > 1e-12f)
				return d.normalized;
			return Vector3.up;
		}

		static float CapsuleBox (Shape A, Shape B, out Vector3 n, out Vector3 point)
		{
			Vector3 p = OnSegment (A.a, A.b, B.c), s = p;
			for (int i = 0; i < 5; i++) {
				s = B.OnBox (p);
				p = OnSegment (A.a, A.b, s);
			}
			s = B.OnBox (p);
			Vector3 dv = p - s;
			float m = dv.magnitude;
			if (m > 1e-5f) {
				n = dv / m;
				point = s;
				return A.r - m;
			}
			// The segment runs inside the box: out through the face nearest to it.
			Vector3 l = Quaternion.Inverse (B.q) * (p - B.c);
			float best = float.MaxValue;
			n = Vector3.up;
			for (int i = 0; i < 3; i++) {
				float li = i == 0 ? l.x : i == 1 ? l.y : l.z, hi = i == 0 ? B.h.x : i == 1 ? B.h.y : B.h.z;
				float pen = hi - Math.Abs (li);
				if (pen < best) {
					best = pen;
					Vector3 ax = i == 0 ? Vector3.right : i == 1 ? Vector3.up : Vector3.forward;
					n = B.q * (li < 0f ? -ax : ax);
				}
			}
			point = p;
			return A.r + best;
		}

		static float BoxBox (Shape A, Shape B, out Vector3 n, out Vector3 point)
		{
			Vector3[] ax = { A.q * Vector3.right, A.q * Vector3.up, A.q * Vector3.forward };
			Vector3[] bx = { B.q * Vector3.right, B.q * Vector3.up, B.q * Vector3.forward };
			Vector3 d = A.c - B.c;
			float best = float.MaxValue, depth = 0f;
			n = Vector3.up;
			for (int k = 0; k < 15; k++) {
				Vector3 L = k < 3 ? ax [k] : k < 6 ? bx [k - 3] : Vector3.Cross (ax [(k - 6) / 3], bx [(k - 6) % 3]);
				float l2 = L.sqrMagnitude;
				if (l2 < 1e-6f)
					continue;
				L /= (float)Math.Sqrt (l2);
				float ra = A.h.x * Math.Abs (Vector3.Dot (L, ax [0])) + A.h.y * Math.Abs (Vector3.Dot (L, ax [1])) + A.h.z * Math.Abs (Vector3.Dot (L, ax [2]));
				float rb = B.h.x * Math.Abs (Vector3.Dot (L, bx [0])) + B.h.y * Math.Abs (Vector3.Dot (L, bx [1])) + B.h.z * Math.Abs (Vector3.Dot (L, bx [2]));
				float dist = Vector3.Dot (d, L);
				float overlap = ra + rb - Math.Abs (dist);
				// The axis of least overlap; face axes win ties over edge axes.
				float score = k < 6 ? overlap : overlap + 1e-3f;
				if (score < best) {
					best = score;
					depth = overlap;
					n = dist >= 0f ? L : -L;
				}
			}
			point = B.OnBox (A.OnBox (B.c));
			return depth;
		}

		// ---- rays ----

		/// Distance along the ray (dir normalized) to the shape grown by radius R; false when the
		/// origin is inside it or it is missed.
		public bool Ray (Vector3 o, Vector3 dir, float R, out float t, out Vector3 normal)
		{
			t = 0f;
			normal = -dir;
			if (box) {
				Quaternion iq = Quaternion.Inverse (q);
				Vector3 lo = iq * (o - c), ld = iq * dir;
				float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
				int axis = -1;
				float sign = 1f;
				bool inside = true;
				for (int i = 0; i < 3; i++) {
					float oi = i == 0 ? lo.x : i == 1 ? lo.y : lo.z, di = i == 0 ? ld.x : i == 1 ? ld.y : ld.z;
					float hi = (i == 0 ? h.x : i == 1 ? h.y : h.z) + R;
					if (Math.Abs (oi) >= hi)
						inside = false;
					if (Math.Abs (di) < 1e-9f) {
						if (Math.Abs (oi) > hi)
							return false;
						continue;
					}
					float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
					if (t1 > t2) {
						float tmp = t1;
						t1 = t2;
						t2 = tmp;
					}
					if (t1 > tmin) {
						tmin = t1;
						axis = i;
						sign = di > 0f ? -1f : 1f;
					}
					if (t2 < tmax)
						tmax = t2;
				}
				if (inside || axis < 0 || tmin > tmax || tmin < 0f)
					return false;
				t = tmin;
				normal = q * ((axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward) * sign);
				return true;
			}
			float rr = r + R;
			// An origin on the surface (within rounding) counts as inside, as for the sweeps.
			if ((o - OnSegment (a, b, o)).sqrMagnitude <= (rr + 1e-4f) * (rr + 1e-4f))
				return false;
			float best = float.PositiveInfinity;
			SphereRay (a, rr, o, dir, ref best);
			SphereRay (b, rr, o, dir, ref best);
			Vector3 ab = b - a;
			float len = ab.magnitude;
			if (len > 1e-6f) {
				Vector3 u = ab / len, m = o - a;
				Vector3 dp = dir - u * Vector3.Dot (dir, u), mp = m - u * Vector3.Dot (m, u);
				float A2 = Vector3.Dot (dp, dp);
				if (A2 > 1e-12f) {
					float B2 = Vector3.Dot (mp, dp), C2 = Vector3.Dot (mp, mp) - rr * rr, disc = B2 * B2 - A2 * C2;
					if (disc >= 0f) {
						float tc = (-B2 - (float)Math.Sqrt (disc)) / A2;
						float sa = Vector3.Dot (m + dir * tc, u);
						if (tc >= 0f && sa >= 0f && sa <= len && tc < best)
							best = tc;
					}
				}
			}
			if (float.IsPositiveInfinity (best))
				return false;
			t = best;
			Vector3 hp = o + dir * t;
			normal = (hp - OnSegment (a, b, hp)).normalized;
			return true;
		}

		static void SphereRay (Vector3 center, float rr, Vector3 o, Vector3 dir, ref float best)
		{
			Vector3 m = o - center;
			float bq = Vector3.Dot (m, dir), cq = Vector3.Dot (m, m) - rr * rr;
			if (cq > 0f && bq > 0f)
				return;
			float disc = bq * bq - cq;
			if (disc < 0f)
				return;
			float t = -bq - (float)Math.Sqrt (disc);
			if (t >= 0f && t < best)
				best = t;
		}
	}
}
