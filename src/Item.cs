/*
 * Component giving a scene object a public name set in the inspector.
 */
using UnityEngine;

public class Item : MonoBehaviour {
    public string Name;
}
