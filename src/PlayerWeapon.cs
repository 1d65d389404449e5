using UnityEngine;

/// <summary>
/// Simple player weapon system.
/// Gives the player a weapon that can be attached and used.
/// </summary>
public class PlayerWeapon : MonoBehaviour
{
    [Header("Weapon Settings")]
    public Sprite weaponSprite;
    public Transform weaponParent;
    public Vector3 weaponOffset = new Vector3(0.5f, 0f, 0f); // Weapon position relative to player
    public bool flipWithPlayer = true;
    
    [Header("Weapon Behavior")]
    public bool canAttack = true;
    public float attackCooldown = 0.5f;
    public float attackRange = 2f;
    public int weaponDamage = 50;
    
    [Header("Visual Settings")]
    public bool showWeaponTrail = false;
    public Color weaponTrailColor = Color.white;
    public float trailDuration = 0.2f;

    [Header("Input Settings")]
    public KeyCode attackKey = KeyCode.Mouse0;
    public KeyCode alternativeAttackKey = KeyCode.Space;
    
    private SpriteRenderer weaponRenderer;
    private GameObject weaponObject;
    private float lastAttackTime = 0f;
    private bool isAttacking = false;
    private PlayerHealth playerHealth;
    private WASDMovement playerMovement;
    private WeaponSwingAnimation swingAnimation;
    
    void Start()
    {
        // Get references
        playerHealth = GetComponent<PlayerHealth>();
        playerMovement = GetComponent<WASDMovement>();
        
        // Set default weapon parent if not set
        if (weaponParent == null)
        {
            weaponParent = transform;
        }
        
        // Create weapon
        CreateWeapon();
    }
    
    void Update()
    {
        // Handle weapon input
        HandleWeaponInput();
        
        // Update weapon position
        UpdateWeaponPosition();
        
        // Handle weapon flipping
        HandleWeaponFlipping();
    }
    
    /// <summary>
    /// Builds the weapon object at runtime as a child of weaponParent, with a sprite, a trigger
    /// collider, the hit relay and the swing animation.
    /// </summary>
    void CreateWeapon()
    {
        // Create weapon GameObject
        weaponObject = new GameObject("PlayerWeapon");
        weaponObject.transform.SetParent(weaponParent);
        weaponObject.transform.localPosition = weaponOffset;
        
        // Add SpriteRenderer
        weaponRenderer = weaponObject.AddComponent<SpriteRenderer>();
        weaponRenderer.sprite = weaponSprite;
        weaponRenderer.sortingOrder = 1; // Render above player
        
        // Add weapon collider for damage detection
        BoxCollider2D weaponCollider = weaponObject.AddComponent<BoxCollider2D>();
        weaponCollider.isTrigger = true;
        weaponCollider.size = new Vector2(1f, 0.5f);
        
        // Add weapon rigidbody for proper collision detection
        if (GetComponent<Rigidbody2D>() == null)
        {
            Rigidbody2D weaponRb = weaponObject.AddComponent<Rigidbody2D>();
            weaponRb.bodyType = RigidbodyType2D.Kinematic;
            weaponRb.gravityScale = 0f;
        }
        
        // Create weapon trigger for damage detection
        WeaponTrigger weaponTrigger = weaponObject.AddComponent<WeaponTrigger>();
        // The trigger needs this back-reference to read IsAttacking and weaponDamage; without it,
        // it never deals damage.
        weaponTrigger.SetWeapon(this);
        
        // Setup swing animation
        swingAnimation = weaponObject.AddComponent<WeaponSwingAnimation>();
        
        Debug.Log("PlayerWeapon: Weapon created and attached to player");
    }
    
    void HandleWeaponInput()
    {
        // Check for attack input
        if ((Input.GetKeyDown(attackKey) || Input.GetKeyDown(alternativeAttackKey)) && canAttack && !isAttacking)
        {
            // A press made during cooldown is dropped, not queued.
            if (Time.time - lastAttackTime >= attackCooldown)
            {
                Attack();
            }
            else
            {
                Debug.Log($"Weapon on cooldown. Time remaining: {attackCooldown - (Time.time - lastAttackTime):F2} seconds");
            }
        }
    }
    
    /// <summary>
    /// Damage comes from two places: the instant overlap check here, and WeaponTrigger for contacts
    /// during the 0.2 s isAttacking window. One enemy can therefore be hit twice in a single swing.
    /// </summary>
    void Attack()
    {
        Debug.Log("PlayerWeapon: Player attacking!");
        
        isAttacking = true;
        lastAttackTime = Time.time;
        
        // Trigger attack animation
        if (swingAnimation != null)
        {
            swingAnimation.StartSwing();
        }
        
        // Visual attack effect
        if (weaponRenderer != null)
        {
            StartCoroutine(WeaponAttackAnimation());
        }
        
        // Check for enemies in range
        CheckForEnemiesInRange();
        
        // Reset attack state after short delay
        Invoke(nameof(ResetAttack), 0.2f);
    }
    
