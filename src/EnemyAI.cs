/*
 * Drives a four-state enemy (patrol, chase, attack, wait). Each frame it measures its distance to
 * the player, picks a state in UpdateAIState, acts on it in ExecuteCurrentState and then counts
 * down the wait timer, in that order. Movement sets the Rigidbody2D's horizontal velocity when a
 * body is present and uses Transform.Translate otherwise. Attacks are limited by a cooldown and
 * call TakeDamage on a PlayerHealth on the player's object, while colour and sprite follow state
 * changes through ChangeColor and ChangeSprite. Patrol points are made on the spot when none are
 * set, and public setters let other scripts switch movement, attacks, speed, damage and state.
 */
using UnityEngine;

public class EnemyAI : MonoBehaviour
{
    [Header("AI Settings")]
    public Transform player;
    public Transform[] patrolPoints;
    public float moveSpeed = 2f;
    public float attackRange = 1.5f;
    public float detectionRange = 5f;
    public float attackCooldown = 2f;
    
    [Header("AI Behavior")]
    public bool canMove = true;
    public bool canAttack = true;
    public bool patrolMode = true;
    public float waitTime = 2f;
    
    [Header("Attack Settings")]
    public int attackDamage = 25;
    public float attackDuration = 0.5f;
    
    [Header("Visual Feedback")]
    public Color normalColor = Color.red;
    public Color attackColor = Color.yellow;
    public Color detectionColor = Color.orange;
    
    [Header("Sprite Changes")]
    public Sprite normalSprite;
    public Sprite madSprite;
    public bool changeSpriteOnState = true;
    
    /// <summary>
    /// Starts in Patrolling; written by the transitions in UpdateAIState, by Patrol on reaching a
    /// point, by the T key and by SetState.
    /// </summary>
    private AIState currentState = AIState.Patrolling;
    private Rigidbody2D rb;
    private SpriteRenderer spriteRenderer;
    private Animator animator;
    /// <summary>
    /// Zero at start, so the first attack waits until Time.time itself reaches attackCooldown.
    /// </summary>
    private float lastAttackTime = 0f;
    private int currentPatrolIndex = 0;
    /// <summary>
    /// Set to waitTime on reaching a patrol point and counted down by UpdateTimers; Waiting ends
    /// once it is zero or below.
    /// </summary>
    private float waitTimer = 0f;
    private Vector2 lastKnownPlayerPosition;
    /// <summary>
    /// UpdateAIState keeps this with hysteresis rather than recomputing it as a plain range test.
    /// </summary>
    private bool playerDetected = false;
    
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        animator = GetComponent<Animator>();
        
        // Find player if not assigned
        if (player == null)
        {
            // Looks first for the Player tag, then for any PlayerHealth object; if both fail,
            // Update does nothing but log a warning every frame.
            GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
            if (playerObj != null)
            {
                player = playerObj.transform;
            }
            else
            {
                // Try to find player by PlayerHealth component
                PlayerHealth playerHealth = FindFirstObjectByType<PlayerHealth>();
                if (playerHealth != null)
                {
                    player = playerHealth.transform;
                }
            }
        }
        
        // Set initial color and sprite
        if (spriteRenderer != null)
        {
            spriteRenderer.color = normalColor;
            if (normalSprite != null)
            {
                spriteRenderer.sprite = normalSprite;
            }
        }
        
        // Ensure animator is present
        if (animator == null)
        {
            Debug.LogError("EnemyAI: No Animator component found on the enemy!");
        }
        else
        {
            // Play the default animation
            animator.Play("Sponge");
        }
        
