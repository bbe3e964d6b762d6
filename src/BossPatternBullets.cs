/*
 * Sprays SprayCount times from randomly chosen pipes, SprayDelay apart, and reports active until
 * the delay after the last spray ends; Stop ends it early.
 */
using UnityEngine;
using System.Collections;

public class BossPatternBullets : MonoBehaviour, IBossPattern {
    [SerializeField]
    private PoisonPipe[] pipes;
    [SerializeField]
    private bool isEnabled = true;

    public int SprayCount = 8;
    public float SprayDelay = 1f;

    private bool isActive;
    private int lastPipeIndex = -1;

    #region Basic

    public bool IsEnabled() {
        return isEnabled;
    }

    public bool IsActive() {
        return isActive;
    }

    #endregion

    public void Activate() {
        StartCoroutine(ShootBullets());
    }

    public void Stop() {
        StopAllCoroutines();
        isActive = false;
    }

    private IEnumerator ShootBullets() {
        isActive = true;

        //Choose random pipes
        for (int i = 0; i < SprayCount; i++) {
            int rand = Random.Range(0, pipes.Length);
            // lastPipeIndex persists between activations, so no pipe sprays twice in a row, even
            // across runs.
            while (rand == lastPipeIndex) {
                rand = Random.Range(0, pipes.Length);
            }
            lastPipeIndex = rand;

            pipes[rand].SprayOnce();
            yield return new WaitForSeconds(SprayDelay);
        }

        isActive = false;
    }
}
