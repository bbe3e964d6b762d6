using UnityEngine;

/// <summary>
/// The one T, made on its own object the first time Instance is read and kept across scene loads.
/// Once the application is quitting Instance is null, so teardown code does not make a new one.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {

	private static T _instance;
	private static bool isQuitting = false;

	public static T Instance {
		get {
			if (isQuitting)
				return null;

			if (_instance == null) {
				GameObject go = new GameObject(typeof(T).Name);
				_instance = go.AddComponent<T>();
				DontDestroyOnLoad(go);
			}
			return _instance;
		}
	}

	protected virtual void OnApplicationQuit() {
		isQuitting = true;
	}
}
