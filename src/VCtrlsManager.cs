using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// VCtrlsManager used as a singleton instance.
/// Tracks all available VCtrlsJoystick classes active in the scene.
/// </summary>
[AddComponentMenu("Event/Virtual Controls Manager")]
public class VCtrlsManager : MonoBehaviour
{
    // A static collection of all active joysticks. Default key is object name.
    public static Dictionary<string, VCtrlsJoystick> Stick = new Dictionary<string, VCtrlsJoystick>();

    private static VCtrlsManager _instance;

    /// <summary>
    /// If no joysticks are assigned in the inspector, try to use this first one for everything.
    /// </summary>
    public static VCtrlsJoystick OneStick;
    
    public static VCtrlsManager instance
    {
        get
        {
            // Lazily found and cached on first access; returns null when no manager is in the
            // scene, and the lookup repeats on each call until one exists.
            if (_instance == null)
            {
                _instance = FindObjectOfType<VCtrlsManager>();
            }

            return _instance;
        }
    }

    void OnEnable()
    {
        OnValidate();
    }

    /// <summary>
    /// Runs in the editor on inspector changes and on enable, so the dictionary is rebuilt from
    /// scratch each time rather than patched.
    /// </summary>
    void OnValidate()
    {
        VCtrlsJoystick[] joysticks = FindObjectsOfType<VCtrlsJoystick>();

        Stick.Clear();

        // OneStick keeps its previous value when no joystick is found.
        if (joysticks.Length > 0)
            OneStick = joysticks[0];

        foreach (var joystick in joysticks)
        {
            try
            {
                // Dictionary.Add throws on a duplicate key, so only the first joystick with a
                // given name is kept; later ones are logged and skipped.
                Stick.Add(joystick.gameObject.name, joystick);
            }
            catch (System.ArgumentException)
            {
                Debug.LogError("Multiple Virtual Controls exist with the conflicting name of [" + joystick.gameObject.name +
                          "] Please consider renaming your virtual controls to all have unique names.");
            }
        }
    }
}
