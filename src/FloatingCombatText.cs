/*
 * Makes a text object rise yDistance units above where it spawned while its colour fades to
 * transparent over two seconds, then removes it once it is close to the top.
 */
using UnityEngine;
using System.Collections;

public class FloatingCombatText : MonoBehaviour {
    private Vector2 floatingPos;
    private Vector2 destinationPos;
    public float yDistance;
    Color start, end;


    void Start() {
        destinationPos = new Vector2(transform.position.x, transform.position.y + yDistance);
        start = GetComponent<Renderer>().material.color;
        end = new Color(start.r, start.g, start.b, 0);
        StartCoroutine(FadeOut(2));
    }

    void Update() {
        // Each frame covers deltaTime*1.5 of the remaining gap, about 2.5% per frame at 60 fps. A
        // 1-unit rise gets within 0.05 after roughly 118 frames, close to two seconds.
        floatingPos.y = Mathf.Lerp(transform.position.y, destinationPos.y, Time.deltaTime * 1.5f);
        floatingPos.x = transform.position.x;
        // Assigning a Vector2 to the position sets z to 0.
        transform.position = floatingPos;
        if (Mathf.Abs(destinationPos.y - transform.position.y) < 0.05f) {
            Destroy(gameObject);
        }
    }

    IEnumerator FadeOut(float duration) {
        float timePassed = 0;
        while (timePassed < duration) {
            timePassed += Time.deltaTime;
            GetComponent<Renderer>().material.color = Color.Lerp(start, end, timePassed / duration);
            yield return null;
        }
        GetComponent<Renderer>().material.color = end;
        yield return null;
    }

    // The material copy made in Start is this text's own, so it goes with it.
    void OnDestroy() {
        Destroy(GetComponent<Renderer>().material);
    }
}
