/*
 * Drops bombs from a fixed height across the span -5.5 to 5.5, laid out as equal columns as wide
 * as the bomb's collider plus spacing. Activate starts one of two coroutines: either whole waves
 * dropped at once on distinct columns, or bursts of single bombs BombDelay apart. Both set
 * isActive while running and clear it at the end, and Stop clears it at once; the boss polls this
 * flag to learn that the pattern has finished.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class BossPatternBombs : MonoBehaviour, IBossPattern {
    [SerializeField]
    private bool isEnabled = true;
    [SerializeField]
    private GameObject bomb;

    public bool AllAtOnce = true;
    public int Waves = 2;
    public float WaveDelay = 3f;
    public int Bombs = 6;
    public float BombDelay = 0.5f;
    public float BombSpacing = 0.1f;

    private bool isActive;
    private BoxCollider2D bombCollider;

    #region Basic

    private void Awake() {
        bombCollider = bomb.GetComponent<BoxCollider2D>();
    }

    public bool IsEnabled() {
        return isEnabled;
    }

    public bool IsActive() {
        return isActive;
    }

    #endregion

    public void Activate() {
        if (AllAtOnce) {
            StartCoroutine(PatternDropBombs(Waves, Bombs));
        } else {
            StartCoroutine(DropBombWaveBurst(Waves, Bombs));
        }
    }

    public void Stop() {
        StopAllCoroutines();
        isActive = false;
    }

    private IEnumerator PatternDropBombs(int waves = 2, int bombs = 6) {
        isActive = true;

        float waveDelay = 3f;
        // timer starts at 1 against a local 3 s delay, so the first wave drops after about 2 s and
        // later ones every 3 s; after the last wave the coroutine waits 2 s more before reporting
        // inactive.
        float timer = 1f;
        int wave = 1;

        while (wave <= waves) {
            while (timer < waveDelay) {
                timer += Time.deltaTime;
                yield return null;
            }
            timer = 0f;

            DropBombWave(bombs);

            wave++;
        }

        yield return new WaitForSeconds(2f);
        isActive = false;
    }

    private void DropBombWave(int bombs = 6) {
        float min = -5.5f;
        float max = 5.5f;
        float height = 8f;

        float bombWidth = bombCollider.size.x + BombSpacing;
        // Example: collider width 0.9 and spacing 0.1 give bombWidth 1, maxPositions 11 and
        // startOffset 0.5, so the columns sit at x = -5 to 5. The offset centres the columns
        // within any leftover width.
        int maxPositions = (int)((max - min) / bombWidth);
        int[] randPositions = new int[bombs];
        List<int> freePositions = new List<int>(maxPositions);
        for (int i = 0; i < maxPositions; i++) {
            freePositions.Add(i);
        }

        float startOffset = (max - min - bombWidth * maxPositions) * 0.5f + bombWidth * 0.5f;

        for (int i = 0; i < bombs && freePositions.Count > 0; i++) {
            // freePositions holds maxPositions - i entries here, so the draw stays in range;
            // removing the taken entry keeps a wave's columns distinct, and the loop condition
            // caps a wave at maxPositions bombs.
            int rand = Random.Range(0, maxPositions - i);

            int index = freePositions[rand];
            freePositions.RemoveAt(rand);
            randPositions[i] = index;

            Instantiate(bomb, new Vector3(min + startOffset + index * bombWidth, height), Quaternion.identity);
        }
    }

    private IEnumerator DropBombWaveBurst(int waves = 2, int bombs = 6) {
        isActive = true;
        float waveDelay = 3f;
        float timer = 1f;

        float min = -5.5f;
        float max = 5.5f;
        float height = 8f;

        float bombWidth = bombCollider.size.x + BombSpacing;
        int maxPositions = (int)((max - min) / bombWidth);
        int lastPos = -1;

        float startOffset = (max - min - bombWidth * maxPositions) * 0.5f + bombWidth * 0.5f;

        int wave = 1;
        while (wave <= waves) {
            while (timer < waveDelay) {
                timer += Time.deltaTime;
                yield return null;
            }
            timer = 0f;

            int picks = 0;
            while (picks < bombs) {
                int index = UnityEngine.Random.Range(0, maxPositions);
                // The reroll keeps two consecutive bombs, even across waves, from sharing a
                // column; otherwise columns can repeat.
                while (index == lastPos) {
                    index = UnityEngine.Random.Range(0, maxPositions);
                }
                lastPos = index;

                Instantiate(bomb, new Vector3(min + startOffset + index * bombWidth, height), Quaternion.identity);
                yield return new WaitForSeconds(BombDelay);

                picks++;
            }
            yield return new WaitForSeconds(1f);

            wave++;
        }

        isActive = false;
    }
}
