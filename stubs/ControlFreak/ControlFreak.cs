// Stand-in for the Control Freak touch controls asset (not rebuilt): CFInput, TouchController and
// TouchZone. Axes and buttons read the Input stand-in (a touch screen is a device); a zone stands
// for one input button and is tapped by the host or a test through TouchZone.Press.
using System;
using UnityEngine;

public static class CFInput
{
	/// <summary>The scene's touch controller: the first one that wakes, unless the host sets another.</summary>
	public static TouchController ctrl;

	public static bool ControllerActive()
	{
		return ctrl != null && ctrl.isActiveAndEnabled;
	}

	public static float GetAxis(string axisName)
	{
		return Input.GetAxis(axisName);
	}

	public static float GetAxisRaw(string axisName)
	{
		return Input.GetAxisRaw(axisName);
	}

	/// <summary>True in the frame a zone standing for the button was tapped, or the button went down.</summary>
	public static bool GetButtonDown(string buttonName)
	{
		return (ControllerActive() && ctrl.GetButtonDown(buttonName)) || Input.GetButtonDown(buttonName);
	}
}

public class TouchController : MonoBehaviour
{
	public TouchZone[] touchZones = new TouchZone[0];

	void Awake()
	{
		if (CFInput.ctrl == null)
			CFInput.ctrl = this;
	}

	/// <summary>The zone of that name, or null.</summary>
	public TouchZone GetZone(string zoneName)
	{
		return Array.Find(touchZones, zone => zone.name == zoneName);
	}

	public bool GetButtonDown(string buttonName)
	{
		return enabled && Array.Exists(touchZones, zone => zone.buttonName == buttonName && zone.Enabled() && zone.tapFrame == Time.frameCount);
	}

	public void DisableController()
	{
		enabled = false;
	}
}

[Serializable]
public class TouchZone
{
	public string name;
	/// <summary>The input button this zone stands for, e.g. "Play" for the zone "PLAY".</summary>
	public string buttonName;
	public Rect rect;
	public bool visible = true;
	private bool enabled = true;
	internal int tapFrame = -1;

	public void Enable() { enabled = true; }
	public void Disable() { enabled = false; }
	public bool Enabled() { return enabled; }
	public void Show() { visible = true; }
	public void Hide() { visible = false; }
	public Rect GetRect() { return rect; }
	public void SetRect(Rect r) { rect = r; }

	/// <summary>
	/// The host's or a test's tap between frames: the zone's button is down during the next frame,
	/// as with Input. A disabled zone takes no touch.
	/// </summary>
	public void Press()
	{
		if (enabled)
			tapFrame = Time.frameCount + 1;
	}
}
