// Stand-in for the Unity engine (not rebuilt): Application and UnityEngine.SceneManagement. Scenes are the
// ones the host registered (Host.RegisterScene), numbered in that order. A load asked during a frame
// happens at the end of that frame; an async one a few frames later.
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum RuntimePlatform { Android = 11 }

	public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		// Every log message, as the engine reports it.
		public static event LogCallback logMessageReceived;

		public static int targetFrameRate { get; set; } = -1;

		public static bool isPlaying { get { return true; } }
		public static string version { get { return "1.0"; } }
		// The game's device.
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static int loadedLevel { get { return Engine.activeScene != null ? Engine.activeScene.index : -1; } }
		public static string loadedLevelName { get { return Engine.activeScene != null ? Engine.activeScene.name : ""; } }

		public static void LoadLevel(string name) { SceneManager.LoadScene(name); }
		public static void LoadLevel(int index) { SceneManager.LoadScene(index); }
		public static void LoadLevelAdditive(string name) { SceneManager.LoadScene(name, LoadSceneMode.Additive); }
		public static AsyncOperation LoadLevelAsync(string name) { return SceneManager.LoadSceneAsync(name); }

		// Records that quitting was asked (Host.QuitRequested) and sends OnApplicationQuit.
		public static void Quit() { Engine.Quit(); }

		internal static void Log(string message, LogType type)
		{
			LogCallback handler = logMessageReceived;
			if (handler != null)
				handler(message, "", type);
		}

		internal static void Reset()
		{
			logMessageReceived = null;
			targetFrameRate = -1;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public static class SceneManager
	{
		public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single)
		{
			Engine.RequestLoad(Engine.FindScene(name), name, mode == LoadSceneMode.Additive, false);
		}

		public static void LoadScene(int index, LoadSceneMode mode = LoadSceneMode.Single)
		{
			Engine.RequestLoad(ByIndex(index), "#" + index, mode == LoadSceneMode.Additive, false);
		}

		public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single)
		{
			return Engine.RequestLoad(Engine.FindScene(name), name, mode == LoadSceneMode.Additive, true);
		}

		static Engine.SceneDef ByIndex(int index)
		{
			return index >= 0 && index < Engine.scenes.Count ? Engine.scenes[index] : null;
		}
	}
}