    void CheckForEnemiesInRange()
    {
        // The overlap is centred on the player, not on the weapon, so attackRange reaches behind
        // the player as well.
        Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, attackRange);
        
        foreach (Collider2D collider in colliders)
        {
            if (collider != null && (collider.CompareTag("Enemy") || collider.CompareTag("AI")))
            {
                EnemyHealth enemyHealth = collider.GetComponent<EnemyHealth>();
                if (enemyHealth != null)
                {
                    enemyHealth.TakeDamage(weaponDamage);
                    Debug.Log($"PlayerWeapon: Hit enemy for {weaponDamage} damage!");
                }
                else
                {
                    // If no EnemyHealth component, just destroy the enemy
                    Debug.Log("PlayerWeapon: Hit enemy (no health script)");
                    // An enemy-tagged object with no EnemyHealth is destroyed outright on a hit.
                    Destroy(collider.gameObject);
                }
            }
        }
    }
    
    void UpdateWeaponPosition()
    {
        if (weaponObject != null)
        {
            // Calculate weapon position based on player movement
            Vector3 targetPosition = weaponOffset;
            
            // Add some movement-based offset for more dynamic feel
            if (playerMovement != null)
            {
                // Assumes the player has a Rigidbody2D whenever WASDMovement is present; this
                // throws if the body is missing.
                Vector2 velocity = playerMovement.GetComponent<Rigidbody2D>().linearVelocity;
                // Example: a velocity of (5, 10) moves the weapon by (0.5, 0.5).
                targetPosition += new Vector3(velocity.x * 0.1f, velocity.y * 0.05f, 0);
            }
            
            // HandleWeaponFlipping runs after this in the same Update and keeps this velocity offset.
            weaponObject.transform.localPosition = targetPosition;
        }
    }
    
    void HandleWeaponFlipping()
    {
        if (!flipWithPlayer || weaponObject == null) return;
        
        // Get player's horizontal scale (negative means flipped)
        float playerScaleX = transform.localScale.x;
        bool playerIsFlipped = playerScaleX < 0;
        
        // Update weapon scale to match player
        Vector3 weaponScale = weaponObject.transform.localScale;
        // Keeps the weapon's own scale size and copies only the sign from the player's x scale.
        weaponScale.x = Mathf.Abs(weaponScale.x) * Mathf.Sign(playerScaleX);
        weaponObject.transform.localScale = weaponScale;
        
        // Update weapon position based on flip state
        Vector3 flippedOffset = weaponObject.transform.localPosition;
        if (playerIsFlipped)
        {
            flippedOffset.x -= 2f * weaponOffset.x;
        }
        weaponObject.transform.localPosition = flippedOffset;
    }
    
    System.Collections.IEnumerator WeaponAttackAnimation()
    {
        if (weaponRenderer == null) yield break;
        
        // Store original values
        Vector3 originalScale = weaponObject.transform.localScale;
        Color originalColor = weaponRenderer.color;
        
        // Attack animation
        float animationTime = 0.1f;
        float elapsedTime = 0f;
        
        while (elapsedTime < animationTime)
        {
            elapsedTime += Time.deltaTime;
            float progress = elapsedTime / animationTime;
            
            // Scale up and down
            float scaleMultiplier = 1f + Mathf.Sin(progress * Mathf.PI) * 0.3f;
            weaponObject.transform.localScale = originalScale * scaleMultiplier;
            
            // Flash color
            weaponRenderer.color = Color.Lerp(originalColor, Color.white, Mathf.Sin(progress * Mathf.PI));
            
            yield return null;
        }
        
        // Restore original values
        weaponObject.transform.localScale = originalScale;
        weaponRenderer.color = originalColor;
    }
    
    void ResetAttack()
    {
        isAttacking = false;
    }
    
    // Public methods for weapon customization
    public void SetWeaponSprite(Sprite newSprite)
    {
        weaponSprite = newSprite;
        if (weaponRenderer != null)
        {
            weaponRenderer.sprite = newSprite;
        }
    }
    
    public void SetWeaponDamage(int damage)
    {
        weaponDamage = damage;
    }
    
    public void SetAttackCooldown(float cooldown)
    {
        attackCooldown = cooldown;
    }
    
    /// <summary>
    /// Turning the weapon off hides the object, so its trigger stops reporting contacts too.
    /// </summary>
    public void EnableWeapon(bool enable)
    {
        canAttack = enable;
        if (weaponObject != null)
        {
            weaponObject.SetActive(enable);
        }
    }
    
    public bool IsAttacking()
    {
        return isAttacking;
    }
    
    public float GetAttackCooldownRemaining()
    {
        // Never returns less than zero.
        return Mathf.Max(0, attackCooldown - (Time.time - lastAttackTime));
    }
    
    // Visual debugging
    void OnDrawGizmosSelected()
    {
        // Draw attack range
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, attackRange);
        
        // Draw weapon position
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position + weaponOffset, 0.2f);
    }
}
