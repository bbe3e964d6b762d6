/*
 * Spawns waves of enemy pairs from both sides of the arena and counts the pattern as finished only
 * after every spawned enemy has died and a further delay has passed. Each wave spawns a first
 * enemy on a random side, waits spawnDelay, then spawns a second on the other side, with both
 * types chosen by CurrentVariation. Every enemy is tracked in a list, and its death event calls
 * OnEnemyDied, which starts the completion timer once the list is empty and spawning has ended.
 * Enemies still alive when this component is destroyed are destroyed with it.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class BossPatternSpawner : MonoBehaviour, IBossPattern {
    public enum Variation { Snorlax, Bomberpunk, Juicyjaws }

    #region Prefabs and stuff

    [SerializeField]
    private GameObject snorlaxPrefab, bomberpunkPrefab, bulbeePrefab, juicyjawsPrefab;

    #endregion

    #region Settings

    [SerializeField]
    private bool isEnabled = true;
    [SerializeField]
    private float spawnDelay = 1f;
    [SerializeField]
    private int waves = 2;
    [SerializeField]
    private float delayAfterKills = 3f;
    public Variation CurrentVariation;

    #region World limits

    /// <summary>
    /// Arena bounds used for spawn and patrol positions; extraOffset moves spawns 1 unit in from a
    /// wall.
    /// </summary>
    private float height = 8f;
    private float leftLimit = -5.5f;
    private float rightLimit = 5.5f;
    private float extraOffset = 1f;

    #endregion

    #region Cache offsets

    /// <summary>
    /// Half-widths used in place of colliders for these two prefabs.
    /// </summary>
    private float bulbeeWidthHalf = 0.5f;
    private float juicyjawsWidthHalf = 1f;

    #endregion

    #endregion

    #region Special

    private bool isActive;
    /// <summary>
    /// isSpawning stays true until every wave has spawned, so the list emptying between waves does
    /// not end the pattern.
    /// </summary>
    private bool isSpawning;
    private CircleCollider2D snorlaxCollider;
    private PolygonCollider2D bomberpunkCollider;
    private List<Object> enemies;

    #endregion

    #region Basic

    private void Awake() {
        // These colliders are read from the prefabs once and used to size spawn offsets.
        snorlaxCollider = snorlaxPrefab.transform.FindChild("Torso").GetComponent<CircleCollider2D>();
        bomberpunkCollider = bomberpunkPrefab.GetComponent<PolygonCollider2D>();

        enemies = new List<Object>(2);
    }

    private void OnDestroy() {
        for (int i = 0; i < enemies.Count; i++) {
            Destroy(enemies[i]);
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
        StartCoroutine(SpawnEnemies());
    }

    public void Stop() { }

    private IEnumerator SpawnEnemies() {
        isActive = true;
        isSpawning = true;

        //Spawn each wave as a pair of enemies facing opposite directions
        for (int i = 0; i < waves; i++) {
            // With waves = 2 the order is first, wait, second, first, wait, second; there is no
            // delay between waves.
            bool isRight = UnityEngine.Random.Range(0, 2) == 0 ? true : false;

            SpawnEnemy(isRight);
            yield return new WaitForSeconds(spawnDelay);

            SpawnEnemy(!isRight, false);
        }
        isSpawning = false;
    }

    private void SpawnEnemy(bool isFacingRight = true, bool isFirstEnemy = true) {
        //Pick type
        if (CurrentVariation == Variation.Snorlax || (CurrentVariation == Variation.Bomberpunk && isFirstEnemy)) {
            SpawnSnorlax(isFacingRight);
        } else if (CurrentVariation == Variation.Bomberpunk) {
            SpawnBomberpunk(isFacingRight);
        } else if (CurrentVariation == Variation.Juicyjaws && isFirstEnemy) {
            SpawnJuicyJaws(isFacingRight);
        } else {
            SpawnBulbee(isFacingRight);
        }
    }

    private void SpawnSnorlax(bool isFacingRight = true) {
        int m = isFacingRight ? 1 : -1;
        // m mirrors the position, so an enemy facing right spawns near the left wall. Example with
        // radius 1: m = 1 gives x = -5.5 + 0.5 + 1 = -4, and m = -1 gives x = 4.
        GameObject snorlax = Instantiate(snorlaxPrefab, new Vector3(m * leftLimit + m * (snorlaxCollider.radius * 0.5f) + m * extraOffset, height), Quaternion.identity);
        var script = snorlax.GetComponent<SnorlaxTerroristBehavior>();
        script.StartDirection = m;
        script.SnorlaxDied += OnEnemyDied;

        enemies.Add(snorlax);
    }

    private void SpawnBomberpunk(bool isFacingRight = true) {
        int m = isFacingRight ? 1 : -1;
        GameObject bomberpunk = Instantiate(bomberpunkPrefab, new Vector3(m * leftLimit + m * (bomberpunkCollider.bounds.extents.x * 0.5f) + m * extraOffset, height * 0.5f), Quaternion.identity);

        Transform patrolPoint = bomberpunk.transform.FindChild("PatrolPoint");
        // The patrol point is set in world space, at the opposite wall from the spawn.
        patrolPoint.position = new Vector3(m * rightLimit - (m * bomberpunkCollider.bounds.extents.x * 0.5f) - m * extraOffset, height * 0.5f);

        var script = bomberpunk.GetComponent<BomberpunkBehavior>();
        script.BomberpunkDied += OnEnemyDied;
        enemies.Add(bomberpunk);
    }

    private void SpawnBulbee(bool isFacingRight = true) {
        int m = isFacingRight ? 1 : -1;
        GameObject bulbee = Instantiate(bulbeePrefab, new Vector3(m * leftLimit + m * (bulbeeWidthHalf) + m * extraOffset, height * 0.5f), Quaternion.identity);

        Transform patrolPoint = bulbee.transform.FindChild("PatrolEndPoint");
        // A Bulbee facing right starts at x = -4 and patrols to x = 5.5 - 0.5 - 1 = 4; facing left
        // mirrors both points.
        patrolPoint.position = new Vector3(m * rightLimit - (m * bulbeeWidthHalf) - m * extraOffset, height * 0.5f);

        var script = bulbee.GetComponent<Bulbee>();
        script.BulbeeDied += OnEnemyDied;
        enemies.Add(bulbee);
    }

    private void SpawnJuicyJaws(bool isFacingRight = true) {
        int m = isFacingRight ? 1 : -1;
        GameObject jaws = Instantiate(juicyjawsPrefab, new Vector3(m * leftLimit + m * (juicyjawsWidthHalf) + m * extraOffset, height * 0.5f), Quaternion.identity);
        var script = jaws.GetComponent<JuicyJaws>();
        script.Direction = m;
        script.juicyjawsDied += OnEnemyDied;
        enemies.Add(jaws);
    }

    private void OnEnemyDied(GameObject enemy) {
        enemies.Remove(enemy);
        // Deaths are matched by object; when the list empties after spawning has finished,
        // completion waits for DelayCompletion instead of happening at once.
        if (enemies.Count == 0 && !isSpawning) {
            StartCoroutine(DelayCompletion());
        }
    }

    private IEnumerator DelayCompletion() {
        float timer = 0f;
        // Frame time is summed up to delayAfterKills before isActive clears, which is the flag the
        // boss polls to move on.
        while (timer < delayAfterKills) {
            yield return null;
            timer += Time.deltaTime;
        }
        isActive = false;
    }
}
