// Stand-in for the Unity host's frame loop, Time and Debug. UnityHost.RunFrame is the
// stand-in-only call that runs one frame: the frame numbered, Update of every live MonoBehaviour,
// one step of each started coroutine, then Time advanced.
using System.Diagnostics;
using System.Linq;

namespace UnityEngine {
	public static class UnityHost {
		public static void RunFrame(float deltaTime = 1f / 60f) {
			Time.deltaTime = deltaTime;
			Time.frameCount++;
			MonoBehaviour[] behaviours = GameObject.live.ToArray().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray();
			foreach (MonoBehaviour b in behaviours) {
				if (b.enabled && !b.destroyed) MonoBehaviour.Call(b, "Update");
			}
			foreach (MonoBehaviour b in behaviours) {
				foreach (var routine in b.coroutines.ToArray()) {
					if (b.destroyed || !routine.MoveNext()) b.coroutines.Remove(routine);
				}
			}
			Time.time += deltaTime;
		}
	}

	public static class Time {
		private static readonly Stopwatch clock = Stopwatch.StartNew();
		public static float deltaTime = 1f / 60f;
		public static float time;
		public static int frameCount;
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
	}

	public static class Debug {
		public static void Log(object message) {
			System.Console.WriteLine(message);
		}

		public static void LogError(object message) {
			System.Console.Error.WriteLine(message);
		}
	}
}

namespace UnityEngine {
	public enum RuntimePlatform { WindowsPlayer, WindowsEditor, OSXPlayer, LinuxPlayer }

	public static class Application {
		/// <summary> The platform this runs on. </summary>
		public static RuntimePlatform platform {
			get {
				return System.OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
					: System.OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
			}
		}
	}
}
