// Stand-in for the AVPro Video plug-in's player (RenderHeads.Media.AVProVideo): no decoder. It
// reads a file's duration and frame size with TagLibSharp, becomes ready on its next Update after
// the open, runs a clock with the host's frames while playing, loops or raises FinishedPlaying at
// the end, and gives a blank frame-sized texture. Only the members that the project calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RenderHeads.Media.AVProVideo {
	public enum ErrorCode { None, LoadFailed }

	public class MediaPlayerEvent {
		public enum EventType { ReadyToPlay, Started, FinishedPlaying, Error }

		private readonly List<Action<MediaPlayer, EventType, ErrorCode>> listeners = new List<Action<MediaPlayer, EventType, ErrorCode>>();

		public void AddListener(Action<MediaPlayer, EventType, ErrorCode> listener) {
			listeners.Add(listener);
		}

		internal void Invoke(MediaPlayer player, EventType type, ErrorCode error) {
			foreach (var listener in listeners.ToArray()) listener(player, type, error);
		}
	}

	public interface IMediaControl {
		bool CanPlay();
		float GetCurrentTimeMs();
		void Seek(float timeMs);
		void SetLooping(bool looping);
		void SetVolume(float volume);
	}

	public interface IMediaProducer {
		Texture GetTexture(int index);
		bool RequiresVerticalFlip();
	}

	public interface IMediaInfo {
		float GetDurationMs();
	}

	public class MediaPlayer : MonoBehaviour, IMediaControl, IMediaProducer, IMediaInfo {
		public enum FileLocation { AbsolutePathOrURL }

		/// <summary> The stand-in's setting: whether the decoded frames come upside down. </summary>
		public static bool requiresVerticalFlip;

		public FileLocation m_VideoLocation;
		public bool m_AutoOpen = true;
		public bool m_AutoStart = true;
		public readonly MediaPlayerEvent Events = new MediaPlayerEvent();

		private bool opening, autoPlayOnOpen, canPlay, playing, looping;
		private float durationMs, volume = 1f;
		private double timeMs;
		private Texture frame;

		public IMediaControl Control { get { return this; } }
		public IMediaProducer TextureProducer { get { return this; } }
		public IMediaInfo Info { get { return this; } }

		/// <summary>
		/// location is ignored and path is read as a local file after unescaping; the plug-in's
		/// player resolves the path by the location it is given.
		/// </summary>
		public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay) {
			CloseVideo();
			try {
				using (TagLib.File file = TagLib.File.Create(Uri.UnescapeDataString(path))) {
					durationMs = (float)file.Properties.Duration.TotalMilliseconds;
					frame = new Texture { width = file.Properties.VideoWidth, height = file.Properties.VideoHeight };
				}
			} catch (Exception) {
				Events.Invoke(this, MediaPlayerEvent.EventType.Error, ErrorCode.LoadFailed);
				return false;
			}
			opening = true;
			autoPlayOnOpen = autoPlay;
			return true;
		}

		public void CloseVideo() {
			opening = canPlay = playing = false;
			timeMs = durationMs = 0f;
			frame = null;
		}

		public void Play() {
			if (!canPlay) return;
			playing = true;
			Events.Invoke(this, MediaPlayerEvent.EventType.Started, ErrorCode.None);
		}

		public void Pause() {
			playing = false;
		}

		public void Rewind(bool pause) {
			timeMs = 0f;
			if (pause) Pause();
		}

		void Update() {
			if (opening) {
				opening = false;
				canPlay = true;
				Events.Invoke(this, MediaPlayerEvent.EventType.ReadyToPlay, ErrorCode.None);
				if (autoPlayOnOpen) Play();
				return;
			}
			if (!playing) return;
			timeMs += Time.deltaTime * 1000.0;
			if (timeMs < durationMs) return;
			if (looping) {
				timeMs %= durationMs;
			} else {
				timeMs = durationMs;
				playing = false;
				Events.Invoke(this, MediaPlayerEvent.EventType.FinishedPlaying, ErrorCode.None);
			}
		}

		bool IMediaControl.CanPlay() { return canPlay; }
		float IMediaControl.GetCurrentTimeMs() { return (float)timeMs; }
		void IMediaControl.Seek(float ms) { timeMs = Math.Clamp(ms, 0f, durationMs); }
		void IMediaControl.SetLooping(bool value) { looping = value; }
		/// <summary>
		/// The volume is only stored and changes nothing, since no audio plays here; the plug-in's
		/// player applies it to playback.
		/// </summary>
		void IMediaControl.SetVolume(float value) { volume = value; }
		Texture IMediaProducer.GetTexture(int index) { return frame; }
		bool IMediaProducer.RequiresVerticalFlip() { return requiresVerticalFlip; }
		float IMediaInfo.GetDurationMs() { return durationMs; }
	}
}
