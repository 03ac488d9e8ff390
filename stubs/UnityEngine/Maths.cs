// Stand-in of the engine, written for this program: the value types and maths (vectors, quaternions,
// Mathf, Rect, Bounds, colours, Ray, AnimationCurve, LayerMask, Random, Matrix4x4.TRS).
// Conventions of the engine: left-handed axes (x right, y up, z forward), angles in degrees,
// Euler rotations applied Z then X then Y (q = Y * X * Z).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2 (float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2 (0f, 0f); } }
		public static Vector2 one { get { return new Vector2 (1f, 1f); } }
		public static Vector2 up { get { return new Vector2 (0f, 1f); } }

		public float sqrMagnitude { get { return x * x + y * y; } }
		public float magnitude { get { return (float)Math.Sqrt (x * x + y * y); } }
		public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

		public static Vector2 Lerp (Vector2 a, Vector2 b, float t)
		{
			t = Mathf.Clamp01 (t);
			return new Vector2 (a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
		}

		public static Vector2 operator + (Vector2 a, Vector2 b) { return new Vector2 (a.x + b.x, a.y + b.y); }
		public static Vector2 operator - (Vector2 a, Vector2 b) { return new Vector2 (a.x - b.x, a.y - b.y); }
		public static Vector2 operator - (Vector2 a) { return new Vector2 (-a.x, -a.y); }
		public static Vector2 operator * (Vector2 a, float d) { return new Vector2 (a.x * d, a.y * d); }
		public static Vector2 operator * (float d, Vector2 a) { return new Vector2 (a.x * d, a.y * d); }
		public static Vector2 operator / (Vector2 a, float d) { return new Vector2 (a.x / d, a.y / d); }
		public static bool operator == (Vector2 a, Vector2 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator != (Vector2 a, Vector2 b) { return !(a == b); }

		public static implicit operator Vector3 (Vector2 v) { return new Vector3 (v.x, v.y, 0f); }
		public static implicit operator Vector2 (Vector3 v) { return new Vector2 (v.x, v.y); }

		public override bool Equals (object o) { return o is Vector2 && x.Equals (((Vector2)o).x) && y.Equals (((Vector2)o).y); }
		public override int GetHashCode () { return x.GetHashCode () ^ (y.GetHashCode () << 2); }
		public override string ToString ()
		{
			return string.Format (CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3 (0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3 (1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3 (0f, 1f, 0f); } }
		public static Vector3 down { get { return new Vector3 (0f, -1f, 0f); } }
		public static Vector3 left { get { return new Vector3 (-1f, 0f, 0f); } }
		public static Vector3 right { get { return new Vector3 (1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3 (0f, 0f, 1f); } }
		public static Vector3 back { get { return new Vector3 (0f, 0f, -1f); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt (x * x + y * y + z * z); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

		public void Normalize () { this = normalized; }

		public static float Dot (Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

		public static Vector3 Cross (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public static float Distance (Vector3 a, Vector3 b) { return (a - b).magnitude; }

		public static Vector3 Scale (Vector3 a, Vector3 b) { return new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z); }

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01 (t);
			return new Vector3 (a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		/// Angle in degrees (0..180) between two directions; 0 when one of them is zero.
		public static float Angle (Vector3 from, Vector3 to)
		{
			double d = Math.Sqrt ((double)from.sqrMagnitude * to.sqrMagnitude);
			if (d < 1e-15)
				return 0f;
			double c = Math.Max (-1.0, Math.Min (1.0, Dot (from, to) / d));
			return (float)(Math.Acos (c) * (180.0 / Math.PI));
		}

		public static Vector3 ClampMagnitude (Vector3 v, float maxLength)
		{
			if (v.sqrMagnitude > maxLength * maxLength)
				return v.normalized * maxLength;
			return v;
		}

		/// Turns the direction from a to b by t of the angle between them, and blends the lengths.
		public static Vector3 Slerp (Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01 (t);
			float la = a.magnitude, lb = b.magnitude;
			if (la < 1e-5f || lb < 1e-5f)
				return Lerp (a, b, t);
			Vector3 na = a / la, nb = b / lb;
			float angle = Angle (na, nb);
			float len = la + (lb - la) * t;
			if (angle < 1e-3f)
				return Lerp (na, nb, t).normalized * len;
			Vector3 axis = Cross (na, nb);
			if (axis.sqrMagnitude < 1e-12f) {
				// Opposite directions: turn about any axis at right angles to a.
				axis = Cross (na, Math.Abs (na.x) < 0.9f ? right : up);
			}
			return (Quaternion.AngleAxis (angle * t, axis) * na) * len;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator - (Vector3 a) { return new Vector3 (-a.x, -a.y, -a.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator * (float d, Vector3 a) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator / (Vector3 a, float d) { return new Vector3 (a.x / d, a.y / d, a.z / d); }
		public static bool operator == (Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator != (Vector3 a, Vector3 b) { return !(a == b); }

		public override bool Equals (object o)
		{
			if (!(o is Vector3))
				return false;
			Vector3 v = (Vector3)o;
			return x.Equals (v.x) && y.Equals (v.y) && z.Equals (v.z);
		}
		public override int GetHashCode () { return x.GetHashCode () ^ (y.GetHashCode () << 2) ^ (z.GetHashCode () >> 2); }
		public override string ToString ()
		{
			return string.Format (CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	/// <summary>
	/// Only the four components and a constructor exist here; Unity's Vector4 also has arithmetic
	/// operators and implicit conversions to and from Vector2 and Vector3.
	/// </summary>
	public struct Vector4
	{
		public float x, y, z, w;

		public Vector4 (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	}

	/// <summary>
	/// This stub defines no == or != for quaternions, so they fall back to what C# gives a struct
	/// without them; Unity's Quaternion compares two rotations as equal when their dot product is
	/// within a small tolerance of 1.
	/// </summary>
	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion (0f, 0f, 0f, 1f); } }

		static float Dot (Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

		static Quaternion Normalized (Quaternion q)
		{
			float m = (float)Math.Sqrt (Dot (q, q));
			return m < 1e-6f ? identity : new Quaternion (q.x / m, q.y / m, q.z / m, q.w / m);
		}

		public static Quaternion AngleAxis (float angle, Vector3 axis)
		{
			if (axis.sqrMagnitude < 1e-12f)
				return identity;
			axis = axis.normalized;
			double h = angle * Mathf.Deg2Rad * 0.5;
			float s = (float)Math.Sin (h);
			return new Quaternion (axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos (h));
		}

		public static Quaternion Euler (float x, float y, float z)
		{
			return AngleAxis (y, Vector3.up) * AngleAxis (x, Vector3.right) * AngleAxis (z, Vector3.forward);
		}

		public static Quaternion Euler (Vector3 euler) { return Euler (euler.x, euler.y, euler.z); }

		/// Angles in degrees in 0..360, such that Euler(eulerAngles) gives this rotation back.
		public Vector3 eulerAngles {
			get {
				Quaternion q = Normalized (this);
				float m00 = 1 - 2 * (q.y * q.y + q.z * q.z);
				float m02 = 2 * (q.x * q.z + q.w * q.y);
				float m10 = 2 * (q.x * q.y + q.w * q.z);
				float m11 = 1 - 2 * (q.x * q.x + q.z * q.z);
				float m12 = 2 * (q.y * q.z - q.w * q.x);
				float m20 = 2 * (q.x * q.z - q.w * q.y);
				float m22 = 1 - 2 * (q.x * q.x + q.y * q.y);
				double ex, ey, ez;
				double sx = Math.Max (-1.0, Math.Min (1.0, -m12));
				ex = Math.Asin (sx);
				if (Math.Abs (sx) < 0.999999) {
					ey = Math.Atan2 (m02, m22);
					ez = Math.Atan2 (m10, m11);
				} else {
					// Looking straight up or down: the roll folds into the yaw.
					ey = Math.Atan2 (-m20, m00);
					ez = 0;
				}
				return new Vector3 (Wrap360 (ex), Wrap360 (ey), Wrap360 (ez));
			}
			set { this = Euler (value); }
		}

		static float Wrap360 (double rad)
		{
			double d = rad * (180.0 / Math.PI) % 360.0;
			if (d <= 0.0)
				d += 360.0;
			float f = (float)d;
			return f >= 360f ? 0f : f;
		}

		public static Quaternion Inverse (Quaternion q)
		{
			float n = Dot (q, q);
			if (n < 1e-12f)
				return identity;
			return new Quaternion (-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		/// The rotation whose z axis points along forward and whose y axis is as close to up as possible.
		public static Quaternion LookRotation (Vector3 forward, Vector3 upwards)
		{
			// A zero forward gives identity here silently, where Unity also logs a "Look rotation
			// viewing vector is zero" message.
			if (forward.sqrMagnitude < 1e-12f)
				return identity;
			Vector3 f = forward.normalized;
			Vector3 r = Vector3.Cross (upwards, f);
			if (r.sqrMagnitude < 1e-12f)
				return FromToRotation (Vector3.forward, f);
			r = r.normalized;
			Vector3 u = Vector3.Cross (f, r);
			return FromMatrix (r.x, u.x, f.x, r.y, u.y, f.y, r.z, u.z, f.z);
		}

		public static Quaternion LookRotation (Vector3 forward) { return LookRotation (forward, Vector3.up); }

		static Quaternion FromMatrix (float m00, float m01, float m02, float m10, float m11, float m12, float m20, float m21, float m22)
		{
			float tr = m00 + m11 + m22;
			Quaternion q;
			if (tr > 0f) {
				float s = (float)Math.Sqrt (tr + 1f) * 2f;
				q = new Quaternion ((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			} else if (m00 > m11 && m00 > m22) {
				float s = (float)Math.Sqrt (1f + m00 - m11 - m22) * 2f;
				q = new Quaternion (0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			} else if (m11 > m22) {
				float s = (float)Math.Sqrt (1f + m11 - m00 - m22) * 2f;
				q = new Quaternion ((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			} else {
				float s = (float)Math.Sqrt (1f + m22 - m00 - m11) * 2f;
				q = new Quaternion ((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
			}
			return Normalized (q);
		}

		/// The shortest rotation that turns the direction from into the direction to.
		public static Quaternion FromToRotation (Vector3 from, Vector3 to)
		{
			Vector3 a = from.normalized, b = to.normalized;
			if (a.sqrMagnitude < 0.5f || b.sqrMagnitude < 0.5f)
				return identity;
			float d = Vector3.Dot (a, b);
			if (d < -0.999999f) {
				Vector3 axis = Vector3.Cross (a, Math.Abs (a.x) < 0.9f ? Vector3.right : Vector3.up);
				return AngleAxis (180f, axis);
			}
			Vector3 c = Vector3.Cross (a, b);
			return Normalized (new Quaternion (c.x, c.y, c.z, 1f + d));
		}

		/// Angle in degrees between two rotations.
		public static float Angle (Quaternion a, Quaternion b)
		{
			float d = Math.Min (Math.Abs (Dot (Normalized (a), Normalized (b))), 1f);
			return d > 1f - 1e-6f ? 0f : (float)(Math.Acos (d) * 2.0 * (180.0 / Math.PI));
		}

		public static Quaternion Lerp (Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01 (t);
			if (Dot (a, b) < 0f)
				b = new Quaternion (-b.x, -b.y, -b.z, -b.w);
			return Normalized (new Quaternion (a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t));
		}

		static Quaternion SlerpUnclamped (Quaternion a, Quaternion b, float t)
		{
			a = Normalized (a);
			b = Normalized (b);
			double d = Dot (a, b);
			if (d < 0) {
				b = new Quaternion (-b.x, -b.y, -b.z, -b.w);
				d = -d;
			}
			double wa, wb;
			if (d > 0.9995) {
				wa = 1 - t;
				wb = t;
			} else {
				double th = Math.Acos (d), s = Math.Sin (th);
				wa = Math.Sin ((1 - t) * th) / s;
				wb = Math.Sin (t * th) / s;
			}
			return Normalized (new Quaternion ((float)(a.x * wa + b.x * wb), (float)(a.y * wa + b.y * wb),
				(float)(a.z * wa + b.z * wb), (float)(a.w * wa + b.w * wb)));
		}

		/// Turns from towards to by at most maxDegreesDelta degrees.
		public static Quaternion RotateTowards (Quaternion from, Quaternion to, float maxDegreesDelta)
		{
			float angle = Angle (from, to);
			if (angle == 0f)
				return to;
			return SlerpUnclamped (from, to, Math.Min (1f, maxDegreesDelta / angle));
		}

		public static Quaternion operator * (Quaternion a, Quaternion b)
		{
			return new Quaternion (
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator * (Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3 (q.x, q.y, q.z);
			Vector3 t = Vector3.Cross (u, v) * 2f;
			return v + t * q.w + Vector3.Cross (u, t);
		}

		public override string ToString ()
		{
			return string.Format (CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Abs (float f) { return Math.Abs (f); }
		public static int Abs (int i) { return Math.Abs (i); }
		public static float Sign (float f) { return f >= 0f ? 1f : -1f; }
		public static float Min (float a, float b) { return a < b ? a : b; }
		public static int Min (int a, int b) { return a < b ? a : b; }
		public static float Max (float a, float b) { return a > b ? a : b; }
		public static int Max (int a, int b) { return a > b ? a : b; }

		public static float Clamp (float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static int Clamp (int value, int min, int max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp01 (float value) { return value < 0f ? 0f : value > 1f ? 1f : value; }

		public static float Lerp (float a, float b, float t) { return a + (b - a) * Clamp01 (t); }

		/// Where value sits between a and b, as 0..1 (0 when a equals b).
		public static float InverseLerp (float a, float b, float value)
		{
			return a != b ? Clamp01 ((value - a) / (b - a)) : 0f;
		}

		public static float Sin (float f) { return (float)Math.Sin (f); }
		public static float Cos (float f) { return (float)Math.Cos (f); }
		public static float Tan (float f) { return (float)Math.Tan (f); }
		public static float Sqrt (float f) { return (float)Math.Sqrt (f); }
		public static float Log (float f) { return (float)Math.Log (f); }
		public static float Floor (float f) { return (float)Math.Floor (f); }

		/// Linear colour value to sRGB gamma space.
		public static float LinearToGammaSpace (float value)
		{
			if (value <= 0f)
				return 0f;
			if (value <= 0.0031308f)
				return value * 12.92f;
			if (value < 1f)
				return 1.055f * (float)Math.Pow (value, 1.0 / 2.4) - 0.055f;
			return (float)Math.Pow (value, 1.0 / 2.2);
		}
	}

	public struct Rect
	{
		float m_XMin, m_YMin, m_Width, m_Height;

		public Rect (float x, float y, float width, float height) { m_XMin = x; m_YMin = y; m_Width = width; m_Height = height; }

		public Rect (Vector2 position, Vector2 size) : this (position.x, position.y, size.x, size.y) { }

		public float x { get { return m_XMin; } set { m_XMin = value; } }
		public float y { get { return m_YMin; } set { m_YMin = value; } }
		public float width { get { return m_Width; } set { m_Width = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }

		public Vector2 position { get { return new Vector2 (m_XMin, m_YMin); } set { m_XMin = value.x; m_YMin = value.y; } }
		public Vector2 size { get { return new Vector2 (m_Width, m_Height); } set { m_Width = value.x; m_Height = value.y; } }
		public Vector2 center { get { return new Vector2 (m_XMin + m_Width / 2f, m_YMin + m_Height / 2f); } }
		public Vector2 min { get { return new Vector2 (xMin, yMin); } }
		public Vector2 max { get { return new Vector2 (xMax, yMax); } }

		// Setting a side keeps the opposite side in place.
		public float xMin { get { return m_XMin; } set { float oldMax = xMax; m_XMin = value; m_Width = oldMax - m_XMin; } }
		public float yMin { get { return m_YMin; } set { float oldMax = yMax; m_YMin = value; m_Height = oldMax - m_YMin; } }
		public float xMax { get { return m_XMin + m_Width; } set { m_Width = value - m_XMin; } }
		public float yMax { get { return m_YMin + m_Height; } set { m_Height = value - m_YMin; } }

		/// True when the insides of the two rectangles share an area (touching edges do not count).
		public bool Overlaps (Rect other)
		{
			return other.xMax > xMin && other.xMin < xMax && other.yMax > yMin && other.yMin < yMax;
		}

		/// With allowInverse, a rectangle of negative width or height counts as the area it spans.
		public bool Overlaps (Rect other, bool allowInverse)
		{
			Rect a = this;
			if (allowInverse) {
				a = OrderMinMax (a);
				other = OrderMinMax (other);
			}
			return a.Overlaps (other);
		}

		static Rect OrderMinMax (Rect r)
		{
			if (r.m_Width < 0f) {
				r.m_XMin += r.m_Width;
				r.m_Width = -r.m_Width;
			}
			if (r.m_Height < 0f) {
				r.m_YMin += r.m_Height;
				r.m_Height = -r.m_Height;
			}
			return r;
		}

		public override string ToString ()
		{
			return string.Format (CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
		}
	}

	public struct Bounds
	{
		Vector3 m_Center, m_Extents;

		public Bounds (Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Extents * 2f; } set { m_Extents = value * 0.5f; } }
		public Vector3 extents { get { return m_Extents; } set { m_Extents = value; } }
		public Vector3 min { get { return m_Center - m_Extents; } }
		public Vector3 max { get { return m_Center + m_Extents; } }

		/// True when the point is inside the box or on its faces.
		public bool Contains (Vector3 p)
		{
			Vector3 lo = min, hi = max;
			return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
		}

		public override string ToString ()
		{
			return "Center: " + m_Center + ", Extents: " + m_Extents;
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color (float r, float g, float b) : this (r, g, b, 1f) { }

		public static Color white { get { return new Color (1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color (0f, 0f, 0f, 1f); } }
		public static Color red { get { return new Color (1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color (0f, 1f, 0f, 1f); } }
		public static Color blue { get { return new Color (0f, 0f, 1f, 1f); } }
		public static Color yellow { get { return new Color (1f, 0.921568632f, 0.0156862754f, 1f); } }
		public static Color magenta { get { return new Color (1f, 0f, 1f, 1f); } }

		public static Color Lerp (Color a, Color b, float t)
		{
			t = Mathf.Clamp01 (t);
			return new Color (a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public static Color operator + (Color a, Color b) { return new Color (a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a); }
		public static Color operator - (Color a, Color b) { return new Color (a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a); }
		public static Color operator * (Color a, float d) { return new Color (a.r * d, a.g * d, a.b * d, a.a * d); }
		public static Color operator * (float d, Color a) { return new Color (a.r * d, a.g * d, a.b * d, a.a * d); }

		public override string ToString ()
		{
			return string.Format (CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}

	public struct Color32
	{
		public byte r, g, b, a;

		public Color32 (byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static implicit operator Color (Color32 c) { return new Color (c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }

		public static implicit operator Color32 (Color c)
		{
			return new Color32 (ToByte (c.r), ToByte (c.g), ToByte (c.b), ToByte (c.a));
		}

		static byte ToByte (float f) { return (byte)Math.Round (Mathf.Clamp01 (f) * 255f); }
	}

	public struct Ray
	{
		Vector3 m_Origin, m_Direction;

		/// The direction is kept normalized.
		public Ray (Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

		public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
		public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }

		public override string ToString () { return "Origin: " + m_Origin + ", Dir: " + m_Direction; }
	}

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	[Serializable]
	public struct Keyframe
	{
		/// <summary>
		/// Keyframe here has no tangent weights, so Evaluate always follows the unweighted Hermite
		/// curve; Unity's Keyframe also carries inWeight, outWeight and weightedMode.
		/// </summary>
		public float time, value, inTangent, outTangent;

		public Keyframe (float time, float value) : this (time, value, 0f, 0f) { }

		public Keyframe (float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	/// Keys in time order; between two keys the value follows the cubic Hermite curve set by the
	/// keys' tangents (slopes); outside the keys the wrap modes apply (clamp, loop or ping-pong).
	[Serializable]
	public class AnimationCurve
	{
		Keyframe[] m_Keys;
		public WrapMode preWrapMode = WrapMode.ClampForever;
		public WrapMode postWrapMode = WrapMode.ClampForever;

		public AnimationCurve (params Keyframe[] keys) { this.keys = keys; }

		public Keyframe[] keys {
			get { return (Keyframe[])m_Keys.Clone (); }
			set {
				List<Keyframe> l = new List<Keyframe> (value ?? new Keyframe[0]);
				l.Sort ((p, q) => p.time.CompareTo (q.time));
				m_Keys = l.ToArray ();
			}
		}

		public int length { get { return m_Keys.Length; } }

		public float Evaluate (float time)
		{
			int n = m_Keys.Length;
			if (n == 0)
				return 0f;
			if (n == 1)
				return m_Keys [0].value;
			float t0 = m_Keys [0].time, tn = m_Keys [n - 1].time, len = tn - t0;
			if (time < t0 || time > tn) {
				WrapMode mode = time < t0 ? preWrapMode : postWrapMode;
				float d = time - t0;
				if (len <= 0f)
					time = time < t0 ? t0 : tn;
				else if (mode == WrapMode.Loop)
					time = t0 + (d - (float)Math.Floor (d / len) * len);
				else if (mode == WrapMode.PingPong) {
					float r = d - (float)Math.Floor (d / (2f * len)) * 2f * len;
					time = t0 + (r <= len ? r : 2f * len - r);
				} else
					time = time < t0 ? t0 : tn;
			}
			int i = 0;
			while (i < n - 2 && time > m_Keys [i + 1].time)
				i++;
			Keyframe k0 = m_Keys [i], k1 = m_Keys [i + 1];
			float dt = k1.time - k0.time;
			if (dt <= 0f)
				return k1.value;
			if (float.IsInfinity (k0.outTangent) || float.IsInfinity (k1.inTangent))
				return time >= k1.time ? k1.value : k0.value;
			float s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * dt * k0.outTangent
				+ (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * dt * k1.inTangent;
		}
	}

	public struct LayerMask
	{
		int m_Mask;

		// The project's layers: the engine's built-in ones, then the game's from 8 up.
		static readonly string[] s_Names = {
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Player", "Monster", "Ground", "Wall", "Props", "Weakness", "Bullet", "Weapon"
		};

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int (LayerMask m) { return m.m_Mask; }
		public static implicit operator LayerMask (int i) { LayerMask m; m.m_Mask = i; return m; }

		/// The layer index of a layer name, or -1 when there is no such layer.
		public static int NameToLayer (string layerName)
		{
			if (string.IsNullOrEmpty (layerName))
				return -1;
			return Array.IndexOf (s_Names, layerName);
		}

		/// The name of a layer index, or "" when the layer has no name.
		public static string LayerToName (int layer)
		{
			return layer >= 0 && layer < s_Names.Length ? s_Names [layer] : "";
		}

		/// The mask with the bit of each named layer set; unknown names are skipped.
		public static int GetMask (params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames) {
				int l = NameToLayer (n);
				if (l >= 0)
					mask |= 1 << l;
			}
			return mask;
		}
	}

	/// The shared random generator; InitState(seed) makes the following draws repeat.
	public sealed class Random
	{
		static System.Random s_Rng = new System.Random ();

		/// <summary>
		/// Seeding here restarts a System.Random, so a seed repeats this stub's draws but not the
		/// numbers Unity gives for the same seed.
		/// </summary>
		public static void InitState (int seed) { s_Rng = new System.Random (seed); }

		/// A float in [0, 1], both ends included.
		public static float value { get { return s_Rng.Next (0, (1 << 24) + 1) / (float)(1 << 24); } }

		/// A float in [min, max], both ends included; the bounds may come in either order.
		public static float Range (float min, float max)
		{
			if (min > max) {
				float t = min;
				min = max;
				max = t;
			}
			return Math.Min (max, min + (max - min) * value);
		}

		/// An int in [min, max), max excluded (min when both are equal); the bounds may come in either order.
		public static int Range (int min, int max)
		{
			if (min > max) {
				int t = min;
				min = max;
				max = t;
			}
			if (min == max)
				return min;
			return (int)s_Rng.NextInt64 (min, max);
		}

		/// A point inside the sphere of radius 1, evenly spread.
		public static Vector3 insideUnitSphere {
			get {
				Vector3 p;
				do
					p = new Vector3 ((float)(s_Rng.NextDouble () * 2 - 1), (float)(s_Rng.NextDouble () * 2 - 1), (float)(s_Rng.NextDouble () * 2 - 1));
				while (p.sqrMagnitude > 1f);
				return p;
			}
		}
	}
}
