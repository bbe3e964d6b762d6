/*
 * Sprays poison SprayCount times, SprayDelay apart, each time from a random pipe that is not
 * already spraying, and reports active while the coroutine runs.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class BossPatternPoison : MonoBehaviour, IBossPattern {
    [SerializeField]
    private PoisonPipe[] pipes;
    [SerializeField]
    private bool isEnabled = true;

    public int SprayCount = 8;
    public float SprayDelay = 1f;

    private bool isActive;
    private List<PoisonPipe> freePipes;

    #region Basic

    private void Awake() {
        // Only capacity is set here; FreeAllPipes fills the list.
        freePipes = new List<PoisonPipe>(pipes.Length);
    }

    private void FreeAllPipes() {
        freePipes.Clear();
        for (int i = 0; i < pipes.Length; i++) {
            freePipes.Add(pipes[i]);
        }
    }

    public bool IsEnabled() {
        return isEnabled;
    }

    public bool IsActive() {
        return isActive;
    }

    #endregion

    public void Activate() {
        StartCoroutine(SprayPoison());
    }

    public void Stop() {
        StopAllCoroutines();
        isActive = false;
    }

    private IEnumerator SprayPoison() {
        isActive = true;

        for (int i = 0; i < SprayCount; i++) {
            // The free list is rebuilt for every spray, and busy pipes are dropped one at a time
            // as they are drawn; if every pipe is spraying, that step sprays nothing but still
            // waits SprayDelay.
            FreeAllPipes();

            int randomIndex = Random.Range(0, freePipes.Count);
            while(freePipes[randomIndex].IsSpraying) {
                freePipes.RemoveAt(randomIndex);
                if (freePipes.Count == 0) {
                    break;
                }
                randomIndex = Random.Range(0, freePipes.Count);
            }

            if (freePipes.Count > 0) {
                freePipes[randomIndex].SprayOnce();
            }
                

            yield return new WaitForSeconds(SprayDelay);
        }
        isActive = false;
    }
}
