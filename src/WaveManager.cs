using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Simple wave-based enemy spawner and manager.
/// Spawns enemies in waves and handles difficulty scaling.
/// </summary>
public class WaveManager : MonoBehaviour
{
    [Header("Wave Settings")]
    public int currentWave = 1;
    public int enemiesPerWave = 2;
    public float waveDelay = 3f;
    public float spawnDelay = 1f;
    [Tooltip("If > 0, the game ends in victory after this many waves. If 0, waves are endless.")]
    public int totalWaves = 0; // 0 = infinite waves
    
    [Header("Enemy Spawning")]
    public GameObject enemyPrefab;
    public Transform[] spawnPoints;
    public float spawnRadius = 2f;
    
    [Header("Difficulty Scaling")]
    public bool scaleDifficulty = true;
    public float healthMultiplier = 1.2f;
    public float damageMultiplier = 1.1f;
    public int additionalEnemiesPerWave = 1;
    
    [Header("Events")]
    public UnityEvent OnAllWavesComplete = new UnityEvent();
    
    private bool waveInProgress = false;
    private bool spawningWave = false;
    private int enemiesRemaining = 0;
    private int score = 0;
    /// <summary>
    /// Holds references to the enemies alive in the current wave; destroyed entries become null and
    /// are pruned to detect when the wave is complete.
    /// </summary>
    private System.Collections.Generic.List<GameObject> currentEnemies = new System.Collections.Generic.List<GameObject>();
    
    void Start()
    {
        // Setup default spawn points if none assigned
        if (spawnPoints.Length == 0)
        {
            CreateDefaultSpawnPoints();
        }
        
        // Start first wave
        StartCoroutine(StartNextWave());
    }
    
    void Update()
    {
        // The completion check can run while enemies are still being spawned one by one; it
        // ends the wave only once the spawn loop is over.
        if (waveInProgress)
        {
            CheckWaveComplete();
        }
    }
    
