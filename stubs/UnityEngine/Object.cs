// Stand-in of the engine, written for this program: the object model (Object, GameObject, Component,
// Transform, Behaviour, MonoBehaviour, ScriptableObject), cloning and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideAndDontSave = 61, DontSave = 52 }

	public class Object
	{
		string m_Name;
		internal bool destroyed;
		public HideFlags hideFlags;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		/// <summary>
		/// This stub builds the text with the short type name, giving for example "Cube
		/// (GameObject)". Unity uses the full type name, as in "Cube (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString () { return name + " (" + GetType ().Name + ")"; }

		static bool IsNull (Object o) { return ReferenceEquals (o, null) || o.destroyed; }

		public static bool operator == (Object a, Object b)
		{
			bool an = IsNull (a), bn = IsNull (b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) { return !(a == b); }

		public static implicit operator bool (Object o) { return !IsNull (o); }

		public override bool Equals (object o) { return o is Object ? this == (Object)o : (o == null && IsNull (this)); }

		public override int GetHashCode () { return base.GetHashCode (); }

		// ---- Instantiate ----
		public static T Instantiate<T> (T original) where T : Object { return (T)Clone (original, null); }

		public static T Instantiate<T> (T original, Transform parent) where T : Object { return (T)Clone (original, parent); }

		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return Instantiate (original, position, rotation, null);
		}

		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			T c = (T)Clone (original, parent, true, position, rotation);
			return c;
		}

		public static Object Instantiate (Object original) { return Clone (original, null); }

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			return Clone (original, null, true, position, rotation);
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			return Clone (original, parent, true, position, rotation);
		}

		static Object Clone (Object original, Transform parent, bool place = false, Vector3 position = default (Vector3), Quaternion rotation = default (Quaternion))
		{
			if (IsNull (original))
				throw new ArgumentException ("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (srcGo == null) {
				var map0 = new Dictionary<object, object> ();
				Object copy = (Object)Activator.CreateInstance (original.GetType (), true);
				map0 [original] = copy;
				CopyFields (original, copy, map0);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object> ();
			GameObject clone = CloneTree (srcGo, map);
			clone.name = srcGo.name + "(Clone)";
			foreach (var pair in map.ToList ())
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields (pair.Key, pair.Value, map);
			clone.transform.SetParent (parent, false);
			if (place) {
				clone.transform.position = position;
				clone.transform.rotation = rotation;
			}
			clone.Activate ();
			if (original is GameObject)
				return clone;
			return (Object)map [original];
		}

		static GameObject CloneTree (GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject (src.name, false);
			map [src] = go;
			go.tag = src.tag;
			go.layer = src.layer;
			go.m_Active = src.m_Active;
			Transform st = src.transform;
			Transform t = st is RectTransform ? go.AddComponent<RectTransform> () : go.transform;
			for (Type rt = st.GetType (); rt != typeof(Transform); rt = rt.BaseType)
				foreach (FieldInfo f in rt.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue (t, f.GetValue (st));
			map [st] = t;
			t.m_LocalPosition = st.m_LocalPosition;
			t.m_LocalRotation = st.m_LocalRotation;
			t.m_LocalScale = st.m_LocalScale;
			foreach (var c in src.components) {
				if (c is Transform)
					continue;
				var nc = (Component)Activator.CreateInstance (c.GetType (), true);
				nc.m_GameObject = go;
				nc.name = c.name;
				go.components.Add (nc);
				map [c] = nc;
			}
			foreach (var child in st.children) {
				GameObject cc = CloneTree (child.gameObject, map);
				cc.transform.m_Parent = t;
				t.children.Add (cc.transform);
			}
			return go;
		}

		static readonly HashSet<string> skipFields = new HashSet<string> { "m_GameObject", "destroyed", "started", "awoken", "isOn", "routines", "invokes" };

		/// <summary>
		/// This stub copies every instance field of every base type, private and non-serialized
		/// ones included. Unity's Instantiate copies only serialized fields, so in Unity the others
		/// keep whatever the clone's constructor and field initializers give.
		/// </summary>
		internal static void CopyFields (object src, object dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType (); t != null && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (skipFields.Contains (f.Name) && t.Assembly == typeof(Object).Assembly)
						continue;
					f.SetValue (dst, CopyValue (f.GetValue (src), map));
				}
			}
		}

		static object CopyValue (object v, Dictionary<object, object> map)
		{
			if (v == null)
				return null;
			object mapped;
			if (map.TryGetValue (v, out mapped))
				return mapped;
			Type t = v.GetType ();
			if (v is Object || t.IsPrimitive || t.IsEnum || v is string || v is Delegate)
				return v;
			if (t.IsArray) {
				var a = (Array)v;
				var na = Array.CreateInstance (t.GetElementType (), a.Length);
				for (int i = 0; i < a.Length; i++)
					na.SetValue (CopyValue (a.GetValue (i), map), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition () == typeof(List<>)) {
				var l = (IList)v;
				var nl = (IList)Activator.CreateInstance (t);
				foreach (var e in l)
					nl.Add (CopyValue (e, map));
				return nl;
			}
			if (t.IsValueType)
				return v;
			if (t.IsDefined (typeof(SerializableAttribute), false)) {
				object n = Activator.CreateInstance (t, true);
				map [v] = n;
				CopyFields (v, n, map);
				return n;
			}
			// In this stub, a reference type without [Serializable], such as a Dictionary, is
			// shared with the original by reference. Unity does not serialize such a field, so its
			// clone does not get the original's object.
			return v;
		}

		// ---- Destroy ----
		public static void Destroy (Object obj) { Destroy (obj, 0f); }

		public static void Destroy (Object obj, float t)
		{
			if (IsNull (obj))
				return;
			Host.ScheduleDestroy (obj, t);
		}

		public static void DestroyImmediate (Object obj) { obj.DestroyNow (); }

		internal virtual void DestroyNow () { destroyed = true; }

		public static void DontDestroyOnLoad (Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go != null)
				go.transform.root.gameObject.keep = true;
		}

		public static T FindObjectOfType<T> () where T : Object { return FindObjectsOfType<T> ().FirstOrDefault (); }

		public static T[] FindObjectsOfType<T> () where T : Object
		{
			// This stub searches only the components of live objects, so
			// FindObjectsOfType<GameObject>() gives an empty array and
			// FindObjectOfType<GameObject>() gives null. Unity returns the active GameObjects.
			return GameObject.live.Where (g => g.activeInHierarchy).SelectMany (g => g.components).OfType<T> ()
				.Where (c => !(c is Behaviour) || ((Behaviour)(object)c).enabled).ToArray ();
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class GameObject : Object
	{
		internal static readonly List<GameObject> live = new List<GameObject> ();
		internal readonly List<Component> components = new List<Component> ();
		internal bool m_Active = true;
		internal bool keep;
		/// <summary>
		/// This stub accepts any string as a tag. Unity throws when a tag that is not defined in
		/// the project is assigned.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// This stub has no range check. Unity logs an error when a layer outside 0 to 31 is
		/// assigned.
		/// </summary>
		public int layer;

		public GameObject () : this ("New Game Object") { }

		public GameObject (string name) : this (name, true) { }

		public GameObject (string name, params Type[] types) : this (name, true)
		{
			foreach (var t in types)
				AddComponent (t);
		}

		internal GameObject (string name, bool register)
		{
			this.name = name;
			var tr = new Transform ();
			tr.m_GameObject = this;
			components.Add (tr);
			if (register)
				live.Add (this);
			else
				pending = true;
		}

		internal bool pending;

		// Makes a freshly cloned tree live and wakes it.
		internal void Activate ()
		{
			foreach (var g in transform.SelfAndDescendants ()) {
				g.gameObject.pending = false;
				live.Add (g.gameObject);
			}
			Host.Wake (this);
		}

		public Transform transform { get { return (Transform)components [0]; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return m_Active; } }

		public bool activeInHierarchy {
			get {
				for (Transform t = transform; t != null; t = t.m_Parent)
					if (!t.gameObject.m_Active || t.gameObject.pending)
						return false;
				return !destroyed;
			}
		}

		// Active along its parents; a prefab's objects count as active, as the engine finds their components.
		internal bool activeInTree {
			get {
				for (Transform t = transform; t != null; t = t.m_Parent)
					if (!t.gameObject.m_Active)
						return false;
				return !destroyed;
			}
		}

		// Active on the way up to root, the object the search starts from, which always counts.
		bool ActiveBelow (GameObject root)
		{
			for (Transform t = transform; t != null && t.gameObject != root; t = t.m_Parent)
				if (!t.gameObject.m_Active)
					return false;
			return !destroyed;
		}

		public void SetActive (bool value)
		{
			if (m_Active == value)
				return;
			m_Active = value;
			if (value)
				Host.Wake (this);
			else
				foreach (var t in transform.SelfAndDescendants ().ToList ())
					foreach (var b in t.gameObject.components.OfType<MonoBehaviour> ().ToList ())
						b.Disable ();
		}

		public bool CompareTag (string t) { return tag == t; }

		public T AddComponent<T> () where T : Component { return (T)AddComponent (typeof(T)); }

		/// <summary>
		/// This stub does not check DisallowMultipleComponent, so a second component of such a type
		/// is added. Unity refuses it and returns null.
		/// </summary>
		public Component AddComponent (Type type)
		{
			var c = (Component)Activator.CreateInstance (type, true);
			c.m_GameObject = this;
			if (c is RectTransform) {
				var old = (Transform)components [0];
				var rt = (RectTransform)c;
				rt.m_Parent = old.m_Parent;
				rt.children.AddRange (old.children);
				foreach (var ch in rt.children)
					ch.m_Parent = rt;
				if (old.m_Parent != null)
					old.m_Parent.children [old.m_Parent.children.IndexOf (old)] = rt;
				rt.m_LocalPosition = old.m_LocalPosition;
				rt.m_LocalRotation = old.m_LocalRotation;
				rt.m_LocalScale = old.m_LocalScale;
				components [0] = rt;
				return rt;
			}
			components.Add (c);
			foreach (RequireComponent r in type.GetCustomAttributes (typeof(RequireComponent), true))
				foreach (var rt in new[] { r.m_Type0, r.m_Type1 })
					if (rt != null && GetComponent (rt) == null)
						AddComponent (rt);
			if (activeInHierarchy)
				Host.WakeComponent (c);
			return c;
		}

		public T GetComponent<T> () { return components.OfType<T> ().FirstOrDefault (); }

		public Component GetComponent (Type type) { return components.FirstOrDefault (c => type.IsInstanceOfType (c)); }

		public T[] GetComponents<T> () { return components.OfType<T> ().ToArray (); }

		public T GetComponentInChildren<T> () { return GetComponentInChildren<T> (false); }

		public T GetComponentInChildren<T> (bool includeInactive) { return GetComponentsInChildren<T> (includeInactive).FirstOrDefault (); }

		public T[] GetComponentsInChildren<T> () { return GetComponentsInChildren<T> (false); }

		public T[] GetComponentsInChildren<T> (bool includeInactive)
		{
			return transform.SelfAndDescendants ().Where (t => includeInactive || t.gameObject.ActiveBelow (this))
				.SelectMany (t => t.gameObject.components.OfType<T> ()).ToArray ();
		}

		public T GetComponentInParent<T> ()
		{
			for (Transform t = transform; t != null; t = t.m_Parent) {
				if (!t.gameObject.activeInTree)
					continue;
				T c = t.gameObject.GetComponent<T> ();
				if (c != null)
					return c;
			}
			return default(T);
		}

		public void SendMessage (string methodName) { SendMessage (methodName, null, SendMessageOptions.RequireReceiver); }

		public void SendMessage (string methodName, object value) { SendMessage (methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage (string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (var b in components.OfType<MonoBehaviour> ().ToList ())
				received |= b.Call (methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError ("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find (string name)
		{
			if (name.Contains ("/"))
				return live.Where (g => g.transform.m_Parent == null && g.activeInHierarchy)
					.Select (g => g.transform.Find (name.Substring (name.IndexOf ('/') + 1)))
					.FirstOrDefault (t => t != null && name.StartsWith (t.root.name + "/"))?.gameObject;
			return live.FirstOrDefault (g => g.name == name && g.activeInHierarchy);
		}

		internal override void DestroyNow ()
		{
			foreach (var t in transform.SelfAndDescendants ().Reverse ().ToList ()) {
				var g = t.gameObject;
				if (g.destroyed)
					continue;
				foreach (var b in g.components.OfType<MonoBehaviour> ().ToList ()) {
					b.Disable ();
					if (b.awoken)
						b.Call ("OnDestroy");
				}
				foreach (var c in g.components)
					c.destroyed = true;
				g.destroyed = true;
				live.Remove (g);
			}
			var p = transform.m_Parent;
			if (p != null)
				p.children.Remove (transform);
			transform.m_Parent = null;
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }

		public Transform transform { get { return m_GameObject.transform; } }

		public override string name { get { return m_GameObject != null ? m_GameObject.name : base.name; } set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; } }

		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public bool CompareTag (string t) { return gameObject.tag == t; }

		public T GetComponent<T> () { return gameObject.GetComponent<T> (); }

		public Component GetComponent (Type type) { return gameObject.GetComponent (type); }

		public T[] GetComponents<T> () { return gameObject.GetComponents<T> (); }

		public T GetComponentInChildren<T> () { return gameObject.GetComponentInChildren<T> (); }

		public T GetComponentInChildren<T> (bool includeInactive) { return gameObject.GetComponentInChildren<T> (includeInactive); }

		public T[] GetComponentsInChildren<T> () { return gameObject.GetComponentsInChildren<T> (); }

		public T[] GetComponentsInChildren<T> (bool includeInactive) { return gameObject.GetComponentsInChildren<T> (includeInactive); }

		public void GetComponentsInChildren<T> (List<T> results)
		{
			results.Clear ();
			results.AddRange (gameObject.GetComponentsInChildren<T> ());
		}

		public T GetComponentInParent<T> () { return gameObject.GetComponentInParent<T> (); }

		public void SendMessage (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			gameObject.SendMessage (methodName, value, options);
		}

		internal override void DestroyNow ()
		{
			if (this is Transform) {
				gameObject.DestroyNow ();
				return;
			}
			var b = this as MonoBehaviour;
			if (b != null && b.awoken) {
				b.Disable ();
				b.Call ("OnDestroy");
			}
			destroyed = true;
			gameObject.components.Remove (this);
		}
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;

		public bool enabled {
			get { return m_Enabled; }
			set {
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				var b = this as MonoBehaviour;
				if (b == null || m_GameObject == null || !gameObject.activeInHierarchy)
					return;
				if (value)
					Host.WakeComponent (b);
				else
					b.Disable ();
			}
		}

		public bool isActiveAndEnabled { get { return m_Enabled && gameObject.activeInHierarchy; } }
	}

	public class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator> ();
		internal object waiting;
		internal float resumeAt;
		internal bool done;
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, isOn;

		internal void Disable ()
		{
			if (isOn) {
				isOn = false;
				Call ("OnDisable");
			}
		}
		internal List<Coroutine> routines = new List<Coroutine> ();
		internal List<Host.Invocation> invokes = new List<Host.Invocation> ();

		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo> ();

		internal static MethodInfo FindMethod (Type type, string name, int argCount)
		{
			string key = type.FullName + ":" + name + ":" + argCount;
			MethodInfo m;
			if (methodCache.TryGetValue (key, out m))
				return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault (mi => mi.Name == name && mi.GetParameters ().Length <= argCount);
			return methodCache [key] = m;
		}

		// Calls a message method by name, with the argument when it takes one; true when it exists.
		internal bool Call (string method, object arg = null)
		{
			MethodInfo m = FindMethod (GetType (), method, 1);
			if (m == null)
				return false;
			object result;
			try {
				result = m.Invoke (this, m.GetParameters ().Length == 1 ? new[] { arg } : null);
			} catch (TargetInvocationException e) {
				Host.Fail (e.InnerException);
				return true;
			} catch (ArgumentException e) {
				Host.Fail (e);
				return true;
			}
			if (result is IEnumerator)
				StartCoroutine ((IEnumerator)result);
			return true;
		}

		public Coroutine StartCoroutine (IEnumerator routine)
		{
			var c = new Coroutine { routine = routine };
			c.stack.Push (routine);
			routines.Add (c);
			Host.Advance (this, c);
			return c;
		}

		public void StopAllCoroutines ()
		{
			foreach (var c in routines)
				c.done = true;
			routines.Clear ();
		}

		public void Invoke (string methodName, float time) { invokes.Add (new Host.Invocation { method = methodName, at = Time.time + time }); }

		public static void print (object message) { Debug.Log (message); }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T> () where T : ScriptableObject { return (T)CreateInstance (typeof(T)); }

		public static ScriptableObject CreateInstance (Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance (type, true);
			// This stub names a new instance after its type. Unity gives a new ScriptableObject an
			// empty name.
			so.name = type.Name;
			// This stub calls only OnEnable, and only a version that takes no parameters. Unity
			// calls Awake and then OnEnable on a newly created ScriptableObject.
			MonoBehaviour.FindMethod (type, "OnEnable", 0)?.Invoke (so, null);
			return so;
		}
	}
}
