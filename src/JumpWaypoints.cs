using UnityEngine;

/// <summary>
/// Marks a friend blob that jumps along its waypoints. TriggerDialog removes it when the friend
/// takes a cloud's place.
/// </summary>
public class JumpWaypoints : MonoBehaviour {
}
