// Stand-in for UnityEngine's Application, Time, AsyncOperation, Debug, SystemInfo, Screen, SleepTimeout, LayerMask
// and the attributes that src puts on fields and classes, and the device's clock.
using System;
using System.Globalization;
using System.IO;
using HarmonyLib;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's Application, Time, Debug, Screen and related types, passing scene loads,
	/// log lines and quitting to Engine; the first read of persistentDataPath also starts
	/// DeviceClock, whose Harmony postfix on DateTime.UtcNow moves the clock ahead with the
	/// simulated time.
	/// </summary>
	public delegate void LogCallback(string condition, string stackTrace, LogType type);
	public enum LogType { Error, Assert, Warning, Log, Exception }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { English = 10, Korean = 23, Unknown = 42 }
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	public static class Application
	{
		internal static string dataPath;

		public static string loadedLevelName => Engine.loadedLevelName;
		public static int loadedLevel => Engine.loadedLevel;
		/// <summary>Loads take effect at the end of the frame.</summary>
		public static void LoadLevel(string name) => Engine.RequestLoad(Engine.SceneIndex(name), false);
		public static void LoadLevel(int index) => Engine.RequestLoad(index, false);
		public static AsyncOperation LoadLevelAsync(string name) => Engine.RequestLoad(Engine.SceneIndex(name), false);
		public static AsyncOperation LoadLevelAsync(int index) => Engine.RequestLoad(index, false);
		public static AsyncOperation LoadLevelAdditiveAsync(string name) => Engine.RequestLoad(Engine.SceneIndex(name), true);

		/// <summary>The folder that GAME_DATA_DIR names (created if missing); a folder under the temp path if unset.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null)
				{
					string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
					if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "game-data");
					Directory.CreateDirectory(dir);
					dataPath = dir;
					DeviceClock.Start();
				}
				return dataPath;
			}
		}
		/// <summary>
		/// Fixed to a local network in this stub; Unity reports the device's actual reachability.
		/// </summary>
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static int targetFrameRate { get; set; } = -1;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;

		/// <summary>
		/// Writes the link to the console, where Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
		public static void Quit() => Engine.quit = true;
		public static void RegisterLogCallback(LogCallback handler) => Engine.logCallback = handler;
	}

	public class AsyncOperation : YieldInstruction, IEngineWait
	{
		public bool isDone { get; internal set; }
		bool IEngineWait.KeepWaiting => !isDone;
	}

	/// <summary>The simulated clock: every frame is 1/60 s (times timeScale for the scaled values).</summary>
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; internal set; }
	}

	/// <summary>The device's clock, as DateTime.UtcNow (and Now) read it: the real clock, plus the time the simulated
	/// clock has run ahead of it since the start, plus what the last run in the same save folder had run ahead
	/// (kept in clock.txt there on every PlayerPrefs.Save), so that a restart goes on where that run's clock stood.</summary>
	static class DeviceClock
	{
		static DateTime realStart;
		static TimeSpan carried;
		static bool started;

		static DeviceClock() => new Harmony("DeviceClock").Patch(AccessTools.PropertyGetter(typeof(DateTime), nameof(DateTime.UtcNow)),
			postfix: new HarmonyMethod(typeof(DeviceClock), nameof(AddTimeAhead)));

		static string FilePath => Path.Combine(Application.persistentDataPath, "clock.txt");

		/// <summary>Called once the save folder is known (Application.persistentDataPath is set).</summary>
		internal static void Start()
		{
			started = false;
			realStart = DateTime.UtcNow;
			carried = File.Exists(FilePath) && DateTime.TryParse(File.ReadAllText(FilePath), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTime last)
				&& last > realStart ? last - realStart : TimeSpan.Zero;
			started = true;
		}

		internal static void Save() => File.WriteAllText(FilePath, DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture));

		static void AddTimeAhead(ref DateTime __result)
		{
			if (!started) return;
			TimeSpan ahead = TimeSpan.FromSeconds(Time.realtimeSinceStartup) - (__result - realStart);
			__result += carried + (ahead > TimeSpan.Zero ? ahead : TimeSpan.Zero);
		}
	}

	public static class Debug
	{
		/// <summary>
		/// Always true in this stub, where Unity reports false in a release build.
		/// </summary>
		public static bool isDebugBuild => true;
		public static void Log(object message) => Write(message, LogType.Log);
		public static void Log(object message, Object context) => Write(message, LogType.Log);
		public static void LogWarning(object message) => Write(message, LogType.Warning);
		public static void LogWarning(object message, Object context) => Write(message, LogType.Warning);
		public static void LogError(object message) => Write(message, LogType.Error);
		public static void LogError(object message, Object context) => Write(message, LogType.Error);
		public static void LogException(Exception exception) => Engine.Report(exception);
		/// <summary>
		/// Does nothing in this stub; in the Unity editor it pauses play mode.
		/// </summary>
		public static void Break() { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
		static void Write(object message, LogType type) => Engine.Report(message?.ToString() ?? "Null", "", type);
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier => "standalone-device";
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 in this stub, where Unity reports the real screen's size in pixels.
		/// </summary>
		public static int width => 1280;
		public static int height => 720;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public struct LayerMask
	{
		static readonly string[] names = new string[32];
		static LayerMask()
		{
			names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
			names[8] = "2DGUI"; names[9] = "Ally"; names[10] = "IgnoreAllyCollision"; names[11] = "Minimap";
			names[12] = "Minimap_Ally"; names[13] = "ParticleAnim"; names[14] = "Enemy"; names[15] = "Obstacles";
		}
		public int value;
		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };
		/// <summary>-1 for a name that is not in the table.</summary>
		public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
		public static string LayerToName(int layer) => layer >= 0 && layer < names.Length ? names[layer] ?? "" : "";
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type type;
		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}
}