    void CreateDefaultSpawnPoints()
    {
        // Create spawn points around the map
        spawnPoints = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject spawnPoint = new GameObject($"SpawnPoint_{i + 1}");
            spawnPoint.transform.SetParent(transform);
            
            // Position spawn points in a circle around the map
            float angle = i * 90f; // 90 degrees apart
            Vector3 position = new Vector3(
                Mathf.Cos(angle * Mathf.Deg2Rad) * 10f,
                Mathf.Sin(angle * Mathf.Deg2Rad) * 10f,
                0f
            );
            spawnPoint.transform.position = position;
            spawnPoints[i] = spawnPoint.transform;
        }
    }
    
    System.Collections.IEnumerator StartNextWave()
    {
        waveInProgress = true;
        spawningWave = true;
        // Set before any enemy spawns; CheckWaveComplete then replaces it with the live count.
        enemiesRemaining = enemiesPerWave;
        
        Debug.Log($"Starting Wave {currentWave} with {enemiesPerWave} enemies");
        
        // Spawn enemies one by one
        for (int i = 0; i < enemiesPerWave; i++)
        {
            SpawnEnemy();
            yield return new WaitForSeconds(spawnDelay);
        }
        spawningWave = false;
    }
    
    void SpawnEnemy()
    {
        if (enemyPrefab == null)
        {
            Debug.LogError("No enemy prefab assigned!");
            return;
        }
        
        // Get random spawn point
        Transform spawnPoint = spawnPoints[Random.Range(0, spawnPoints.Length)];
        
        // Add some randomness to spawn position
        Vector3 spawnPosition = spawnPoint.position + Random.insideUnitSphere * spawnRadius;
        spawnPosition.z = 0; // Keep in 2D plane
        
        // Spawn enemy
        GameObject enemy = Instantiate(enemyPrefab, spawnPosition, Quaternion.identity);

        // Track enemy for wave completion
        currentEnemies.Add(enemy);

        // Setup enemy components
        EnsureEnemyComponents(enemy);

        // Apply difficulty scaling
        if (scaleDifficulty)
        {
            ApplyDifficultyScaling(enemy);
        }

        Debug.Log($"Spawned enemy at {spawnPosition}");
    }
    
    void EnsureEnemyComponents(GameObject enemy)
    {
        // Ensure enemy has proper tags
        if (!enemy.CompareTag("Enemy") && !enemy.CompareTag("AI"))
        {
            enemy.tag = "Enemy";
        }

        // Ensure enemy has collider for detection
        if (enemy.GetComponent<Collider2D>() == null)
        {
            CircleCollider2D collider = enemy.AddComponent<CircleCollider2D>();
            if (collider != null)
            {
                collider.radius = 0.5f;
            }
        }
        
        // Ensure enemy has rigidbody
        if (enemy.GetComponent<Rigidbody2D>() == null)
        {
            Rigidbody2D rb = enemy.AddComponent<Rigidbody2D>();
            rb.gravityScale = 0f; // For 2D top-down game
            rb.freezeRotation = true;
        }
    }
    
    void ApplyDifficultyScaling(GameObject enemy)
    {
        EnemyHealth health = enemy.GetComponent<EnemyHealth>();
        
        if (health != null)
        {
            // Compounds from the prefab's base values, with no change in the first wave. Example:
            // base 100 at wave 3 gives 100 × 1.2² = 144.
            int newHealth = Mathf.RoundToInt(health.GetMaxHealth() * Mathf.Pow(healthMultiplier, currentWave - 1));
            health.SetMaxHealth(newHealth);
        }
        
        EnemyAI ai = enemy.GetComponent<EnemyAI>();
        if (ai != null)
        {
            // Example: base 10 at wave 5 gives 10 × 1.1⁴ ≈ 14.64, which rounds to 15.
            int newDamage = Mathf.RoundToInt(ai.attackDamage * Mathf.Pow(damageMultiplier, currentWave - 1));
            ai.SetAttackDamage(newDamage);
        }
    }
    
    void CheckWaveComplete()
    {
        // Remove null entries (destroyed enemies)
        currentEnemies.RemoveAll(IsDestroyed);
        enemiesRemaining = currentEnemies.Count;
        
        if (enemiesRemaining == 0 && !spawningWave)
        {
            CompleteWave();
        }
    }

    bool IsDestroyed(GameObject enemy)
    {
        return enemy == null;
    }
    
    void CompleteWave()
    {
        waveInProgress = false;
        // Scores by the planned wave size, not by how many enemies were actually killed.
        score += enemiesPerWave * 100; // 100 points per enemy
        
        Debug.Log($"Wave {currentWave} complete! Score: {score}");

        // Check if all waves (if configured) have been completed
        if (totalWaves > 0 && currentWave >= totalWaves)
        {
            Debug.Log("All waves complete!");
            OnAllWavesComplete?.Invoke();
            return;
        }

        // Increase difficulty for next wave
        if (scaleDifficulty)
        {
            // Wave size grows only while scaleDifficulty is on. Example: 2, 3, 4 and so on with
            // the defaults.
            enemiesPerWave += additionalEnemiesPerWave;
        }

        // Incremented before the delay, so GetCurrentWave reports the next wave during the pause.
        currentWave++;

        // Start next wave after delay
        StartCoroutine(StartNextWaveAfterDelay());
    }
    
    System.Collections.IEnumerator StartNextWaveAfterDelay()
    {
        yield return new WaitForSeconds(waveDelay);
        StartCoroutine(StartNextWave());
    }
    
    // Public getters
    public int GetCurrentWave() { return currentWave; }
    public int GetEnemiesRemaining() { return enemiesRemaining; }
    public int GetScore() { return score; }
    public bool IsWaveInProgress() { return waveInProgress; }
    
    // Public methods
    public void AddScore(int points)
    {
        score += points;
    }
    
    public void SetEnemyPrefab(GameObject prefab)
    {
        enemyPrefab = prefab;
    }

    public void SetTotalWaves(int waves)
    {
        // Negative values become 0, which means endless waves.
        totalWaves = Mathf.Max(0, waves);
    }
}
