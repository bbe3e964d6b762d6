// Stand-in for the virtual joystick asset's VCtrlsJoystick (not rebuilt): an on-screen stick.
// Its direction is read from the Input stand-in's axes (a touch screen is a device).
using UnityEngine;

public class VCtrlsJoystick : MonoBehaviour
{
	public Vector2 GetVector()
	{
		return new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
	}
}
