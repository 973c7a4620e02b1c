/*
 * Drives the AVPro-backed video wrapper through real clip files, stepping the shared clock 1/60 s
 * per frame so expected positions can be worked out exactly. Loaded prepares the image collection
 * and starts a load; the tests then check playback, pausing, seeking, looping, the end of a clip,
 * the flip path through a render texture, a failed load and filename encoding.
 */
using System;
using System.IO;
using System.Threading;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using Xunit;

public class VideoTests {
	/// <summary> A 2 s, 64×48 clip at 30 frames a second, made once with ffmpeg. </summary>
	static readonly string clip = Path.Combine(AppContext.BaseDirectory, "data", "test clip.mp4");
	/// <summary> A 0.2 s, 32×24 clip, made the same way. </summary>
	static readonly string smallClip = Path.Combine(AppContext.BaseDirectory, "data", "small clip.mp4");

	/// <summary>
	/// Creates a BaseImageCollection object only when none exists yet, so repeated calls in one run
	/// don't add more.
	/// </summary>
	static VideoAVPRO Loaded(string filename, VideoBase.State state) {
		if (BaseImageCollection.Get() == null) new GameObject("images", typeof(BaseImageCollection));
		VideoAVPRO video = new VideoAVPRO { filename = filename };
		video.Load(state);
		return video;
	}

	static void Frames(int count) {
		for (int i = 0; i < count; i++) UnityHost.RunFrame(1f / 60f);
	}

	[Fact]
	public void AClipLoadsPlaysPausesSeeksRewindsLoopsAndEnds() {
		Material screen = new Material(Shader.Find("Unlit"));
		VideoAVPRO video = Loaded(clip, VideoBase.State.Playing);
		video.materials.Add(screen);
		Frames(1);
		Assert.Equal(VideoBase.LOADINGSTATE.LOADEDSUCCESS, video.loadingState);
		Assert.Equal((2f, 60), ((float)Math.Round(video.durationSeconds, 1), video.durationFrames));

		Frames(30);
		Assert.Equal(0.5f, video.timeSeconds, 2);
		// 30 steps of 1/60 s is 0.5 s, which at 30 frames a second is frame 15.
		Assert.Equal(15, video.timeFrames);
		video.Pause();
		Frames(30);
		Assert.Equal(0.5f, video.timeSeconds, 2);
		// Seek takes a fraction of the clip, as timeUnitless reads back the same 0.5.
		video.Seek(0.5f);
		Assert.Equal(0.5f, video.timeUnitless, 3);
		video.Rewind();
		Assert.Equal(0f, video.timeSeconds);

		video.loop = true;
		video.timeUnitless = 0.9f;
		video.Play();
		Assert.Same(video.texture, screen.mainTexture);
		Assert.Equal((64, 48), (video.texture.width, video.texture.height));
		Frames(30);
		// Starting at 0.9 of 2 s is 1.8 s; half a second later wraps past 2 s to about 0.3 s.
		Assert.InRange(video.timeSeconds, 0.25f, 0.35f);
		Assert.Equal(VideoBase.State.Playing, video.state);

		video.loop = false;
		video.Seek(0.9f);
		Frames(30);
		Assert.Equal(VideoBase.State.Paused, video.state);
		// From 1.8 s, 0.5 s runs past the end without looping, so playback pauses held at the
		// duration.
		Assert.Equal(video.durationSeconds, video.timeSeconds);

		video.Disable();
		Assert.Null(screen.mainTexture);
		video.Destroy();
	}

	[Fact]
	public void AFlippedFrameComesThroughARenderTextureOfItsSize() {
		// The flag is static, so it is reset in finally to keep later tests unflipped.
		MediaPlayer.requiresVerticalFlip = true;
		try {
			VideoAVPRO video = Loaded(clip, VideoBase.State.Paused);
			Material screen = new Material(Shader.Find("Unlit"));
			video.materials.Add(screen);
			Frames(1);
			RenderTexture flipped = Assert.IsType<RenderTexture>(video.texture);
			Assert.Equal((64, 48), (flipped.width, flipped.height));

			video.filename = smallClip;
			video.Load(VideoBase.State.Paused);
			Frames(1);
			RenderTexture reloaded = Assert.IsType<RenderTexture>(screen.mainTexture);
			Assert.Equal((32, 24, false), (reloaded.width, reloaded.height, reloaded.released));
			video.Destroy();
		} finally {
			MediaPlayer.requiresVerticalFlip = false;
		}
	}

	[Fact]
	public void AMissingFileFailsTheLoadAfterItsTimeout() {
		VideoAVPRO video = Loaded("/nonexistent/clip.mp4", VideoBase.State.Playing);
		// Polls at most 300 times at 100 ms, about 30 s, stopping as soon as loading leaves
		// LOADING.
		for (int i = 0; i < 300 && video.loadingState == VideoBase.LOADINGSTATE.LOADING; i++) {
			Thread.Sleep(100);
			Frames(1);
		}
		Assert.Equal(VideoBase.LOADINGSTATE.LOADFAILED, video.loadingState);
		// A failed load ends paused even though playing was requested.
		Assert.Equal(VideoBase.State.Paused, video.state);
	}

	[Fact]
	public void TheFilenameSetterEncodesAWebAddresssSpacesOnly() {
		// Only web addresses get their spaces encoded; local paths keep them.
		Assert.Equal("http://localhost/a%20clip.mp4", new VideoAVPRO { filename = "http://localhost/a clip.mp4" }.filename);
		Assert.Equal("/videos/a clip.mp4", new VideoAVPRO { filename = "/videos/a clip.mp4" }.filename);
	}
}
