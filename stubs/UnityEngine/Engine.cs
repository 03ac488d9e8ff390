// Stand-in of the engine, written for this program: the frame loop and the host surface (scenes,
// resources, input) that the start and the tests drive, plus Time, Input, SceneManager, Resources,
// Application, Debug and the inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Host
	{
		internal class Invocation
		{
			public string method;
			public float at;
		}

		static readonly Dictionary<object, Action> scenes = new Dictionary<object, Action> ();
		static readonly Dictionary<int, string> sceneNames = new Dictionary<int, string> ();
		static readonly Dictionary<string, Object> resources = new Dictionary<string, Object> ();
		static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>> ();
		static object pendingScene;
		static bool building;
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode> (), down = new HashSet<KeyCode> (), up = new HashSet<KeyCode> ();
		internal static Vector2 mouseDelta;

		/// <summary>The exceptions that scripts threw; as the engine does, each is logged and the frame goes on.</summary>
		public static readonly List<Exception> Errors = new List<Exception> ();

		internal static void Fail (Exception e)
		{
			Errors.Add (e);
			Debug.LogError (e);
		}

		/// <summary>Set by Application.Quit: the run ends.</summary>
		public static bool QuitRequested { get; private set; }

		public static string SceneName { get; private set; }

		public static int SceneIndex { get; private set; }

		public static void RegisterScene (int index, string name, Action build)
		{
			scenes [index] = build;
			scenes [name] = build;
			sceneNames [index] = name;
		}

		/// <summary>Keeps an asset for Resources.Load; a GameObject becomes a prefab, outside every scene.</summary>
		public static void RegisterResource (string path, Object asset)
		{
			if (asset is GameObject)
				Prefab ((GameObject)asset);
			resources [path] = asset;
		}

		/// <summary>Makes an object a prefab: outside every scene, kept across loads, cloned by Instantiate.</summary>
		public static void Prefab (GameObject go)
		{
			go.transform.SetParent (null, false);
			go.pending = true;
			foreach (var t in go.transform.SelfAndDescendants ())
				GameObject.live.Remove (t.gameObject);
		}

		/// <summary>Builds objects (scenes, assets) without waking their scripts; they wake together afterwards.</summary>
		public static void Build (Action build)
		{
			bool was = building;
			building = true;
			try {
				build ();
			} finally {
				building = was;
			}
			if (!building)
				foreach (var g in GameObject.live.Where (g => g.transform.m_Parent == null).ToList ())
					Wake (g);
		}

		/// <summary>Forgets every scene object, scene, key and the time: a new run of the program. Assets stay loaded.</summary>
		public static void Reset ()
		{
			foreach (var g in GameObject.live.Where (g => g.transform.m_Parent == null).ToList ())
				g.DestroyNow ();
			GameObject.live.Clear ();
			scenes.Clear ();
			sceneNames.Clear ();
			doomed.Clear ();
			held.Clear ();
			down.Clear ();
			up.Clear ();
			mouseDelta = Vector2.zero;
			Input.mousePosition = new Vector3 (Screen.width / 2, Screen.height / 2, 0);
			pendingScene = null;
			hovered = null;
			Errors.Clear ();
			QuitRequested = false;
			Time.time = Time.timeSinceLevelLoad = 0f;
			Time.timeScale = 1f;
		}

		public static void LoadScene (object indexOrName)
		{
			foreach (var g in GameObject.live.Where (g => g.transform.m_Parent == null && !g.keep).ToList ())
				g.DestroyNow ();
			Action build;
			if (!scenes.TryGetValue (indexOrName, out build))
				throw new ArgumentException ("Scene '" + indexOrName + "' couldn't be loaded: it is not registered");
			SceneIndex = indexOrName is int ? (int)indexOrName : sceneNames.First (p => p.Value == (string)indexOrName).Key;
			SceneName = sceneNames [SceneIndex];
			Time.timeSinceLevelLoad = 0f;
			Build (build);
		}

		internal static Object Load (string path)
		{
			Object o;
			return resources.TryGetValue (path, out o) ? o : null;
		}

		internal static void QueueScene (object indexOrName) { pendingScene = indexOrName; }

		internal static void Quit () { QuitRequested = true; }

		internal static void ScheduleDestroy (Object obj, float delay) { doomed.Add (new KeyValuePair<Object, float> (obj, Time.time + delay)); }

		// ---- input ----
		public static void Press (KeyCode key)
		{
			if (held.Add (key))
				down.Add (key);
		}

		public static void Release (KeyCode key)
		{
			if (held.Remove (key))
				up.Add (key);
		}

		public static void MoveMouse (float dx, float dy)
		{
			mouseDelta = new Vector2 (dx, dy);
			Input.mousePosition += new Vector3 (dx, dy, 0);
		}

		static GameObject hovered;

		static GameObject Pointed (string name)
		{
			GameObject go = GameObject.Find (name);
			if (go == null)
				throw new ArgumentException ("nothing named " + name + " on the screen");
			return go;
		}

		/// <summary>A left click of the UI pointer on the active object of that name.</summary>
		public static void Click (string name)
		{
			GameObject go = Pointed (name);
			GameObject target = EventSystems.ExecuteEvents.GetEventHandler<EventSystems.IPointerClickHandler> (go);
			try {
				if (!EventSystems.ExecuteEvents.Execute (target, new EventSystems.PointerEventData (), EventSystems.ExecuteEvents.pointerClickHandler))
					go.SendMessage ("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
			} catch (Exception e) {
				Fail (e);
			}
		}

		/// <summary>The UI pointer leaves what it was over and enters the active object of that name.</summary>
		public static void Hover (string name)
		{
			GameObject go = Pointed (name);
			if (hovered == go)
				return;
			var data = new EventSystems.PointerEventData ();
			GameObject left = hovered;
			hovered = go;
			try {
				if (left != null)
					EventSystems.ExecuteEvents.Execute (left, data, EventSystems.ExecuteEvents.pointerExitHandler);
				EventSystems.ExecuteEvents.Execute (go, data, EventSystems.ExecuteEvents.pointerEnterHandler);
			} catch (Exception e) {
				Fail (e);
			}
		}

		/// <summary>Ends the run as the engine does: OnApplicationQuit to every running script.</summary>
		public static void End ()
		{
			foreach (var b in Running ())
				b.Call ("OnApplicationQuit");
		}

		// ---- life cycle ----
		internal static void Wake (GameObject root)
		{
			if (building)
				return;
			foreach (var t in root.transform.SelfAndDescendants ().ToList ())
				if (t.gameObject.activeInHierarchy)
					foreach (var c in t.gameObject.components.OfType<MonoBehaviour> ().ToList ())
						WakeComponent (c);
		}

		internal static void WakeComponent (Component c)
		{
			var b = c as MonoBehaviour;
			if (b == null || building || b.destroyed || !b.gameObject.activeInHierarchy)
				return;
			if (!b.awoken) {
				b.awoken = true;
				b.Call ("Awake");
			}
			if (b.enabled && !b.isOn && !b.destroyed && b.gameObject.activeInHierarchy) {
				b.isOn = true;
				b.Call ("OnEnable");
			}
		}

		static List<MonoBehaviour> Running ()
		{
			return GameObject.live.Where (g => g.activeInHierarchy).SelectMany (g => g.components.OfType<MonoBehaviour> ())
				.Where (b => b.enabled && b.awoken).OrderBy (b => { int o; return ExecutionOrder.TryGetValue (b.GetType (), out o) ? o : 0; }).ToList ();
		}

		/// <summary>The project's script execution order: scripts of a listed type run before (below 0) or after (above 0) the others.</summary>
		public static readonly Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int> ();

		static void Each (string message)
		{
			foreach (var b in Running ()) {
				if (b.destroyed || !b.enabled || !b.gameObject.activeInHierarchy)
					continue;
				if (!b.started) {
					b.started = true;
					b.Call ("Start");
				}
				if (message != null && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy)
					b.Call (message);
			}
		}

		/// <summary>Runs frames: physics step, Update, invokes and coroutines, LateUpdate, destruction, scene loads.</summary>
		public static void Step (int frames = 1)
		{
			for (int f = 0; f < frames && !QuitRequested; f++)
				Frame ();
		}

		static void Frame ()
		{
			// Every frame here is a fixed 0.02 s of unscaled time, with exactly one FixedUpdate
			// and physics step while timeScale is above 0. fixedDeltaTime is overwritten with the
			// scaled step each frame. In Unity, deltaTime follows the measured frame time,
			// FixedUpdate can run zero or several times in a frame, and fixedDeltaTime keeps the
			// value it was set to.
			Time.deltaTime = Time.fixedDeltaTime = 0.02f * Time.timeScale;
			Time.unscaledDeltaTime = 0.02f;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			Each (null);
			if (Time.timeScale > 0f) {
				Each ("FixedUpdate");
				Physics.Simulate (Time.fixedDeltaTime);
			}
			Each ("Update");
			foreach (var b in GameObject.live.SelectMany (g => g.components.OfType<MonoBehaviour> ()).ToList ()) {
				foreach (var inv in b.invokes.Where (i => i.at <= Time.time).ToList ()) {
					b.invokes.Remove (inv);
					if (!b.destroyed)
						b.Call (inv.method);
				}
				Resume (b, false);
			}
			Each ("LateUpdate");
			foreach (var b in Running ())
				Resume (b, true);
			foreach (var d in doomed.Where (d => d.Value <= Time.time).ToList ()) {
				doomed.Remove (d);
				if (d.Key)
					d.Key.DestroyNow ();
			}
			down.Clear ();
			up.Clear ();
			mouseDelta = Vector2.zero;
			if (pendingScene != null) {
				object s = pendingScene;
				pendingScene = null;
				LoadScene (s);
			}
		}

		static void Resume (MonoBehaviour b, bool endOfFrame)
		{
			if (b.routines.Count == 0)
				return;
			if (b.destroyed || !b.gameObject.activeInHierarchy) {
				b.routines.Clear ();
				return;
			}
			foreach (var c in b.routines.ToList ()) {
				if (c.done)
					continue;
				object w = c.waiting;
				bool ready = endOfFrame ? w is WaitForEndOfFrame
					: w == null
					|| (w is WaitForSeconds && Time.time >= c.resumeAt)
					|| (w is Coroutine && ((Coroutine)w).done);
				if (ready)
					Advance (b, c);
			}
		}

		internal static void Advance (MonoBehaviour b, Coroutine c)
		{
			while (!c.done) {
				IEnumerator top = c.stack.Peek ();
				bool more;
				try {
					more = top.MoveNext ();
				} catch (Exception e) {
					Fail (e);
					c.done = true;
					b.routines.Remove (c);
					return;
				}
				if (!more) {
					c.stack.Pop ();
					if (c.stack.Count == 0) {
						c.done = true;
						b.routines.Remove (c);
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) {
					c.stack.Push ((IEnumerator)y);
					continue;
				}
				c.waiting = y;
				if (y is WaitForSeconds)
					c.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }

		public static float fixedDeltaTime { get; set; }

		public static float unscaledDeltaTime { get; internal set; }

		public static float time { get; internal set; }

		public static float timeSinceLevelLoad { get; internal set; }

		public static float timeScale = 1f;
	}

	public static class Input
	{
		static readonly Dictionary<string, KeyCode> buttons = new Dictionary<string, KeyCode> {
			{ "Fire1", KeyCode.Mouse0 }, { "Fire2", KeyCode.Mouse1 }, { "Jump", KeyCode.Space },
			{ "Use", KeyCode.E }, { "Reload", KeyCode.R }
		};

		/// <summary>
		/// A plain field here, moved by Host.MoveMouse and reset by Host.Reset, so scripts can also
		/// assign it; in Unity mousePosition is a read-only property.
		/// </summary>
		public static Vector3 mousePosition = new Vector3 (960, 540, 0);

		public static bool GetKey (KeyCode key) { return Host.held.Contains (key); }

		public static bool GetKeyDown (KeyCode key) { return Host.down.Contains (key); }

		public static bool GetKeyUp (KeyCode key) { return Host.up.Contains (key); }

		static KeyCode Button (string name)
		{
			KeyCode k;
			if (!buttons.TryGetValue (name, out k))
				throw new ArgumentException ("Input Button " + name + " is not setup.");
			return k;
		}

		public static bool GetButton (string name) { return GetKey (Button (name)); }

		public static bool GetButtonDown (string name) { return GetKeyDown (Button (name)); }

		public static bool GetButtonUp (string name) { return GetKeyUp (Button (name)); }

		public static bool GetMouseButton (int button) { return GetKey (KeyCode.Mouse0 + button); }

		static float Pair (KeyCode minus, KeyCode plus) { return (GetKey (plus) ? 1f : 0f) - (GetKey (minus) ? 1f : 0f); }

		/// <summary>
		/// The axes here are raw: Horizontal and Vertical jump straight to -1, 0 or 1 from A/D and
		/// S/W alone, and Mouse X/Y return this frame's delta given to Host.MoveMouse. Unity's
		/// default Horizontal and Vertical also read the arrow keys and ease towards the target
		/// value, and its mouse axes are scaled by the axis sensitivity.
		/// </summary>
		public static float GetAxis (string name)
		{
			switch (name) {
			case "Horizontal":
				return Pair (KeyCode.A, KeyCode.D);
			case "Vertical":
				return Pair (KeyCode.S, KeyCode.W);
			case "Mouse X":
				return Host.mouseDelta.x;
			case "Mouse Y":
				return Host.mouseDelta.y;
			}
			throw new ArgumentException ("Input Axis " + name + " is not setup.");
		}

	}

	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, LeftShift, RightShift, LeftControl, RightControl, LeftAlt,
		UpArrow, DownArrow, LeftArrow, RightArrow,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Mouse0, Mouse1, Mouse2
	}

	public static class Resources
	{
		public static Object Load (string path) { return Host.Load (path); }

		public static T Load<T> (string path) where T : Object { return Host.Load (path) as T; }
	}

	public static class Application
	{
		public static string dataPath { get { return System.IO.Path.Combine (System.IO.Directory.GetCurrentDirectory (), "Assets"); } }

		public static bool isPlaying { get { return true; } }

		public static void Quit () { Host.Quit (); }
	}

	public static class Debug
	{
		public static void Log (object message) { Console.WriteLine (message); }

		public static void LogWarning (object message) { Console.WriteLine (message); }

		public static void LogError (object message) { Console.WriteLine (message); }

		/// <summary>
		/// DrawLine, DrawRay and Break do nothing here; in Unity the lines appear in the Scene view
		/// and Break pauses the editor.
		/// </summary>
		public static void DrawLine (Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true) { }

		public static void DrawRay (Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f) { }

		public static void Break () { }
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage (AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	[AttributeUsage (AttributeTargets.Field, AllowMultiple = true)]
	public class TooltipAttribute : Attribute
	{
		/// <summary>
		/// The text is dropped here; Unity's TooltipAttribute keeps it in its tooltip field.
		/// </summary>
		public TooltipAttribute (string tooltip) { }
	}

	[AttributeUsage (AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute
	{
		/// <summary>
		/// The text is dropped here; Unity's HeaderAttribute keeps it in its header field.
		/// </summary>
		public HeaderAttribute (string header) { }
	}

	[AttributeUsage (AttributeTargets.Field, AllowMultiple = true)]
	public class SpaceAttribute : Attribute
	{
		public SpaceAttribute () { }

		/// <summary>
		/// The height is dropped here; Unity's SpaceAttribute keeps it in its height field.
		/// </summary>
		public SpaceAttribute (float height) { }
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class RangeAttribute : Attribute
	{
		/// <summary>
		/// The limits are dropped here; Unity's RangeAttribute keeps them in its min and max
		/// fields.
		/// </summary>
		public RangeAttribute (float min, float max) { }
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		internal Type m_Type0, m_Type1;

		public RequireComponent (Type requiredComponent) { m_Type0 = requiredComponent; }

		public RequireComponent (Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}

	[AttributeUsage (AttributeTargets.Class)]
	public class CreateAssetMenuAttribute : Attribute
	{
		public string fileName, menuName;
		public int order;
	}

	[AttributeUsage (AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene (int sceneBuildIndex) { Host.QueueScene (sceneBuildIndex); }

		public static void LoadScene (string sceneName) { Host.QueueScene (sceneName); }

	}
}
