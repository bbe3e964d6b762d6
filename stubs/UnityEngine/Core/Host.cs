// Stand-in for the Unity engine (not rebuilt). This file is the HOST'S PART: what the engine itself would
// do around the game's scripts (load scenes, run frames, deserialize fields, hold assets, read devices).
// Tests and the example program drive the engine only through it.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		// A fresh engine: no objects, no scenes, PlayerPrefs and resources cleared, clock at 0, Input cleared,
		// Random seeded with 0. Objects still alive get OnDisable and OnDestroy first.
		public static void Reset()
		{
			Engine.Reset();
			Time.Reset();
			UnityEngine.Input.Reset();
			PlayerPrefs.DeleteAll();
			Resources.assets.Clear();
			LayerMask.Reset();
			Random.InitState(0);
			Application.Reset();
			Physics2D.ResetIgnoredLayers();
		}

		// The code that builds the scene when it is loaded; scenes are numbered in registration order.
		public static void RegisterScene(string name, Action build)
		{
			Engine.scenes.Add(new Engine.SceneDef { name = name, build = build, index = Engine.scenes.Count });
		}

		// Loads the scene now, as the engine does at start: objects not kept by DontDestroyOnLoad are dropped,
		// the scene is built, then its scripts get Awake and OnEnable in build order.
		public static void LoadScene(string name)
		{
			Engine.SceneDef scene = Engine.FindScene(name);
			if (scene == null)
				throw new ArgumentException("No scene registered as '" + name + "'.");
			Engine.LoadNow(scene, false);
		}

		// Every scene load in order (single and additive), by name.
		public static List<string> SceneLog { get { return Engine.sceneLog; } }

		// Whether Application.Quit was called.
		public static bool QuitRequested { get { return Engine.quitRequested; } }

		// One frame of 1/60 s real time.
		public static void Frame() { Engine.Frame(); }

		public static void Frames(int n)
		{
			for (int i = 0; i < n; i++)
				Engine.Frame();
		}

		// As many frames as cover s seconds of real time.
		public static void RunSeconds(float s) { Frames((int)Math.Ceiling(s * 60.0 - 1e-6)); }

		// Sets a field (private ones included, inherited ones too) as the engine does when it loads a scene.
		public static void SetField(object target, string field, object value)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(field, flags);
				if (f == null)
					continue;
				Type ft = f.FieldType;
				if (value != null && !ft.IsInstanceOfType(value))
					value = ft.IsEnum ? Enum.ToObject(ft, value) : Convert.ChangeType(value, ft);
				f.SetValue(target, value);
				return;
			}
			throw new ArgumentException("No field '" + field + "' on " + target.GetType().Name + ".");
		}

		// An asset object kept outside the scenes (no life cycle, survives loads), for Instantiate and Resources.
		public static GameObject Prefab(Func<GameObject> build)
		{
			Engine.prefabDepth++;
			try
			{
				return build();
			}
			finally
			{
				Engine.prefabDepth--;
			}
		}

		// What Resources.Load(path) returns.
		public static void RegisterResource(string path, Object asset) { Resources.assets[path] = asset; }

		// The devices: what the player presses and touches, read by UnityEngine.Input from the next frame on.
		public static class Input
		{
			public static void SetAxis(string name, float value) { UnityEngine.Input.SetAxis(name, value); }
			public static void SetButton(string name, bool down) { UnityEngine.Input.SetButton(name, down); }
			public static void SetKey(KeyCode key, bool down) { UnityEngine.Input.SetKey(key, down); }
			public static void SetMouse(Vector3 position, int button, bool down) { UnityEngine.Input.SetMouse(position, button, down); }
			public static void SetTouches(params Touch[] touches) { UnityEngine.Input.SetTouches(touches); }
		}
	}
}
