using UnityEngine;
using System.Collections;

/// <summary>
/// Fades this dialog's renderer in and out over fadeDuration seconds. The dialog starts hidden, and
/// a new fade takes over from the alpha the previous one reached.
/// </summary>
public class DialogMover : MonoBehaviour {

	public float fadeDuration = 0.5f;
	private Renderer dialogRenderer;

	void Awake () {
		dialogRenderer = GetComponent<Renderer>();
		SetAlpha(0f);
	}

	public void StartFadeIn () {
		StopAllCoroutines();
		StartCoroutine(Fade(1f));
	}

	public void StartFadeOut () {
		StopAllCoroutines();
		StartCoroutine(Fade(0f));
	}

	IEnumerator Fade (float targetAlpha) {
		float startAlpha = dialogRenderer.material.color.a;
		float timePassed = 0f;
		while (timePassed < fadeDuration) {
			timePassed += Time.deltaTime;
			SetAlpha(Mathf.Lerp(startAlpha, targetAlpha, timePassed / fadeDuration));
			yield return null;
		}
		SetAlpha(targetAlpha);
	}

	void SetAlpha (float alpha) {
		Color color = dialogRenderer.material.color;
		dialogRenderer.material.color = new Color(color.r, color.g, color.b, alpha);
	}
}