        // Set up patrol points if none exist
        if (patrolMode && patrolPoints.Length == 0)
        {
            // Runs only with patrol mode on and an empty array; an array with entries is used as
            // given.
            CreateDefaultPatrolPoints();
        }
    }
    
    void Update()
    {
        if (player == null) 
        {
            Debug.LogWarning("EnemyAI: No player assigned!");
            return;
        }
        
        float distanceToPlayer = Vector2.Distance(transform.position, player.position);
        
        // Debug logging
        Debug.Log($"EnemyAI: State = {currentState}, Distance to player = {distanceToPlayer:F2}, " +
                  $"Player detected = {playerDetected}, CanAttack = {canAttack}, AttackRange = {attackRange}");
        
        // Transitions come before actions, so a state picked this frame acts this frame; the timer
        // is decremented afterwards, so Waiting is left on the first frame after it runs out.
        UpdateAIState(distanceToPlayer);
        ExecuteCurrentState();
        UpdateTimers();
        
        // Manual attack trigger for testing (press T key)
        if (Input.GetKeyDown(KeyCode.T))
        {
            Debug.Log("EnemyAI: FORCING ATTACK STATE FOR TESTING!");
            // Forced after this frame's transitions and actions, so it takes effect next frame,
            // without the colour or sprite change a normal transition makes, and it is left again
            // if the player is beyond attackRange.
            currentState = AIState.Attacking;
        }
    }
    
    private void UpdateAIState(float distanceToPlayer)
    {
        // Check if player is in detection range
        if (distanceToPlayer <= detectionRange)
        {
            // Hysteresis: with detectionRange 5 the player is detected at 5 or closer and lost
            // only beyond 7.5; between 5 and 7.5 the previous value stands.
            playerDetected = true;
            lastKnownPlayerPosition = player.position;
        }
        else if (distanceToPlayer > detectionRange * 1.5f)
        {
            playerDetected = false;
        }
        
        // State transitions
        switch (currentState)
        {
            case AIState.Patrolling:
                // Whenever the distance is within detectionRange, playerDetected was just set true
                // above, so a chase starts exactly on that range test.
                if (playerDetected && distanceToPlayer <= detectionRange)
                {
                    currentState = AIState.Chasing;
                    ChangeColor(detectionColor);
                    ChangeSprite(AIState.Chasing);
                }
                break;
                
            case AIState.Chasing:
                // Attack is checked before losing the player, and with canAttack false a chasing
                // enemy never enters Attacking by distance.
                if (distanceToPlayer <= attackRange && canAttack)
                {
                    Debug.Log($"EnemyAI: Switching to ATTACKING state! Distance: {distanceToPlayer}, Attack Range: {attackRange}");
                    currentState = AIState.Attacking;
                    ChangeColor(attackColor);
                    ChangeSprite(AIState.Attacking);
                }
                else if (!playerDetected && distanceToPlayer > detectionRange * 1.5f)
                {
                    // The same threshold as the hysteresis above, so a chase goes on anywhere up
                    // to 1.5 times detectionRange.
                    Debug.Log("EnemyAI: Switching to PATROLLING state (lost player)");
                    currentState = AIState.Patrolling;
                    ChangeColor(normalColor);
                    ChangeSprite(AIState.Patrolling);
                }
                break;
                
            case AIState.Attacking:
                // Attacking has no exit other than distance; the enemy stays in it even if
                // canAttack is later turned off.
                if (distanceToPlayer > attackRange)
                {
                    currentState = AIState.Chasing;
                    ChangeColor(detectionColor);
                    ChangeSprite(AIState.Chasing);
                }
                break;
                
            case AIState.Waiting:
                // Waiting ignores the distance and returns to Patrolling, not Chasing, once the
                // timer runs out; a chase can then start on the next frame.
                if (waitTimer <= 0)
                {
                    currentState = AIState.Patrolling;
                    ChangeColor(normalColor);
                    ChangeSprite(AIState.Patrolling);
                }
                break;
        }
    }
    
    private void ExecuteCurrentState()
    {
        Debug.Log($"EnemyAI: Executing state: {currentState}");
        
        switch (currentState)
        {
            case AIState.Patrolling:
                Patrol();
                break;
            case AIState.Chasing:
                ChasePlayer();
                break;
            case AIState.Attacking:
                Debug.Log("EnemyAI: In ATTACKING state - calling AttackPlayer()");
                AttackPlayer();
                break;
            case AIState.Waiting:
                Wait();
                break;
        }
    }
    
    private void Patrol()
    {
        if (!canMove) 
        {
            Debug.Log("EnemyAI: Cannot move - canMove is false");
            return;
        }
        
        // Safety check for patrol points
        if (patrolPoints.Length == 0) 
        {
            Debug.Log("EnemyAI: No patrol points assigned");
            return;
        }
        
        // The index advances modulo the array's length, so with two points it alternates 0, 1, 0.
        Vector2 targetPoint = patrolPoints[currentPatrolIndex].position;
        if (rb != null)
        {
            // A body is driven along x alone, so it heads for the point at its own height
            targetPoint.y = transform.position.y;
        }
        Vector2 direction = (targetPoint - (Vector2)transform.position).normalized;
        
        Debug.Log($"EnemyAI: Patrolling to point {currentPatrolIndex}. Target: {targetPoint}, Direction: {direction}");
        
        // Apply movement
        if (rb != null)
        {
            // Only x is driven and y keeps the current velocity, so gravity and jumps still act.
            Vector2 targetVelocity = new Vector2(direction.x * moveSpeed, rb.linearVelocity.y);
            rb.linearVelocity = targetVelocity;
            Debug.Log($"EnemyAI: Using Rigidbody2D. Velocity: {targetVelocity}");
        }
        else
        {
            // Without a body the move is scaled by Time.deltaTime, so moveSpeed is in units per
            // second either way, and here it acts on both axes.
            Vector3 movement = direction * moveSpeed * Time.deltaTime;
            transform.Translate(movement);
            Debug.Log($"EnemyAI: Using Transform.Translate. Movement: {movement}");
        }
        
        // Check if reached patrol point
        if (Vector2.Distance(transform.position, targetPoint) < 0.5f)
        {
            // Reaching a point means coming within 0.5 units; with a body this is measured against
            // the point moved to the enemy's own height, so a point above or below still counts as
            // reached.
            Debug.Log($"EnemyAI: Reached patrol point {currentPatrolIndex}, moving to next point");
            currentPatrolIndex = (currentPatrolIndex + 1) % patrolPoints.Length;
            currentState = AIState.Waiting;
            // Switches straight to Waiting here, without the colour or sprite change that the
            // transitions in UpdateAIState make.
            waitTimer = waitTime;
        }
    }
    
    private void ChasePlayer()
    {
        if (!canMove) 
        {
            Debug.Log("EnemyAI: Cannot move - canMove is false");
            return;
        }
        
        // Normalized as a Vector3, so any depth difference shortens the x and y that are used.
        Vector2 directionToPlayer = (player.position - transform.position).normalized;
        Debug.Log($"EnemyAI: Chasing player. Direction: {directionToPlayer}, Move Speed: {moveSpeed}");
        
        // Chase the player
        if (rb != null)
        {
            // Chasing moves at 1.5 times moveSpeed: with the default 2 that is 3 units per second
            // horizontally, while the body keeps its vertical velocity.
            Vector2 targetVelocity = new Vector2(directionToPlayer.x * moveSpeed * 1.5f, rb.linearVelocity.y);
            rb.linearVelocity = targetVelocity;
            Debug.Log($"EnemyAI: Using Rigidbody2D. Velocity: {targetVelocity}");
        }
        else
        {
            Vector3 movement = directionToPlayer * moveSpeed * 1.5f * Time.deltaTime;
            transform.Translate(movement);
            Debug.Log($"EnemyAI: Using Transform.Translate. Movement: {movement}");
        }
        
        // Face the player
        if (directionToPlayer.x > 0)
        {
            // The sprite is mirrored by the sign of the x scale, replacing any other scale the
            // object had; a direction of exactly zero leaves the scale as it is.
            transform.localScale = new Vector3(1, 1, 1);
        }
        else if (directionToPlayer.x < 0)
        {
            transform.localScale = new Vector3(-1, 1, 1);
        }
    }
    
    private void AttackPlayer()
    {
        Debug.Log($"EnemyAI: AttackPlayer called. CanAttack: {canAttack}, Time since last attack: {Time.time - lastAttackTime}, Cooldown: {attackCooldown}");
        
        // Stop movement while attacking
        if (rb != null)
        {
            // Horizontal velocity is zeroed on every attacking frame, cooldown or not, so a body
            // stands still while gravity keeps acting.
            rb.linearVelocity = new Vector2(0, rb.linearVelocity.y);
        }
        
        // Attack if cooldown is over
        if (Time.time - lastAttackTime >= attackCooldown)
        {
            // With attackCooldown 2 and a hit at 10.0 seconds, the next hit comes on the first
            // frame at or after 12.0.
            Debug.Log("EnemyAI: Performing attack!");
            PerformAttack();
            // The time is stamped even when PerformAttack returns early because canAttack is
            // false.
            lastAttackTime = Time.time;
        }
        else
        {
            Debug.Log($"EnemyAI: Attack on cooldown. Time remaining: {attackCooldown - (Time.time - lastAttackTime):F2} seconds");
        }
    }
    
    private void PerformAttack()
    {
        // A disabled attack skips sprite, colour and damage alike.
        if (!canAttack) return;
        
        // Force sprite change to mad sprite immediately
        if (madSprite != null && spriteRenderer != null)
        {
            spriteRenderer.sprite = madSprite;
            Debug.Log("EnemyAI: FORCED sprite change to MAD sprite during attack!");
        }
        
        // Play attack animation/effect
        ChangeColor(attackColor);
        // ResetColor restores only the colour, and only while still attacking; the mad sprite
        // stays until a state change swaps it back.
        Invoke("ResetColor", attackDuration);
        
        // Deal damage to player
        PlayerHealth playerHealth = player.GetComponent<PlayerHealth>();
        // Damage goes only to a PlayerHealth on the player's own object, once per cooldown.
        if (playerHealth != null)
        {
            playerHealth.TakeDamage(attackDamage);
        }
        
        Debug.Log($"Enemy attacked player for {attackDamage} damage!");
    }
    
    private void Wait()
    {
        // Stop movement while waiting
        if (rb != null)
        {
            // Only horizontal motion stops; an enemy without a body simply does not move while
            // waiting.
            rb.linearVelocity = new Vector2(0, rb.linearVelocity.y);
        }
    }
    
    private void UpdateTimers()
    {
        // Decrementing stops once the timer is at or below zero, so it rests slightly negative
        // instead of falling further each frame.
        if (waitTimer > 0)
        {
            waitTimer -= Time.deltaTime;
        }
    }
    
    private void ChangeColor(Color newColor)
    {
        if (spriteRenderer != null)
        {
            spriteRenderer.color = newColor;
        }
    }
    
    private void ResetColor()
    {
        // Runs after attackDuration; if the enemy has left Attacking by then, the colour set by
        // that transition stays.
        if (spriteRenderer != null && currentState == AIState.Attacking)
        {
            spriteRenderer.color = normalColor;
        }
    }
    
    private void ChangeSprite(AIState state)
    {
        Debug.Log($"EnemyAI: ChangeSprite called with state: {state}");
        Debug.Log($"EnemyAI: changeSpriteOnState = {changeSpriteOnState}, spriteRenderer = {spriteRenderer != null}");
        
        if (!changeSpriteOnState) 
        {
            Debug.Log("EnemyAI: Sprite changing is disabled!");
            return;
        }
        
        if (spriteRenderer == null) 
        {
            Debug.LogError("EnemyAI: No SpriteRenderer found!");
            return;
        }
        
        // Patrolling, Waiting and Chasing all use the normal sprite and only Attacking uses the
        // mad one; a missing sprite leaves the current one showing.
        switch (state)
        {
            case AIState.Patrolling:
            case AIState.Waiting:
                if (normalSprite != null) 
                {
                    spriteRenderer.sprite = normalSprite;
                    Debug.Log("EnemyAI: Changed to normal sprite");
                }
                else 
                {
                    Debug.LogWarning("EnemyAI: Normal sprite is not assigned!");
                }
                break;
            case AIState.Chasing:
                if (normalSprite != null) 
                {
                    spriteRenderer.sprite = normalSprite;
                    Debug.Log("EnemyAI: Changed to normal sprite (chasing)");
                }
                else 
                {
                    Debug.LogWarning("EnemyAI: Normal sprite is not assigned!");
                }
                break;
            case AIState.Attacking:
                if (madSprite != null) 
                {
                    spriteRenderer.sprite = madSprite;
                    Debug.Log("EnemyAI: Changed to MAD sprite!");
                }
                else 
                {
                    Debug.LogWarning("EnemyAI: Mad sprite is not assigned!");
                }
                break;
        }
    }
    
    private void CreateDefaultPatrolPoints()
    {
        // Create default patrol points if none are assigned
        patrolPoints = new Transform[2];
        
        // Create patrol point left
        GameObject leftPoint = new GameObject("PatrolPoint_Left");
        // Replaces the array with two new scene objects, three units left and right of where the
        // enemy starts; they are not parented, so they stay put as the enemy moves.
        leftPoint.transform.position = transform.position + Vector3.left * 3f;
        patrolPoints[0] = leftPoint.transform;
        
        // Create patrol point right
        GameObject rightPoint = new GameObject("PatrolPoint_Right");
        rightPoint.transform.position = transform.position + Vector3.right * 3f;
        patrolPoints[1] = rightPoint.transform;
    }
    
    // Public methods for external control
    public void SetPlayer(Transform newPlayer)
    {
        player = newPlayer;
    }
    
    public void SetMoveSpeed(float speed)
    {
        moveSpeed = speed;
    }
    
    public void SetAttackDamage(int damage)
    {
        attackDamage = damage;
    }
    
    public void EnableMovement(bool enable)
    {
        canMove = enable;
    }
    
    public void EnableAttack(bool enable)
    {
        canAttack = enable;
    }
    
    public void SetState(AIState newState)
    {
        // Sets the state alone; colour and sprite change only at the next transition, and the
        // state machine may leave this state on the next frame.
        currentState = newState;
    }
    
    public AIState GetCurrentState()
    {
        return currentState;
    }
    
    public bool IsPlayerDetected()
    {
        return playerDetected;
    }
    
    public float GetDistanceToPlayer()
    {
        if (player != null)
        {
            return Vector2.Distance(transform.position, player.position);
        }
        // Returns float.MaxValue when there is no player, so any range test on the result reads as
        // out of range.
        return float.MaxValue;
    }
    
    // Debug visualization
    void OnDrawGizmosSelected()
    {
        // Draw detection range
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, detectionRange);
        
        // Draw attack range
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, attackRange);
        
        // Draw patrol points
        if (patrolPoints != null)
        {
            Gizmos.color = Color.blue;
            for (int i = 0; i < patrolPoints.Length; i++)
            {
                if (patrolPoints[i] != null)
                {
                    Gizmos.DrawWireSphere(patrolPoints[i].position, 0.3f);
                    
                    // Connect patrol points with lines
                    int nextIndex = (i + 1) % patrolPoints.Length;
                    // Each point links to the next with wrap-around, closing the loop; with two
                    // points the same segment is drawn twice.
                    if (patrolPoints[nextIndex] != null)
                    {
                        Gizmos.DrawLine(patrolPoints[i].position, patrolPoints[nextIndex].position);
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Nested in EnemyAI, so other scripts refer to it as EnemyAI.AIState.
    /// </summary>
    public enum AIState
    {
        Patrolling,
        Chasing,
        Attacking,
        Waiting
    }
}
