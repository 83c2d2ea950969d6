// Stand-in for the engine's rendering objects: materials as property bags, shaders by name, meshes, renderers, GL, Gizmos and Graphics (no drawing).
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		internal Shader(string shaderName)
		{
			name = shaderName;
		}

		internal static void Defaults()
		{
			s_Shaders.Clear();
		}

		/// <summary>
		/// Every name resolves to one shader of that name.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader shader;
			if (!s_Shaders.TryGetValue(name, out shader))
			{
				shader = new Shader(name);
				s_Shaders[name] = shader;
			}
			return shader;
		}

		public static void SetGlobalFloat(string propertyName, float value)
		{
		}

		public static void SetGlobalVector(string propertyName, Vector4 vec)
		{
		}

		public static void SetGlobalMatrix(string propertyName, Matrix4x4 mat)
		{
		}
	}

	/// <summary>
	/// A shader and its property values: each Get returns what the matching Set stored.
	/// </summary>
	public class Material : Object
	{
		const string MAIN_TEXTURE = "_MainTex";
		const string MAIN_COLOR = "_Color";

		Shader m_Shader;
		readonly Dictionary<string, object> m_Properties = new Dictionary<string, object>();

		/// <summary>
		/// The renderer whose .material made this copy, so that it is not copied again.
		/// </summary>
		internal Renderer m_InstanceOwner;

		public Material(Shader shader)
		{
			m_Shader = shader;
		}

		public Material(Material source)
		{
			m_Shader = source.m_Shader;
			m_Properties = new Dictionary<string, object>(source.m_Properties);
			name = source.name;
		}

		/// <summary>
		/// A material from shader source text; the shader takes the name the source declares.
		/// </summary>
		public Material(string contents)
		{
			Match match = Regex.Match(contents, "Shader\\s*\"([^\"]*)\"");
			m_Shader = new Shader(match.Success ? match.Groups[1].Value : string.Empty);
		}

		public Shader shader
		{
			get { return m_Shader; }
			set { m_Shader = value; }
		}

		public Color color
		{
			get { return GetColor(MAIN_COLOR); }
			set { SetColor(MAIN_COLOR, value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture(MAIN_TEXTURE); }
			set { SetTexture(MAIN_TEXTURE, value); }
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			m_Properties[propertyName] = texture;
		}

		public Texture GetTexture(string propertyName)
		{
			return Get<Texture>(propertyName, null);
		}

		public void SetColor(string propertyName, Color color)
		{
			m_Properties[propertyName] = color;
		}

		public Color GetColor(string propertyName)
		{
			return Get<Color>(propertyName, new Color(0f, 0f, 0f, 0f));
		}

		public void SetFloat(string propertyName, float value)
		{
			m_Properties[propertyName] = value;
		}

		public void SetVector(string propertyName, Vector4 vector)
		{
			m_Properties[propertyName] = vector;
		}

		public void SetMatrix(string propertyName, Matrix4x4 matrix)
		{
			m_Properties[propertyName] = matrix;
		}

		public void EnableKeyword(string keyword)
		{
		}

		public void DisableKeyword(string keyword)
		{
		}

		/// <summary>
		/// Activates a pass for GL drawing; nothing is drawn here.
		/// </summary>
		public bool SetPass(int pass)
		{
			return true;
		}

		T Get<T>(string propertyName, T fallback)
		{
			object value;
			return m_Properties.TryGetValue(propertyName, out value) && value is T ? (T)value : fallback;
		}
	}

	public class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];

		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set { m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
		}

		public Vector3[] normals { get; set; }
		public Vector4[] tangents { get; set; }
		public int[] triangles { get; set; }
		public Vector2[] uv { get; set; }
		public Vector2[] uv2 { get; set; }
		public Bounds bounds { get; set; }

		/// <summary>
		/// Sets bounds to the box around the vertices.
		/// </summary>
		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0)
			{
				bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			var result = new Bounds(m_Vertices[0], Vector3.zero);
			for (int i = 1; i < m_Vertices.Length; i++)
			{
				result.Encapsulate(m_Vertices[i]);
			}
			bounds = result;
		}

		public void MarkDynamic()
		{
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];
		bool m_BoundsSet;
		Bounds m_Bounds;

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				var materials = m_Materials.Length > 0 ? (Material[])m_Materials.Clone() : new Material[1];
				materials[0] = value;
				m_Materials = materials;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
		}

		/// <summary>
		/// This renderer's own copy of its first material, made on first access, as the engine does.
		/// </summary>
		public Material material
		{
			get
			{
				Instance();
				return sharedMaterial;
			}
			set
			{
				if (value != null)
				{
					value.m_InstanceOwner = this;
				}
				sharedMaterial = value;
			}
		}

		public Material[] materials
		{
			get
			{
				Instance();
				return sharedMaterials;
			}
			set
			{
				foreach (var m in value)
				{
					if (m != null)
					{
						m.m_InstanceOwner = this;
					}
				}
				sharedMaterials = value;
			}
		}

		/// <summary>
		/// World bounds: the MeshFilter's mesh bounds through localToWorldMatrix, unless set.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				if (m_BoundsSet)
				{
					return m_Bounds;
				}
				var filter = GetComponent<MeshFilter>();
				var mesh = filter != null ? filter.mesh : null;
				if (mesh == null)
				{
					return new Bounds(transform.position, Vector3.zero);
				}
				Bounds local = mesh.bounds;
				Matrix4x4 matrix = transform.localToWorldMatrix;
				Vector3 min = local.min;
				Vector3 max = local.max;
				var world = new Bounds(matrix.MultiplyPoint(min), Vector3.zero);
				for (int i = 1; i < 8; i++)
				{
					var corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
					world.Encapsulate(matrix.MultiplyPoint(corner));
				}
				return world;
			}
			set
			{
				m_Bounds = value;
				m_BoundsSet = true;
			}
		}

		public Matrix4x4 localToWorldMatrix
		{
			get { return transform.localToWorldMatrix; }
		}

		void Instance()
		{
			Material[] materials = null;
			for (int i = 0; i < m_Materials.Length; i++)
			{
				Material shared = m_Materials[i];
				if (shared != null && shared.m_InstanceOwner != this)
				{
					materials = materials ?? (Material[])m_Materials.Clone();
					var copy = new Material(shared);
					copy.name = shared.name + " (Instance)";
					copy.m_InstanceOwner = this;
					materials[i] = copy;
				}
			}
			if (materials != null)
			{
				m_Materials = materials;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class LODGroup : Component
	{
		public void ForceLOD(int index)
		{
		}
	}

	/// <summary>
	/// Immediate-mode drawing; nothing is drawn.
	/// </summary>
	public sealed class GL
	{
		public const int LINES = 1;
		public const int QUADS = 7;

		public static void PushMatrix()
		{
		}

		public static void PopMatrix()
		{
		}

		public static void LoadOrtho()
		{
		}

		public static void LoadIdentity()
		{
		}

		public static void InvalidateState()
		{
		}

		public static void Begin(int mode)
		{
		}

		public static void End()
		{
		}

		public static void Vertex3(float x, float y, float z)
		{
		}

		public static void Vertex(Vector3 v)
		{
		}

		public static void Color(Color c)
		{
		}

		public static void Viewport(Rect pixelRect)
		{
		}
	}

	/// <summary>
	/// Editor scene-view drawing; nothing is drawn.
	/// </summary>
	public sealed class Gizmos
	{
		public static Color color { get; set; }

		public static void DrawSphere(Vector3 center, float radius)
		{
		}

		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}
	}

	/// <summary>
	/// A render target's colour or depth surface: here just the RenderTexture it belongs to.
	/// </summary>
	public struct RenderBuffer
	{
		internal RenderTexture m_Target;
	}

	public class Graphics
	{
		public static RenderBuffer activeColorBuffer
		{
			get { return new RenderBuffer { m_Target = RenderTexture.active }; }
		}

		public static RenderBuffer activeDepthBuffer
		{
			get { return new RenderBuffer { m_Target = RenderTexture.active }; }
		}

		public static void SetRenderTarget(RenderTexture rt)
		{
			RenderTexture.active = rt;
		}

		public static void SetRenderTarget(RenderBuffer colorBuffer, RenderBuffer depthBuffer)
		{
			RenderTexture.active = colorBuffer.m_Target;
		}

		public static void Blit(Texture source, RenderTexture dest)
		{
			Blit(source, dest, null, -1);
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
			Blit(source, dest, mat, -1);
		}

		/// <summary>
		/// Copies the source pixels, scaled to the target size, when the source has any; the
		/// material's effect is not applied. The target becomes the active one.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
		{
			RenderTexture.active = dest;
			Color[] from = source != null ? source.Pixels(false) : null;
			if (from == null || dest == null || source == dest)
			{
				return;
			}
			Color[] to = dest.Pixels(true);
			int w = dest.width;
			int h = dest.height;
			for (int y = 0; y < h; y++)
			{
				int sy = y * source.height / h;
				for (int x = 0; x < w; x++)
				{
					to[x + y * w] = from[x * source.width / w + sy * source.width];
				}
			}
		}
	}
}
