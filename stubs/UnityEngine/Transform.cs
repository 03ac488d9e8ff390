// Stand-in of the engine, written for this program: Transform, the hierarchy and local/world placement.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps each transform's parent, children and local position, rotation and scale, and derives
	/// world placement by walking up the parents. InverseTransformPoint undoes that placement, and
	/// it skips the division on any scale axis that is zero.
	/// </summary>
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> children = new List<Transform> ();
		internal Vector3 m_LocalPosition = Vector3.zero;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;

		internal IEnumerable<Transform> SelfAndDescendants ()
		{
			yield return this;
			foreach (var c in children.ToArray ())
				foreach (var d in c.SelfAndDescendants ())
					yield return d;
		}

		public Transform parent { get { return m_Parent; } set { SetParent (value, true); } }

		public Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }

		public int childCount { get { return children.Count; } }

		public Transform GetChild (int index) { return children [index]; }

		public IEnumerator GetEnumerator () { return children.ToArray ().GetEnumerator (); }

		public Transform Find (string path)
		{
			Transform t = this;
			foreach (string part in path.Split ('/')) {
				Transform next = null;
				foreach (var c in t.children)
					if (c.name == part) {
						next = c;
						break;
					}
				if (next == null)
					return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild (string path) { return Find (path); }

		public void SetParent (Transform p) { SetParent (p, true); }

		public void SetParent (Transform p, bool worldPositionStays)
		{
			// There is no check here that p is this transform or one of its descendants, which
			// Unity refuses; such a parent makes a loop that root and the world placement getters
			// never leave.
			if (p == m_Parent)
				return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool wasActive = gameObject.activeInHierarchy;
			if (m_Parent != null)
				m_Parent.children.Remove (this);
			m_Parent = p;
			if (p != null)
				p.children.Add (this);
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				m_LocalScale = new Vector3 (Div (scale.x, ps.x), Div (scale.y, ps.y), Div (scale.z, ps.z));
			}
			if (!wasActive && gameObject.activeInHierarchy)
				Host.Wake (gameObject);
		}

		static float Div (float a, float b) { return b == 0f ? a : a / b; }

		// ---- placement ----
		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }

		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }

		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler (value); } }

		public Vector3 position {
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint (m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint (value); }
		}

		public Quaternion rotation {
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse (m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler (value); } }

		public Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale (m_Parent.lossyScale, m_LocalScale); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation (value); } }

		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation (Vector3.right, value); } }

		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation (Vector3.up, value); } }

		public Vector3 TransformPoint (Vector3 p) { return position + rotation * Vector3.Scale (lossyScale, p); }

		public Vector3 InverseTransformPoint (Vector3 p)
		{
			Vector3 s = lossyScale, v = Quaternion.Inverse (rotation) * (p - position);
			return new Vector3 (Div (v.x, s.x), Div (v.y, s.y), Div (v.z, s.z));
		}

		public Vector3 TransformDirection (Vector3 d) { return rotation * d; }

		public Vector3 InverseTransformDirection (Vector3 d) { return Quaternion.Inverse (rotation) * d; }

		public void Rotate (Vector3 eulers) { Rotate (eulers, Space.Self); }

		public void Rotate (Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler (eulers);
			if (relativeTo == Space.Self)
				m_LocalRotation = m_LocalRotation * q;
			else
				rotation = q * rotation;
		}

		public void Rotate (float x, float y, float z) { Rotate (new Vector3 (x, y, z), Space.Self); }

		public void Rotate (float x, float y, float z, Space relativeTo) { Rotate (new Vector3 (x, y, z), relativeTo); }

		public void Rotate (Vector3 axis, float angle) { Rotate (axis, angle, Space.Self); }

		public void Rotate (Vector3 axis, float angle, Space relativeTo)
		{
			if (relativeTo == Space.Self)
				m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis (angle, axis);
			else
				rotation = Quaternion.AngleAxis (angle, axis) * rotation;
		}

		public void RotateAround (Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis (angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt (Transform target) { LookAt (target.position, Vector3.up); }

		public void LookAt (Transform target, Vector3 worldUp) { LookAt (target.position, worldUp); }

		public void LookAt (Vector3 worldPosition) { LookAt (worldPosition, Vector3.up); }

		public void LookAt (Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 0f)
				rotation = Quaternion.LookRotation (d, worldUp);
		}
	}
}
