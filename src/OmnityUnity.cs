/// <summary>
/// Creates, resizes and destroys Unity materials and render textures held in caller fields passed
/// by ref, so each helper can replace or clear the caller's reference directly. Textures are
/// rebuilt only when missing or when width or height differ, and the richer overloads then apply
/// sampling settings to the new texture, either given one by one or copied from a template texture
/// or settings object.
/// </summary>
internal static class OmnityUnity
{
	public static void DestroyGameObject<T>(ref T obj) where T : UnityEngine.Object
	{
		// Nulling the ref after Destroy lets later null checks by the caller, and by the Create
		// helpers, treat the slot as empty.
		if (obj != null)
		{
			UnityEngine.Object.Destroy(obj);
			obj = null;
		}
	}

	public static void CreateShaderIfNeeded(ref UnityEngine.Material shader, string name)
	{
		if (shader == null)
		{
			shader = new UnityEngine.Material(UnityEngine.Shader.Find(name));
		}
	}

	public static void DestroyShader(ref UnityEngine.Material shader)
	{
		DestroyGameObject<UnityEngine.Material>(ref shader);
	}

	public static void CreateTextureIfNeeded(ref UnityEngine.RenderTexture texture, int width, int height, int depth, UnityEngine.RenderTextureFormat format)
	{
		// Depth and format are not compared, so a texture of the right size is kept even if either
		// differs; for example, an existing 512 by 512 texture requested again at 512 by 512 with
		// another format is returned unchanged.
		if (texture == null || width != texture.width || height != texture.height)
		{
			DestroyTexture(ref texture);
			texture = new UnityEngine.RenderTexture(width, height, depth, format);
		}
	}

	public static void CreateTextureIfNeeded(ref UnityEngine.RenderTexture texture, int width, int height, int depth, UnityEngine.RenderTextureFormat format, bool useMipMap, int antiAliasing, UnityEngine.TextureWrapMode wrapMode, float mipMapBias, int anisoLevel, UnityEngine.FilterMode filterMode)
	{
		// Captured before the call below, because that call fills the field and resizes it, which
		// would hide that this is a fresh or rebuilt texture.
		bool needRebuild = texture == null || width != texture.width || height != texture.height;
		CreateTextureIfNeeded(ref texture, width, height, depth, format);

		// Sampling settings are applied to every texture created here, from null or by a resize
		// rebuild.
		if (texture != null && needRebuild)
		{
			texture.useMipMap = useMipMap;
			OmnityPlatformDefines.SetAntiAliasing(texture, antiAliasing);
			texture.wrapMode = wrapMode;
			texture.mipMapBias = mipMapBias;
			texture.anisoLevel = anisoLevel;
			texture.filterMode = filterMode;
		}
	}

	//Create based on a template
	public static void CreateTextureIfNeeded(ref UnityEngine.RenderTexture texture,
												UnityEngine.RenderTexture templateTexture)
	{
		// The template must be non-null; its size, depth, format and sampling settings are all
		// copied.
		CreateTextureIfNeeded(ref texture, templateTexture.width, templateTexture.height, templateTexture.depth, templateTexture.format, templateTexture.useMipMap, templateTexture.antiAliasing, templateTexture.wrapMode, templateTexture.mipMapBias, templateTexture.anisoLevel, templateTexture.filterMode);
	}

	public static void CreateTextureIfNeeded(ref UnityEngine.RenderTexture texture, RenderTextureSettings templateSettings)
	{
		CreateTextureIfNeeded(ref texture, templateSettings.width, templateSettings.height, templateSettings.depth, templateSettings.myRenderTextureFormat, templateSettings.mipmap, (int)templateSettings.antiAliasing, templateSettings.wrapMode, templateSettings.mipMapBias, templateSettings.anisoLevel, templateSettings.filterMode);
	}

	public static void DestroyTexture(ref UnityEngine.RenderTexture texture)
	{
		if (texture != null)
		{
			// Release frees the texture's hardware resources before the object itself is
			// destroyed.
			texture.Release();
			DestroyGameObject<UnityEngine.RenderTexture>(ref texture);
		}
	}
}
