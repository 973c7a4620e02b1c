// Stand-in for Unity's rendering objects (Mesh, MeshFilter, Material, Shader, RenderTexture):
// plain data holders for what the renderer would consume; nothing is drawn.
namespace UnityEngine {
	public enum MeshTopology { Triangles, Lines, Points }

	public class Mesh : Object {
		public Bounds bounds;
		public Vector3[] vertices;
		public Color[] colors;
		public int[] indices;
		public MeshTopology topology;

		public void SetIndices(int[] indices, MeshTopology topology, int submesh) {
			this.indices = indices;
			this.topology = topology;
		}
	}

	public class MeshRenderer : Component {
		public bool enabled = true;
		public Material material;
	}

	public class MeshFilter : Component {
		public Mesh mesh;
	}

	public class Shader : Object {
		/// <summary> A shader of that name; there is no renderer, so every name is found. </summary>
		public static Shader Find(string name) {
			return new Shader { name = name };
		}
	}

	public class Material : Object {
		public Shader shader;
		public Texture mainTexture;

		public Material(Shader shader) {
			this.shader = shader;
		}
	}

	public enum RenderTextureFormat { ARGB32, Depth, ARGBHalf, ARGBFloat, Default }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum FilterMode { Point, Bilinear, Trilinear }

	public class Texture : Object {
		public int width, height;
		public TextureWrapMode wrapMode;
		public float mipMapBias;
		public int anisoLevel = 1;
		public FilterMode filterMode = FilterMode.Bilinear;
	}

	public class RenderTexture : Texture {
		public int depth;
		public RenderTextureFormat format;
		public bool useMipMap;
		public int antiAliasing = 1;
		public bool released;

		/// <summary> The render target; there is no renderer, so nothing draws into it. </summary>
		public static RenderTexture active;

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default) {
			this.width = width;
			this.height = height;
			this.depth = depth;
			this.format = format;
		}

		public void Release() {
			released = true;
		}
	}
}

namespace UnityEngine {
	public static class Graphics {
		/// <summary> Copies nothing: there is no renderer. The target becomes the active one. </summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat) {
			RenderTexture.active = dest;
		}
	}
}
