using System;
using System.Reflection;
using UnityEngine;

/// <summary>Small helpers to put together scene objects and assets as the editor would.</summary>
static class B
{
	public static GameObject Obj (string name, Transform parent = null, Vector3 localPosition = default(Vector3))
	{
		var g = new GameObject (name);
		if (parent != null)
			g.transform.SetParent (parent, false);
		g.transform.localPosition = localPosition;
		return g;
	}

	/// <summary>Adds a component and sets its serialized fields (private ones too), as "name", value pairs.</summary>
	public static T Add<T> (GameObject g, params object[] fields) where T : Component
	{
		T c = g.AddComponent<T> ();
		for (int i = 0; i + 1 < fields.Length; i += 2)
			Set (c, (string)fields [i], fields [i + 1]);
		return c;
	}

	static FieldInfo Field (Type t, string field)
	{
		for (; t != null; t = t.BaseType) {
			FieldInfo f = t.GetField (field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null)
				return f;
		}
		throw new ArgumentException ("no field " + field);
	}

	public static void Set (object target, string field, object value)
	{
		FieldInfo f = Field (target.GetType (), field);
		f.SetValue (target, value);
	}

	public static T Get<T> (object target, string field) { return (T)Field (target.GetType (), field).GetValue (target); }

	/// <summary>An object with a box collider (solid unless trigger) on a layer.</summary>
	public static GameObject Box (string name, Transform parent, Vector3 localPosition, Vector3 size, string layer = "Default", bool trigger = false)
	{
		GameObject g = Obj (name, parent, localPosition);
		g.layer = LayerMask.NameToLayer (layer);
		var c = g.AddComponent<BoxCollider> ();
		c.size = size;
		c.isTrigger = trigger;
		return g;
	}

	/// <summary>Makes an object a prefab (outside every scene, cloned by Instantiate) without a resource path.</summary>
	public static GameObject Prefab (GameObject g)
	{
		Host.Prefab (g);
		return g;
	}

	/// <summary>A blank effect: an empty object with a particle system, named as the code looks it up.</summary>
	public static GameObject Effect (string name, Transform parent = null)
	{
		GameObject g = Obj (name, parent);
		g.AddComponent<ParticleSystem> ();
		return g;
	}
}
