// Stands in for Unity's static services: Application, Screen, Time, Debug, SystemInfo, Resources.
using System;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public static class Application
	{
		/// <summary>
		/// Settable and under the working folder here, while in Unity it is read-only and set per
		/// platform.
		/// </summary>
		public static string persistentDataPath { get; set; } = Path.Combine(Environment.CurrentDirectory, "save");
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;
		public static void OpenURL(string url) { EngineHost.Print("[OpenURL] " + url); }
		public static AsyncOperation LoadLevelAsync(int index) { return EngineHost.LoadLevel(index); }
	}

	public static class Screen
	{
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 1136;
	}

	public static class Time
	{
		public static float time { get { return (float)EngineHost.s_Time; } }
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Debug
	{
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
		public static void Log(object message) { EngineHost.Print("[Log] " + Text(message)); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { EngineHost.Print("[Warning] " + Text(message)); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { EngineHost.Print("[Error] " + Text(message)); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception)
		{
			string[] trace = (exception.StackTrace ?? "").Split('\n');
			LogError(exception.GetType().Name + ": " + exception.Message + " |" + string.Join(" |", trace, 0, Math.Min(3, trace.Length)).Replace("\r", ""));
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				uint h = 2166136261;
				foreach (char c in Environment.MachineName + "/" + Environment.UserName) h = (h ^ c) * 16777619;
				return h.ToString("x8") + "-whatif-device";
			}
		}
	}

	public static class Resources
	{
		/// <summary>
		/// Always returns null in this stub, while Unity returns the asset at that path under a
		/// Resources folder.
		/// </summary>
		public static Object Load(string path) { return null; }
	}
}
