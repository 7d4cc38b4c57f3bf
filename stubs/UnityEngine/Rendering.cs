// Stand-in for Unity's rendering types (Unity engine): Camera, Canvas, CanvasGroup, renderers,
// Material, Shader, Mesh, Texture, Sprite and ParticleSystem. Nothing is drawn; they keep the
// values set on them. A camera maps screen points to world points as an orthographic view would.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2 }

	public enum DepthTextureMode { None = 0 }

	public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0 }

	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1 }

	public enum TextAnchor { UpperLeft = 0, MiddleLeft = 3, MiddleCenter = 4 }

	public sealed class Camera : Behaviour
	{
		public static Camera main
		{
			// Any camera tagged MainCamera qualifies here, whereas Unity takes only an enabled
			// one.
			get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); }
		}

		public float orthographicSize { get; set; } = 5f;
		public bool orthographic { get; set; }
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; }
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public DepthTextureMode depthTextureMode { get; set; }
		public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
		public bool useOcclusionCulling { get; set; } = true;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		/// <summary>
		/// Setting aspect is ignored here; in Unity it overrides the screen ratio until ResetAspect
		/// is called.
		/// </summary>
		public float aspect { get { return (float)Screen.width / Screen.height; } set { } }

		private float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

		/// <summary>
		/// Every camera is treated as an unrotated orthographic one looking along +z, so
		/// orthographic, fieldOfView, rect and the rotation play no part. With orthographicSize 5
		/// and a 1080-pixel-high screen, one pixel is 10/1080 world units.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			float u = UnitsPerPixel;
			return new Vector3(c.x + (position.x - Screen.width / 2f) * u, c.y + (position.y - Screen.height / 2f) * u, c.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			float u = UnitsPerPixel;
			return new Vector3((position.x - c.x) / u + Screen.width / 2f, (position.y - c.y) / u + Screen.height / 2f, position.z - c.z);
		}

		/// <summary>
		/// The ray always points along world +z, whereas Unity's follows the camera's view.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(ScreenToWorldPoint(position), Vector3.forward); }
	}

	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public float planeDistance { get; set; } = 100f;
		public int sortingOrder { get; set; }
		public float scaleFactor { get; set; } = 1f;
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}

	public class Renderer : Component
	{
		private Material[] m_Materials = { new Material((Shader)null) };

		public bool enabled { get; set; } = true;

		public Material sharedMaterial { get { return m_Materials.Length > 0 ? m_Materials[0] : null; } set { m_Materials = new[] { value }; } }
		/// <summary>
		/// This hands back the shared material, whereas Unity gives each renderer its own copy on
		/// first access.
		/// </summary>
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
		public Material[] sharedMaterials { get { return m_Materials.ToArray(); } set { m_Materials = value.ToArray(); } }
		public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
	}

	public sealed class MeshFilter : Component
	{
		private Mesh m_Mesh;

		public Mesh mesh { get { if (m_Mesh == null) m_Mesh = new Mesh(); return m_Mesh; } set { m_Mesh = value; } }
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public int[] triangles { get; set; } = new int[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			normals = new Vector3[0];
			uv = new Vector2[0];
			colors = new Color[0];
			triangles = new int[0];
		}
	}

	public sealed class Shader : Object
	{
		private static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();

		/// <summary>
		/// Each call makes a new shader of that name, even for a name no shader has, whereas Unity
		/// returns null then.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }

		public static int PropertyToID(string name)
		{
			int id;
			if (!s_Ids.TryGetValue(name, out id)) s_Ids[name] = id = s_Ids.Count + 1;
			return id;
		}

		public static void WarmupAllShaders() { }
	}

	/// <summary>A material keeps its shader, textures, values and keywords.</summary>
	public class Material : Object
	{
		private readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();
		private readonly HashSet<string> m_Keywords = new HashSet<string>();

		public Material(Shader shader) { this.shader = shader; }

		internal Material() { }

		public Material(Material source)
		{
			shader = source.shader;
			foreach (KeyValuePair<int, object> v in source.m_Values) m_Values[v.Key] = v.Value;
			m_Keywords.UnionWith(source.m_Keywords);
		}

		public Shader shader { get; set; }

		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return Get("_MainTex_ST_S", Vector2.one); } set { SetTextureScale("_MainTex", value); } }

		private T Get<T>(string name, T fallback)
		{
			object v;
			return m_Values.TryGetValue(Shader.PropertyToID(name), out v) && v is T ? (T)v : fallback;
		}

		private void Put(string name, object value) { m_Values[Shader.PropertyToID(name)] = value; }

		public void SetFloat(string name, float value) { Put(name, value); }
		public void SetTexture(string name, Texture value) { Put(name, value); }
		public void SetTexture(int nameID, Texture value) { m_Values[nameID] = value; }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
		public void SetTextureOffset(string name, Vector2 value) { Put(name + "_ST_O", value); }
		public Vector2 GetTextureOffset(string name) { return Get(name + "_ST_O", Vector2.zero); }
		public void SetTextureScale(string name, Vector2 value) { Put(name + "_ST_S", value); }
		public void EnableKeyword(string keyword) { m_Keywords.Add(keyword); }
		public void DisableKeyword(string keyword) { m_Keywords.Remove(keyword); }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		internal Texture2D() : this(2, 2) { }
	}

	public sealed class Sprite : Object
	{
		private Texture2D m_Texture;

		public Texture2D texture { get { if (m_Texture == null) m_Texture = new Texture2D { name = name }; return m_Texture; } }
		public Rect rect { get; private set; } = new Rect(0f, 0f, 2f, 2f);
		public Vector2 pivot { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { m_Texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "Sprite" };
		}
	}

	public sealed class ParticleSystem : Component
	{
		/// <summary>The emission settings: a view onto the system, as in Unity.</summary>
		public struct EmissionModule
		{
			private readonly ParticleSystem m_System;

			internal EmissionModule(ParticleSystem system) { m_System = system; }

			public bool enabled { get { return m_System.m_Emitting; } set { m_System.m_Emitting = value; } }
		}

		private bool m_Emitting = true;

		public bool isPlaying { get; private set; }
		public float duration { get; set; } = 5f;
		public float startLifetime { get; set; } = 5f;
		public EmissionModule emission { get { return new EmissionModule(this); } }

		public void Play() { Play(true); }
		/// <summary>
		/// withChildren is ignored, and isPlaying stays true until Stop, whereas Unity clears it
		/// when a non-looping system finishes.
		/// </summary>
		public void Play(bool withChildren) { isPlaying = true; }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { isPlaying = false; }
	}
}
