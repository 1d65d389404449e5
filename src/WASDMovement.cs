using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Simple WASD movement system for 2D player.
/// Handles basic movement with WASD keys.
/// </summary>
public class WASDMovement : MonoBehaviour
{
    [Header("Movement Settings")]
    public float moveSpeed = 5f;
    public float jumpForce = 10f;
    public float groundCheckRadius = 0.2f;
    /// <summary>
    /// A mask value of 1 is the Default layer only.
    /// </summary>
    public LayerMask groundLayerMask = 1;
    
    [Header("Ground Check")]
    public Transform groundCheck;
    
    private Rigidbody2D rb;
    private bool isGrounded;
    private float horizontalInput;
    private bool jumpPressed;
    
    void Start()
    {
        // Get the Rigidbody2D component
        rb = GetComponent<Rigidbody2D>();
        
        // Create ground check if not assigned
        if (groundCheck == null)
        {
            GameObject groundCheckObj = new GameObject("GroundCheck");
            groundCheckObj.transform.SetParent(transform);
            // A generated ground check sits half a unit below the pivot, which matches a collider
            // about one unit tall.
            groundCheckObj.transform.localPosition = new Vector3(0, -0.5f, 0);
            groundCheck = groundCheckObj.transform;
        }
    }
    
    /// <summary>
    /// Input is read every frame so key presses are not missed; the velocity itself is applied in
    /// FixedUpdate.
    /// </summary>
    void Update()
    {
        // Handle input using new Input System
        horizontalInput = 0f;
        
        if (Keyboard.current != null)
        {
            // Check for A key (or left arrow)
            if (Keyboard.current.aKey.isPressed || Keyboard.current.leftArrowKey.isPressed)
            {
                horizontalInput = -1f;
            }
            // Check for D key (or right arrow)
            if (Keyboard.current.dKey.isPressed || Keyboard.current.rightArrowKey.isPressed)
            {
                // If both directions are held, right wins, because it is checked last.
                horizontalInput = 1f;
            }
            
            // Check for jump input (Space or W)
            if (Keyboard.current.spaceKey.wasPressedThisFrame || Keyboard.current.wKey.wasPressedThisFrame)
            {
                // isGrounded comes from the previous frame's CheckGrounded, since the check runs
                // after input is read.
                if (isGrounded)
                {
                    Jump();
                }
            }
        }
        
        // Debug: Print input values
        if (horizontalInput != 0)
        {
            Debug.Log($"Horizontal Input: {horizontalInput}");
        }
        
        // Check if player is grounded
        CheckGrounded();
    }
    
    void FixedUpdate()
    {
        // Handle movement in FixedUpdate for consistent physics
        Move();
    }
    
    void Move()
    {
        // Apply horizontal movement
        Vector2 velocity = new Vector2(horizontalInput * moveSpeed, rb.linearVelocity.y);
        // Sets horizontal velocity directly each physics step, so any outside horizontal push is
        // cancelled unless input is zero, which also sets it to zero.
        rb.linearVelocity = velocity;
        
        // Debug: Print movement values
        if (horizontalInput != 0)
        {
            Debug.Log($"Moving with velocity: {velocity}");
        }
    }
    
    void Jump()
    {
        // Apply jump force
        rb.linearVelocity = new Vector2(rb.linearVelocity.x, jumpForce);
    }
    
    void CheckGrounded()
    {
        // Check if player is touching the ground
        isGrounded = Physics2D.OverlapCircle(groundCheck.position, groundCheckRadius, groundLayerMask);
    }
    
    // Visual debugging
    void OnDrawGizmosSelected()
    {
        if (groundCheck != null)
        {
            Gizmos.color = isGrounded ? Color.green : Color.red;
            Gizmos.DrawWireSphere(groundCheck.position, groundCheckRadius);
        }
    }
}
