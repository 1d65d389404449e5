using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Simple player health system.
/// Handles damage from AI and provides UnityEvents for health changes.
/// </summary>
public class PlayerHealth : MonoBehaviour
{
    /// <summary>
    /// Health stays within 0..maxHealth through TakeDamage, Heal and SetHealth, but Heal applies no
    /// lower clamp, so a negative heal can push it below zero.
    /// </summary>
    [Header("Health Settings")]
    public int maxHealth = 100;
    public int currentHealth;
    
    [Header("Damage Settings")]
    public int damageAmount = 25; // 4 hits to kill
    /// <summary>
    /// Seconds after a hit during which further damage is ignored; the countdown runs in Update, so
    /// it only advances while this component is enabled.
    /// </summary>
    public float invulnerabilityTime = 1f;
    private bool isInvulnerable = false;
    
    [Header("Events")]
    public UnityEvent OnHealthChanged;
    public UnityEvent OnPlayerDeath;
    public UnityEvent OnPlayerDamaged;
    
    [Header("Visual Feedback")]
    public Color normalColor = Color.white;
    public Color damageColor = Color.red;
    public float flashDuration = 0.1f;
    private SpriteRenderer spriteRenderer;
    private float invulnerabilityTimer = 0f;
    
    void Start()
    {
        // Initialize health
        currentHealth = maxHealth;
        
        // Get sprite renderer for visual feedback
        spriteRenderer = GetComponent<SpriteRenderer>();
        
        // Trigger initial health change event
        OnHealthChanged?.Invoke();
    }
    
    /// <summary>
    /// Counts the invulnerability window down and restores the normal colour when it ends, which
    /// also covers a flash that finished while still invulnerable.
    /// </summary>
    void Update()
    {
        // Handle invulnerability timer
        if (isInvulnerable)
        {
            invulnerabilityTimer -= Time.deltaTime;
            if (invulnerabilityTimer <= 0)
            {
                isInvulnerable = false;
                if (spriteRenderer != null)
                {
                    spriteRenderer.color = normalColor;
                }
            }
        }
    }
    
    /// <summary>
    /// Ignored while invulnerable or dead. Events fire before death is checked, so listeners see
    /// health already at 0 when the killing blow lands.
    /// </summary>
    public void TakeDamage(int damage)
    {
        // A dead player takes no more hits, so the damage events and Die fire only once.
        if (!CanTakeDamage()) return;
        
        currentHealth -= damage;
        
        // Clamp health to 0
        if (currentHealth < 0)
            currentHealth = 0;
        
        // Trigger damage event
        OnPlayerDamaged?.Invoke();
        OnHealthChanged?.Invoke();
        
        // Start invulnerability
        StartInvulnerability();
        
        // Flash damage color
        if (spriteRenderer != null)
        {
            // Started only when a renderer exists; the coroutine also checks for null in case it
            // goes missing.
            StartCoroutine(FlashDamage());
        }
        
        // Check for death
        if (currentHealth <= 0)
        {
            Die();
        }
        
        Debug.Log($"Player took {damage} damage! Health: {currentHealth}/{maxHealth}");
    }
    
    public void TakeDamageFromAI()
    {
        // With the defaults (100 health, 25 per hit) the player dies on the fourth hit, at 100,
        // 75, 50, 25 and then 0.
        TakeDamage(damageAmount);
    }
    
    public void Heal(int healAmount)
    {
        currentHealth += healAmount;
        if (currentHealth > maxHealth)
            currentHealth = maxHealth;
            
        OnHealthChanged?.Invoke();
        Debug.Log($"Player healed {healAmount}! Health: {currentHealth}/{maxHealth}");
    }
    
    public void SetHealth(int newHealth)
    {
        // Clamps to 0..maxHealth but skips the death check, so SetHealth(0) leaves the player at
        // zero without firing OnPlayerDeath.
        currentHealth = Mathf.Clamp(newHealth, 0, maxHealth);
        OnHealthChanged?.Invoke();
    }
    
    /// <summary>
    /// Does not re-enable the movement or weapon components that Die turned off.
    /// </summary>
    public void ResetHealth()
    {
        currentHealth = maxHealth;
        // The colour is not reset here, so a damage tint can stay until the next hit ends its
        // invulnerability.
        isInvulnerable = false;
        OnHealthChanged?.Invoke();
        Debug.Log("Health reset to full!");
    }
    
    private void StartInvulnerability()
    {
        isInvulnerable = true;
        invulnerabilityTimer = invulnerabilityTime;
    }
    
    private System.Collections.IEnumerator FlashDamage()
    {
        if (spriteRenderer == null) yield break;
        
        spriteRenderer.color = damageColor;
        yield return new WaitForSeconds(flashDuration);
        // Restores the colour only if invulnerability has already ended; otherwise Update restores
        // it when the window closes.
        if (!isInvulnerable)
        {
            spriteRenderer.color = normalColor;
        }
    }
    
    private void Die()
    {
        Debug.Log("Player died!");
        OnPlayerDeath?.Invoke();
        
        // Optional: Disable player movement
        WASDMovement movement = GetComponent<WASDMovement>();
        if (movement != null)
        {
            movement.enabled = false;
        }
        
        // Optional: Disable weapon
        PlayerWeapon weapon = GetComponent<PlayerWeapon>();
        if (weapon != null)
        {
            weapon.enabled = false;
        }
    }
    
    // Public getters
    public int GetCurrentHealth() { return currentHealth; }
    public int GetMaxHealth() { return maxHealth; }
    /// <summary>
    /// Divides by maxHealth, so maxHealth must be non-zero.
    /// </summary>
    public float GetHealthPercentage() { return (float)currentHealth / maxHealth; }
    public bool IsInvulnerable() { return isInvulnerable; }
    public bool IsAlive() { return currentHealth > 0; }
    public bool CanTakeDamage() { return !isInvulnerable && currentHealth > 0; }
    
    // Collision detection for AI weapons
    private void OnTriggerEnter2D(Collider2D other)
    {
        // Both the "Enemy" and "AI" tags count as hostile, the same rule used by the weapon and
        // the wave spawner.
        if (other.CompareTag("Enemy") || other.CompareTag("AI"))
        {
            TakeDamageFromAI();
        }
    }
    
    /// <summary>
    /// Contact through a solid collision does damage as well as a trigger overlap; invulnerability
    /// stops one touch from landing twice within the window.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Enemy") || collision.gameObject.CompareTag("AI"))
        {
            TakeDamageFromAI();
        }
    }
    
    // Visual debugging
    void OnDrawGizmosSelected()
    {
        if (Application.isPlaying)
        {
            // The gizmo bar grows from its centre, so the green fill shrinks towards the middle
            // rather than from the left.
            Vector3 healthBarPos = transform.position + Vector3.up * 1.5f + Vector3.left * 0.5f;
            Gizmos.color = Color.red;
            Gizmos.DrawCube(healthBarPos, new Vector3(1f, 0.1f, 0f));
            
            Gizmos.color = Color.green;
            float healthPercent = (float)currentHealth / maxHealth;
            Gizmos.DrawCube(healthBarPos, new Vector3(healthPercent, 0.1f, 0f));
        }
    }
}
