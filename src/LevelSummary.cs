using UnityEngine;

/// <summary>
/// Marks a Goal that has a level summary beside it; Goal looks it up in Start.
/// </summary>
public class LevelSummary : MonoBehaviour {
}
