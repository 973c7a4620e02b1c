/// <summary>
/// Platform-specific settings for render textures.
/// </summary>
public static class OmnityPlatformDefines
{
	public static void SetAntiAliasing(UnityEngine.RenderTexture texture, int antiAliasing)
	{
		texture.antiAliasing = antiAliasing;
	}
}
