using UnityEngine;
using Xunit;

public class UnityScriptsTests {
	[Fact]
	public void SyncRotationCopiesMaskedAnglesOfASourceCreatedLate() {
		SyncRotation follower = new GameObject("follower", typeof(SyncRotation)).GetComponent<SyncRotation>();
		follower.getRotationFromName = "late source";
		follower.syncAxis = new Vector3(1, 0, 0.5f);
		UnityHost.RunFrame();
		// A frame with no object of that name leaves the source unresolved without throwing.
		Assert.Null(follower.getRotationFromTransform);

		GameObject source = new GameObject("late source");
		source.transform.localEulerAngles = new Vector3(10, 20, 30);
		UnityHost.RunFrame();
		UnityHost.RunFrame();
		// Each angle is scaled by its syncAxis component: (10·1, 20·0, 30·0.5) gives (10, 0, 15).
		Assert.Equal(new Vector3(10, 0, 15), follower.transform.localEulerAngles);
	}

	[Fact]
	public void TexturesAreReusedAtTheSameSizeAndRebuiltWithTheirSettingsOnAResize() {
		RenderTexture texture = null;
		RenderTextureSettings settings = new RenderTextureSettings { width = 64, height = 32, antiAliasing = 4, anisoLevel = 8, filterMode = FilterMode.Trilinear, wrapMode = TextureWrapMode.Repeat, mipmap = true };
		OmnityUnity.CreateTextureIfNeeded(ref texture, settings);
		RenderTexture first = texture;
		OmnityUnity.CreateTextureIfNeeded(ref texture, settings);
		// Unchanged settings must hand back the very same texture object.
		Assert.Same(first, texture);

		settings.width = 128;
		OmnityUnity.CreateTextureIfNeeded(ref texture, settings);
		Assert.NotSame(first, texture);
		// A resize releases the old texture, and the new one carries every other setting over.
		Assert.True(first.released);
		Assert.Equal(128, texture.width);
		Assert.Equal(4, texture.antiAliasing);
		Assert.Equal(8, texture.anisoLevel);
		Assert.Equal(FilterMode.Trilinear, texture.filterMode);
		Assert.True(texture.useMipMap);

		RenderTexture copy = null;
		OmnityUnity.CreateTextureIfNeeded(ref copy, texture);
		Assert.Equal((texture.width, texture.height, texture.antiAliasing, texture.wrapMode), (copy.width, copy.height, copy.antiAliasing, copy.wrapMode));
		OmnityUnity.DestroyTexture(ref copy);
		Assert.Null(copy);

		Material flip = null;
		OmnityUnity.CreateShaderIfNeeded(ref flip, "VideoFlipShader");
		Material kept = flip;
		OmnityUnity.CreateShaderIfNeeded(ref flip, "Unlit");
		// An existing material is kept even when a different shader name is asked for, so its
		// shader stays VideoFlipShader.
		Assert.Same(kept, flip);
		Assert.Equal("VideoFlipShader", flip.shader.name);
		OmnityUnity.DestroyShader(ref flip);
		Assert.Null(flip);
	}

	[Fact]
	public void SetBoundsToInfinityReachesAGrandchild() {
		GameObject root = new GameObject("root");
		GameObject child = new GameObject("child");
		GameObject grandchild = new GameObject("grandchild", typeof(MeshFilter));
		child.transform.parent = root.transform;
		grandchild.transform.parent = child.transform;
		grandchild.GetComponent<MeshFilter>().mesh = new Mesh();
		UnityTools.SetBoundsToInfinity(root);
		// The mesh two levels down still gets the 1E18 size, so the helper goes past direct
		// children.
		Assert.Equal(1E18f, grandchild.GetComponent<MeshFilter>().mesh.bounds.size.x);
	}
}
