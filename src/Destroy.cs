/*
 * Removes its GameObject a set number of seconds after Start runs, three by default.
 */
using UnityEngine;
using System.Collections;

public class Destroy : MonoBehaviour {

    public float afterTime = 3;

    private void Start() {
        StartCoroutine(SelfDestruct(afterTime));
    }

    private IEnumerator SelfDestruct(float afterTime) {
        yield return new WaitForSeconds(afterTime);
        Destroy(gameObject);
    }
}
