/// <summary>
/// The size, format and sampling settings that a render texture is created with.
/// </summary>
public class RenderTextureSettings
{
	public int width = 1024;
	public int height = 1024;
	public int depth = 24;
	public UnityEngine.RenderTextureFormat myRenderTextureFormat = UnityEngine.RenderTextureFormat.ARGB32;
	public bool mipmap = false;
	public int antiAliasing = 1;
	public UnityEngine.TextureWrapMode wrapMode = UnityEngine.TextureWrapMode.Clamp;
	public float mipMapBias = 0;
	public int anisoLevel = 1;
	public UnityEngine.FilterMode filterMode = UnityEngine.FilterMode.Bilinear;
}
