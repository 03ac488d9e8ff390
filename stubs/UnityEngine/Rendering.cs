// Stand-in of the engine, written for this program: cameras, renderers, materials, shaders, textures,
// meshes, particle systems, line renderers, lights, lens flares and text meshes. Nothing is drawn: each
// keeps what is set on it, and the camera maps between world and screen with a plain perspective on a
// 1920x1080 screen. Gizmos, DynamicGI and Graphics.Blit do nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Keeps what is set on cameras, materials, meshes, renderers and particle systems without
	/// drawing anything. Renderers and mesh filters copy a shared material or mesh into one of
	/// their own on first access. The camera converts points between world, viewport and screen
	/// space through its transform. Particle systems track each emitted particle only by the time
	/// it dies.
	/// </summary>
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		static readonly List<Camera> all = new List<Camera> ();

		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth;
		public bool orthographic;
		public float orthographicSize = 5f;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public RenderTexture targetTexture;
		float m_Aspect = -1f;

		public Camera () { all.Add (this); }

		/// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
		public static Camera main {
			get {
				all.RemoveAll (c => c.destroyed);
				return all.FirstOrDefault (c => c.m_GameObject != null && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera");
			}
		}

		public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }

		public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

		public float aspect {
			get { return m_Aspect > 0f ? m_Aspect : (float)pixelWidth / pixelHeight; }
			set { m_Aspect = value; }
		}

		// Half extents of the view at distance 1 (perspective) or in units (orthographic).
		float HalfHeight (float z) { return orthographic ? orthographicSize : Mathf.Tan (fieldOfView * 0.5f * Mathf.Deg2Rad) * z; }

		public Vector3 WorldToViewportPoint (Vector3 position)
		{
			Vector3 v = Quaternion.Inverse (transform.rotation) * (position - transform.position);
			float h = HalfHeight (v.z), w = h * aspect;
			return new Vector3 ((v.x / w + 1f) * 0.5f, (v.y / h + 1f) * 0.5f, v.z);
		}

		public Vector3 ViewportToWorldPoint (Vector3 position)
		{
			float h = HalfHeight (position.z), w = h * aspect;
			var v = new Vector3 ((position.x * 2f - 1f) * w, (position.y * 2f - 1f) * h, position.z);
			return transform.position + transform.rotation * v;
		}

		public Vector3 ViewportToScreenPoint (Vector3 p) { return new Vector3 (p.x * pixelWidth, p.y * pixelHeight, p.z); }

		public Vector3 ScreenToViewportPoint (Vector3 p) { return new Vector3 (p.x / pixelWidth, p.y / pixelHeight, p.z); }

		public Vector3 WorldToScreenPoint (Vector3 position) { return ViewportToScreenPoint (WorldToViewportPoint (position)); }

		public Vector3 ScreenToWorldPoint (Vector3 position) { return ViewportToWorldPoint (ScreenToViewportPoint (position)); }

		public Ray ViewportPointToRay (Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint (new Vector3 (position.x, position.y, nearClipPlane));
			Vector3 dir = orthographic ? transform.forward : origin - transform.position;
			return new Ray (origin, dir.normalized);
		}

		public Ray ScreenPointToRay (Vector3 position) { return ViewportPointToRay (ScreenToViewportPoint (position)); }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader> ();
		static readonly List<string> ids = new List<string> ();

		Shader () { }

		/// <summary>The shader of that name (one object per name).</summary>
		public static Shader Find (string name)
		{
			Shader s;
			// Any name gives a shader here, created on the first call and reused after that; Unity
			// returns null for a shader it cannot find.
			if (!shaders.TryGetValue (name, out s))
				shaders [name] = s = new Shader { name = name };
			return s;
		}

		public static int PropertyToID (string name)
		{
			int i = ids.IndexOf (name);
			if (i < 0) {
				ids.Add (name);
				i = ids.Count - 1;
			}
			return i;
		}

		internal static string IDToName (int id) { return ids [id]; }
	}

	public class Material : Object
	{
		[Serializable]
		class Prop
		{
			public string name;
			public object value;
		}

		public Shader shader;
		List<Prop> props = new List<Prop> ();
		List<string> keywords = new List<string> ();
		internal Renderer owner;

		Material () { }

		public Material (Shader shader) { this.shader = shader; name = ""; }

		public Material (Material source)
		{
			shader = source.shader;
			name = source.name;
			CopyPropertiesFromMaterial (source);
		}

		public void CopyPropertiesFromMaterial (Material source)
		{
			props = source.props.Select (p => new Prop { name = p.name, value = p.value }).ToList ();
			keywords = new List<string> (source.keywords);
		}

		object Get (string name)
		{
			foreach (var p in props)
				if (p.name == name)
					return p.value;
			return null;
		}

		void Set (string name, object value)
		{
			foreach (var p in props)
				if (p.name == name) {
					p.value = value;
					return;
				}
			props.Add (new Prop { name = name, value = value });
		}

		/// <summary>
		/// Here a property counts once any value has been set under its name, and _Color and
		/// _MainTex always count, whatever the shader is; Unity asks the material's shader which
		/// properties it has.
		/// </summary>
		public bool HasProperty (string name) { return Get (name) != null || name == "_Color" || name == "_MainTex"; }

		public bool HasProperty (int id) { return HasProperty (Shader.IDToName (id)); }

		public void SetColor (string name, Color value) { Set (name, value); }

		public void SetColor (int id, Color value) { SetColor (Shader.IDToName (id), value); }

		public Color GetColor (string name)
		{
			object v = Get (name);
			if (v is Color)
				return (Color)v;
			if (v is Vector4) {
				var w = (Vector4)v;
				return new Color (w.x, w.y, w.z, w.w);
			}
			return name == "_Color" ? Color.white : default(Color);
		}

		public Color GetColor (int id) { return GetColor (Shader.IDToName (id)); }

		public void SetVector (string name, Vector4 value) { Set (name, value); }

		public void SetVector (int id, Vector4 value) { SetVector (Shader.IDToName (id), value); }

		public Vector4 GetVector (string name)
		{
			object v = Get (name);
			if (v is Color) {
				var c = (Color)v;
				return new Vector4 (c.r, c.g, c.b, c.a);
			}
			return v is Vector4 ? (Vector4)v : default(Vector4);
		}

		public Vector4 GetVector (int id) { return GetVector (Shader.IDToName (id)); }

		public void SetFloat (string name, float value) { Set (name, value); }

		public void SetFloat (int id, float value) { SetFloat (Shader.IDToName (id), value); }

		public float GetFloat (string name)
		{
			object v = Get (name);
			return v is float ? (float)v : v is int ? (int)v : 0f;
		}

		public float GetFloat (int id) { return GetFloat (Shader.IDToName (id)); }

		public void SetTexture (string name, Texture value) { Set (name, value); }

		public void SetTexture (int id, Texture value) { SetTexture (Shader.IDToName (id), value); }

		public Texture GetTexture (string name) { return Get (name) as Texture; }

		public Texture GetTexture (int id) { return GetTexture (Shader.IDToName (id)); }

		public void SetTextureOffset (string name, Vector2 value) { Set (name + "_ST.offset", value); }

		public Color color { get { return GetColor ("_Color"); } set { SetColor ("_Color", value); } }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		Texture2D () { }

		public Texture2D (int width, int height)
		{
			this.width = width;
			this.height = height;
			name = "";
		}
	}

	public class RenderTexture : Texture
	{
		public int depth;

		RenderTexture () { }

		public RenderTexture (int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
			name = "";
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }

		public Rect rect { get; private set; }

		public Vector2 pivot { get; private set; }

		public float pixelsPerUnit { get; private set; }

		Sprite () { }

		public static Sprite Create (Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
		}
	}

	public class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];

		public Bounds bounds;
		/// <summary>
		/// This is a plain field here, so assigning it neither checks the indices against the
		/// vertex count nor recalculates bounds; Unity does both when triangles are assigned.
		/// </summary>
		public int[] triangles = new int[0];

		public Mesh () { name = ""; }

		public Vector3[] vertices {
			get { return (Vector3[])m_Vertices.Clone (); }
			set {
				m_Vertices = (Vector3[])value.Clone ();
				RecalculateBounds ();
			}
		}

		public int vertexCount { get { return m_Vertices.Length; } }

		internal static Vector3 Min (Vector3 a, Vector3 b) { return new Vector3 (Mathf.Min (a.x, b.x), Mathf.Min (a.y, b.y), Mathf.Min (a.z, b.z)); }

		internal static Vector3 Max (Vector3 a, Vector3 b) { return new Vector3 (Mathf.Max (a.x, b.x), Mathf.Max (a.y, b.y), Mathf.Max (a.z, b.z)); }

		public void RecalculateBounds ()
		{
			if (m_Vertices.Length == 0) {
				bounds = new Bounds (Vector3.zero, Vector3.zero);
				return;
			}
			Vector3 min = m_Vertices [0], max = m_Vertices [0];
			foreach (var v in m_Vertices) {
				min = Min (min, v);
				max = Max (max, v);
			}
			bounds = new Bounds ((min + max) * 0.5f, max - min);
		}
	}

	public class MeshFilter : Component
	{
		Mesh m_Mesh;
		bool m_Owned;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_Owned = false; } }

		/// <summary>The filter's own mesh: a shared mesh is copied on first access; an assigned one is kept.</summary>
		public Mesh mesh {
			get {
				if (m_Mesh != null && !m_Owned) {
					var copy = new Mesh { name = m_Mesh.name + " Instance", bounds = m_Mesh.bounds, triangles = (int[])m_Mesh.triangles.Clone () };
					if (m_Mesh.vertexCount > 0)
						copy.vertices = m_Mesh.vertices;
					m_Mesh = copy;
					m_Owned = true;
				}
				return m_Mesh;
			}
			set { m_Mesh = value; m_Owned = true; }
		}
	}

	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];
		public bool enabled = true;

		public Material sharedMaterial {
			get { return m_Materials.Length > 0 ? m_Materials [0] : null; }
			set {
				if (m_Materials.Length == 0)
					m_Materials = new Material[1];
				m_Materials [0] = value;
			}
		}

		public Material[] sharedMaterials {
			get { return (Material[])m_Materials.Clone (); }
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone (); }
		}

		// The slot's material, copied for this renderer the first time it is asked for.
		Material Own (int i)
		{
			Material m = m_Materials [i];
			if (m == null)
				m = new Material (Shader.Find ("Standard")) { name = "Default-Material" };
			if (m.owner != this) {
				m = new Material (m) { name = m.name + " (Instance)", owner = this };
				m_Materials [i] = m;
			}
			return m;
		}

		public Material material {
			get {
				if (m_Materials.Length == 0)
					m_Materials = new Material[1];
				return Own (0);
			}
			set { sharedMaterial = value; }
		}

		public Material[] materials {
			get {
				for (int i = 0; i < m_Materials.Length; i++)
					Own (i);
				return (Material[])m_Materials.Clone ();
			}
			set { sharedMaterials = value; }
		}

		internal virtual Bounds? LocalBounds () { return null; }

		/// <summary>The world-space box around the renderer's mesh (its position when it has none).</summary>
		public Bounds bounds {
			get {
				Bounds? local = LocalBounds ();
				if (local == null)
					return new Bounds (transform.position, Vector3.zero);
				Bounds b = local.Value;
				Vector3 c = b.center, e = b.extents;
				Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
				for (int i = 0; i < 8; i++) {
					Vector3 p = transform.TransformPoint (c + new Vector3 ((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z));
					min = Mesh.Min (min, p);
					max = Mesh.Max (max, p);
				}
				return new Bounds ((min + max) * 0.5f, max - min);
			}
		}
	}

	public class MeshRenderer : Renderer
	{
		internal override Bounds? LocalBounds ()
		{
			MeshFilter f = GetComponent<MeshFilter> ();
			return f != null && f.sharedMesh != null ? f.sharedMesh.bounds : (Bounds?)null;
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
		Mesh m_Mesh;
		Bounds? m_LocalBounds;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

		public Bounds localBounds {
			get { return m_LocalBounds ?? (m_Mesh != null ? m_Mesh.bounds : default(Bounds)); }
			set { m_LocalBounds = value; }
		}

		internal override Bounds? LocalBounds () { return m_LocalBounds != null || m_Mesh != null ? localBounds : (Bounds?)null; }
	}

	public class LineRenderer : Renderer
	{
		List<Vector3> positions = new List<Vector3> { Vector3.zero, new Vector3 (0f, 0f, 1f) };
		public float startWidth = 1f, endWidth = 1f;
		public Color startColor = Color.white, endColor = Color.white;

		public int positionCount {
			get { return positions.Count; }
			set {
				while (positions.Count < value)
					positions.Add (Vector3.zero);
				if (positions.Count > value)
					positions.RemoveRange (value, positions.Count - value);
			}
		}

		public void SetPosition (int index, Vector3 position)
		{
			if (index < 0 || index >= positions.Count) {
				Debug.LogError ("LineRenderer.SetPosition index out of bounds!");
				return;
			}
			positions [index] = position;
		}

		/// <summary>Sets as many positions as both the array and positionCount hold.</summary>
		public void SetPositions (Vector3[] newPositions)
		{
			for (int i = 0; i < newPositions.Length && i < positions.Count; i++)
				positions [i] = newPositions [i];
		}
	}

	public enum ParticleSystemShapeType { Sphere = 0, Hemisphere = 2, Cone = 4, Box = 5, Mesh = 6, Circle = 10, Edge = 12, MeshRenderer = 13, SkinnedMeshRenderer = 14 }

	public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }

	/// <summary>A particle system: its settings (through the main, shape and emission modules) and which
	/// particles it has emitted, each alive for the start lifetime.</summary>
	public class ParticleSystem : Component
	{
		[Serializable]
		public struct MinMaxCurve
		{
			public ParticleSystemCurveMode mode;
			public float constantMin, constantMax;

			public MinMaxCurve (float constant) { mode = ParticleSystemCurveMode.Constant; constantMin = 0f; constantMax = constant; }

			public MinMaxCurve (float min, float max) { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; }

			public float constant { get { return constantMax; } set { constantMax = value; } }

			public static implicit operator MinMaxCurve (float constant) { return new MinMaxCurve (constant); }
		}

		[Serializable]
		public struct Burst
		{
			public float time;
			public short minCount, maxCount;
			public int cycleCount;
			public float repeatInterval;

			public Burst (float time, short count) : this (time, count, count) { }

			public Burst (float time, short minCount, short maxCount)
			{
				this.time = time;
				this.minCount = minCount;
				this.maxCount = maxCount;
				cycleCount = 1;
				repeatInterval = 0.01f;
			}
		}

		public struct MainModule
		{
			internal ParticleSystem ps;

			public float duration { get { return ps.m_Duration; } set { ps.m_Duration = value; } }

			public bool loop { get { return ps.m_Loop; } set { ps.m_Loop = value; } }

			public MinMaxCurve startLifetime { get { return ps.m_StartLifetime; } set { ps.m_StartLifetime = value; } }

			public MinMaxCurve startSpeed { get { return ps.m_StartSpeed; } set { ps.m_StartSpeed = value; } }

			public MinMaxCurve startSize { get { return ps.m_StartSize; } set { ps.m_StartSize = value; } }
		}

		public struct ShapeModule
		{
			internal ParticleSystem ps;

			public bool enabled { get { return ps.m_ShapeEnabled; } set { ps.m_ShapeEnabled = value; } }

			public ParticleSystemShapeType shapeType { get { return ps.m_ShapeType; } set { ps.m_ShapeType = value; } }

			public float radius { get { return ps.m_Radius; } set { ps.m_Radius = value; } }

			public float angle { get { return ps.m_Angle; } set { ps.m_Angle = value; } }

			public MeshRenderer meshRenderer { get { return ps.m_MeshRenderer; } set { ps.m_MeshRenderer = value; } }

			public SkinnedMeshRenderer skinnedMeshRenderer { get { return ps.m_SkinnedMeshRenderer; } set { ps.m_SkinnedMeshRenderer = value; } }
		}

		public struct EmissionModule
		{
			internal ParticleSystem ps;

			public bool enabled { get { return ps.m_EmissionEnabled; } set { ps.m_EmissionEnabled = value; } }

			public int GetBursts (Burst[] bursts)
			{
				int n = Math.Min (bursts.Length, ps.m_Bursts.Length);
				Array.Copy (ps.m_Bursts, bursts, n);
				return n;
			}

			public void SetBursts (Burst[] bursts) { SetBursts (bursts, bursts.Length); }

			public void SetBursts (Burst[] bursts, int size) { ps.m_Bursts = bursts.Take (size).ToArray (); }
		}

		internal float m_Duration = 5f;
		internal bool m_Loop = true;
		internal MinMaxCurve m_StartLifetime = 5f, m_StartSpeed = 5f, m_StartSize = 1f, m_StartDelay = 0f;
		internal int m_MaxParticles = 1000;
		internal bool m_ShapeEnabled = true;
		internal ParticleSystemShapeType m_ShapeType = ParticleSystemShapeType.Cone;
		internal float m_Radius = 1f, m_Angle = 25f;
		internal MeshRenderer m_MeshRenderer;
		internal SkinnedMeshRenderer m_SkinnedMeshRenderer;
		internal bool m_EmissionEnabled = true;
		internal Burst[] m_Bursts = new Burst[0];
		public Color startColor = Color.white;

		// What happens while it runs; a clone starts with a fresh one.
		class Run
		{
			public ParticleSystem owner;
			public bool playing, paused;
			public float start, pausedAt;
			public List<float> deaths = new List<float> ();
		}

		Run m_Run;

		Run State {
			get {
				if (m_Run == null || m_Run.owner != this)
					m_Run = new Run { owner = this };
				m_Run.deaths.RemoveAll (d => d <= Time.time);
				return m_Run;
			}
		}

		public MainModule main { get { return new MainModule { ps = this }; } }

		public ShapeModule shape { get { return new ShapeModule { ps = this }; } }

		public EmissionModule emission { get { return new EmissionModule { ps = this }; } }

		public float duration { get { return m_Duration; } }

		public float time { get { Run r = State; return r.playing ? Mathf.Min ((r.paused ? r.pausedAt : Time.time) - r.start, m_Duration) : 0f; } }

		/// <summary>Playing from Play until Stop, or for a system that does not loop, until its duration
		/// is over and its particles are gone.</summary>
		public bool isPlaying {
			get {
				Run r = State;
				return r.playing && !r.paused && (m_Loop || Time.time - r.start < m_Duration || r.deaths.Count > 0);
			}
		}

		IEnumerable<ParticleSystem> Systems (bool withChildren)
		{
			return withChildren ? gameObject.GetComponentsInChildren<ParticleSystem> (true) : new[] { this };
		}

		public void Play (bool withChildren = true)
		{
			foreach (var p in Systems (withChildren)) {
				Run r = p.State;
				if (r.playing && r.paused) {
					float pause = Time.time - r.pausedAt;
					r.start += pause;
					for (int i = 0; i < r.deaths.Count; i++)
						r.deaths [i] += pause;
					r.paused = false;
				} else if (!r.playing || (!p.m_Loop && Time.time - r.start >= p.m_Duration)) {
					r.playing = true;
					r.start = Time.time;
					// Only bursts at time zero fire here, once when Play starts and each with its
					// maxCount; Unity also fires later bursts at their times, repeats them over
					// cycleCount and picks a count between minCount and maxCount.
					if (p.m_EmissionEnabled)
						foreach (var b in p.m_Bursts)
							if (b.time <= 0f)
								p.Emit (b.maxCount);
				}
			}
		}

		public void Stop (bool withChildren = true)
		{
			foreach (var p in Systems (withChildren)) {
				p.State.playing = false;
				p.State.paused = false;
			}
		}

		public void Clear (bool withChildren = true)
		{
			foreach (var p in Systems (withChildren))
				p.State.deaths.Clear ();
		}

		/// <summary>Emits count particles now, each living the start lifetime (up to maxParticles alive).</summary>
		public void Emit (int count)
		{
			Run r = State;
			// Each particle lives for constantMax, also in TwoConstants mode, where Unity picks a
			// lifetime between constantMin and constantMax.
			for (int i = 0; i < count && r.deaths.Count < m_MaxParticles; i++)
				r.deaths.Add (Time.time + m_StartLifetime.constantMax);
		}
	}

	public enum LightType { Spot, Directional, Point, Area }

	public class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public float range = 10f;
		public Color color = Color.white;
	}

	public class LensFlare : Behaviour
	{
		public float brightness = 1f;
		public Color color = Color.white;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public static class Graphics
	{
		// Nothing is drawn by the stand-in.
		public static void Blit (Texture source, RenderTexture dest) { }

		public static void Blit (Texture source, Material mat) { }

		public static void Blit (Texture source, RenderTexture dest, Material mat) { }
	}

	public static class DynamicGI
	{
		public static void SetEmissive (Renderer renderer, Color color) { }
	}

	public static class Gizmos
	{
		public static Color color = Color.white;

		public static void DrawLine (Vector3 from, Vector3 to) { }

		public static void DrawCube (Vector3 center, Vector3 size) { }

		public static void DrawSphere (Vector3 center, float radius) { }

		public static void DrawIcon (Vector3 center, string name, bool allowScaling = true) { }
	}
}
