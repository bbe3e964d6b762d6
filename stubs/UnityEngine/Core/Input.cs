// Stand-in for the Unity engine (not rebuilt): Input, fed by the host (Host.Input). A press or release
// set between frames is reported by GetXDown / GetXUp during the next frame only.
using System.Collections.Generic;

namespace UnityEngine
{
	// Only counted (Input.touchCount).
	public struct Touch
	{
	}

	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		internal sealed class Switch
		{
			public bool held;
			public int downFrame = -1, upFrame = -1;

			public void Set(bool down)
			{
				if (held == down)
					return;
				held = down;
				if (down)
					downFrame = Time.s_FrameCount + 1;
				else
					upFrame = Time.s_FrameCount + 1;
			}
		}

		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly Dictionary<string, Switch> buttons = new Dictionary<string, Switch>();
		static readonly Dictionary<KeyCode, Switch> keys = new Dictionary<KeyCode, Switch>();
		static readonly Switch[] mouse = { new Switch(), new Switch(), new Switch() };
		static Vector3 s_MousePosition;
		static Touch[] s_Touches = new Touch[0];

		/// <summary>
		/// An axis name never set gives 0 here, where Unity throws an ArgumentException for an axis
		/// that is not set up. GetAxisRaw returns that same value, not Unity's unsmoothed one.
		/// </summary>
		public static float GetAxis(string axisName) { float v; axes.TryGetValue(axisName, out v); return v; }
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

		/// <summary>
		/// A button name never set reports false here instead of throwing as Unity does.
		/// </summary>
		public static bool GetButtonDown(string buttonName) { Switch s; return buttons.TryGetValue(buttonName, out s) && s.downFrame == Time.s_FrameCount; }
		public static bool GetButtonUp(string buttonName) { Switch s; return buttons.TryGetValue(buttonName, out s) && s.upFrame == Time.s_FrameCount; }

		public static bool GetKey(KeyCode key) { Switch s; return keys.TryGetValue(key, out s) && s.held; }

		public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && mouse[button].downFrame == Time.s_FrameCount; }
		public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && mouse[button].upFrame == Time.s_FrameCount; }

		public static Vector3 mousePosition { get { return s_MousePosition; } }
		public static int touchCount { get { return s_Touches.Length; } }

		static Switch Get<K>(Dictionary<K, Switch> d, K key)
		{
			Switch s;
			if (!d.TryGetValue(key, out s))
				d[key] = s = new Switch();
			return s;
		}

		internal static void SetAxis(string name, float value) { axes[name] = value; }
		internal static void SetButton(string name, bool down) { Get(buttons, name).Set(down); }
		internal static void SetKey(KeyCode key, bool down) { Get(keys, key).Set(down); }
		internal static void SetTouches(Touch[] touches) { s_Touches = touches ?? new Touch[0]; }

		internal static void SetMouse(Vector3 position, int button, bool down)
		{
			s_MousePosition = position;
			if (button >= 0 && button < 3)
				mouse[button].Set(down);
		}

		internal static void Reset()
		{
			axes.Clear();
			buttons.Clear();
			keys.Clear();
			for (int i = 0; i < mouse.Length; i++)
				mouse[i] = new Switch();
			s_MousePosition = Vector3.zero;
			s_Touches = new Touch[0];
		}
	}
}
