using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;

public class EnemyHealth : MonoBehaviour
{
    [Header("Health Settings")]
    public int maxHealth = 50;
    public int currentHealth;

    [Header("Visual Feedback")]
    public Color normalColor = Color.red;
    public Color damageColor = Color.white;
    public float flashDuration = 0.1f;

    [Header("Death Settings")]
    public bool destroyOnDeath = true;
    public float deathDelay = 0.5f;

    [Header("Health Bar Settings")]
    public GameObject healthBarPrefab; // Prefab for the health bar
    private Slider healthBarSlider; // Reference to the health bar slider
    private GameObject healthBarInstance; // Instance of the health bar

    [Header("Health Scaling")]
    public int baseMaxHealth = 50; // Base health for normal enemies

    private SpriteRenderer spriteRenderer;
    private bool isDead = false;
    private WaveManager waveManager; // Reference to WaveManager

    void Start()
    {
        // Initialize WaveManager reference
        waveManager = FindFirstObjectByType<WaveManager>();
        // currentHealth is reset from maxHealth in Start, so a SetMaxHealth call made earlier is
        // still honoured because it sets maxHealth too.
        currentHealth = maxHealth;
        spriteRenderer = GetComponent<SpriteRenderer>();

        // Set initial color
        if (spriteRenderer != null)
        {
            spriteRenderer.color = normalColor;
        }

        // Instantiate and set up the health bar
        if (healthBarPrefab != null)
        {
            healthBarInstance = Instantiate(healthBarPrefab, transform.position + Vector3.up * 1.5f, Quaternion.identity); // Slightly above enemy
            // Requires an object named Canvas in the scene, or this throws; worldPositionStays
            // false keeps the prefab's local layout.
            healthBarInstance.transform.SetParent(GameObject.Find("Canvas").transform, false); // Parent to Canvas for UI rendering
            healthBarSlider = healthBarInstance.GetComponentInChildren<Slider>();
            if (healthBarSlider != null)
            {
                healthBarSlider.maxValue = maxHealth; // Set maximum value of the slider
                healthBarSlider.value = currentHealth; // Set initial value
            }
        }
    }

    void Update()
    {
        // Update health bar position to match enemy position
        if (healthBarInstance != null)
        {
            // WorldToScreenPoint returns pixel coordinates, which place correctly only for a
            // screen-space overlay canvas.
            healthBarInstance.transform.position = Camera.main.WorldToScreenPoint(transform.position + Vector3.up * 1.5f); // Adjust offset as needed
        }
    }

    // Scale HP for power mode+ enemies
    public void SetMaxHealth(int newMaxHealth)
    {
        // The slider's maxValue is set only in Start, so calling this later leaves the bar scaled
        // to the old maximum.
        maxHealth = newMaxHealth;
        currentHealth = maxHealth;
    }

    public void TakeDamage(int damage)
    {
        Debug.Log($"TakeDamage called with damage: {damage}");

        if (isDead)
        {
            Debug.Log("Enemy is already dead. TakeDamage will not execute.");
            return;
        }

        currentHealth -= damage;
        Debug.Log($"Enemy health after damage: {currentHealth}/{maxHealth}");

        // Clamping keeps the bar from going negative; damage of zero or less never kills and
        // negative damage heals past maxHealth.
        if (currentHealth < 0) currentHealth = 0; // Ensure health doesn't go below zero

        // Update health bar
        if (healthBarSlider != null)
        {
            Debug.Log($"Updating health bar to: {currentHealth}");
            healthBarSlider.value = currentHealth;
        }

        // Check for death
        if (currentHealth <= 0)
        {
            Debug.Log("Enemy health is zero or below. Calling Die method.");
            Die();
        }
        else
        {
            StartCoroutine(FlashDamage());
        }
    }

    private IEnumerator FlashDamage()
    {
        if (spriteRenderer == null) yield break;

        spriteRenderer.color = damageColor;
        yield return new WaitForSeconds(flashDuration);
        // A kill during the flash leaves the body gray
        if (!isDead)
        {
            spriteRenderer.color = normalColor;
        }
    }

    private void Die()
    {
        if (isDead)
        {
            Debug.Log("Die method called, but enemy is already dead.");
            return;
        }

        isDead = true;
        Debug.Log("Enemy died! Executing death logic.");

        // Add score for killing enemy
        if (waveManager != null)
        {
            // isDead guards this so each enemy scores 100 only once.
            waveManager.AddScore(100); // Add 100 points for each enemy killed
        }

        // Disable enemy AI and movement
        EnemyAI enemyAI = GetComponent<EnemyAI>();
        if (enemyAI != null)
        {
            enemyAI.EnableMovement(false);
            enemyAI.EnableAttack(false);
        }

        // Change color to indicate death
        if (spriteRenderer != null)
        {
            spriteRenderer.color = Color.gray;
        }

        // Destroy or disable the enemy
        if (destroyOnDeath)
        {
            Destroy(gameObject, deathDelay);
        }
        else
        {
            gameObject.SetActive(false);
        }

        // Clean up health bar
        if (healthBarInstance != null)
        {
            Destroy(healthBarInstance);
        }
    }

    // Public methods
    public int GetCurrentHealth()
    {
        return currentHealth;
    }

    public int GetMaxHealth()
    {
        return maxHealth;
    }

    public float GetHealthPercentage()
    {
        // Returns NaN or infinity when maxHealth is zero.
        return (float)currentHealth / maxHealth;
    }

    public bool IsDead()
    {
        return isDead;
    }
}
