// Stand-in for the community CameraFade script (not rebuilt): fades the screen to or from a
// colour. Nothing is drawn here; the fade only keeps its timing, and its callback runs once the
// fade has run its duration after its delay, in scaled time. A new fade replaces the running one.
using System;
using System.Collections;
using UnityEngine;

public class CameraFade : MonoBehaviour
{
	private static CameraFade instance;

	public static void StartAlphaFade(Color color, bool fadeIn, float duration, float delay)
	{
		StartAlphaFade(color, fadeIn, duration, delay, null);
	}

	public static void StartAlphaFade(Color color, bool fadeIn, float duration, float delay, Action onFadeFinish)
	{
		if (instance == null)
		{
			GameObject go = new GameObject("CameraFade");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<CameraFade>();
		}
		instance.StopAllCoroutines();
		instance.StartCoroutine(Fade(delay + duration, onFadeFinish));
	}

	private static IEnumerator Fade(float seconds, Action onFadeFinish)
	{
		yield return new WaitForSeconds(seconds);
		if (onFadeFinish != null)
			onFadeFinish();
	}
}
