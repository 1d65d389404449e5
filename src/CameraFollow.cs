/*
 * Moves the object it is on toward a target's position plus an offset each LateUpdate, which runs
 * after every Update, so the target has already moved this frame. Start fills in a missing target
 * from the object tagged Player. Per-axis flags, optional rectangular bounds and a choice between
 * SmoothDamp easing and snapping then shape each frame's result. The velocity field carries
 * SmoothDamp's state from one frame to the next.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    [Header("Follow Settings")]
    public Transform target;
    public float followSpeed = 2f;
    public Vector3 offset = new Vector3(0, 0, -10);
    
    [Header("Follow Options")]
    public bool followX = true;
    public bool followY = true;
    public bool smoothFollow = true;
    
    [Header("Bounds (Optional)")]
    public bool useBounds = false;
    public float minX = -10f;
    public float maxX = 10f;
    public float minY = -5f;
    public float maxY = 5f;

    void Start()
    {
        // Find player if no target is assigned
        if (target == null)
        {
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            if (player != null)
            {
                target = player.transform;
            }
            else
            {
                Debug.LogWarning("CameraFollow: No target assigned and no Player found. Please assign a target in the inspector.");
            }
        }
    }

    void LateUpdate()
    {
        if (target == null) return;

        // Calculate desired position
        Vector3 desiredPosition = target.position + offset;

        // Apply follow settings
        if (!followX)
            desiredPosition.x = transform.position.x;
        // A disabled axis copies the camera's own current coordinate, so that axis simply stays
        // where it is.
        if (!followY)
            desiredPosition.y = transform.position.y;

        // Apply bounds if enabled
        if (useBounds)
        {
            // Bounds clamp the camera's centre, not the edges of its view; with the defaults, x
            // stays in -10..10 and y in -5..5.
            desiredPosition.x = Mathf.Clamp(desiredPosition.x, minX, maxX);
            desiredPosition.y = Mathf.Clamp(desiredPosition.y, minY, maxY);
        }

        // Apply movement
        if (smoothFollow)
        {
            // Smoothing time is the inverse of speed: followSpeed 2 gives 0.5 seconds, so a larger
            // followSpeed catches up faster.
            transform.position = Vector3.SmoothDamp(transform.position, desiredPosition, ref velocity, 1f / followSpeed);
        }
        else
        {
            transform.position = desiredPosition;
        }
    }

    // Public methods for external control
    public void SetTarget(Transform newTarget)
    {
        target = newTarget;
    }

    public void SetFollowSpeed(float speed)
    {
        followSpeed = speed;
    }

    public void SetBounds(bool enabled, float minX, float maxX, float minY, float maxY)
    {
        useBounds = enabled;
        this.minX = minX;
        this.maxX = maxX;
        this.minY = minY;
        this.maxY = maxY;
    }

    /// <summary>
    /// SmoothDamp carries this between frames by reference; nothing resets it, SetTarget included.
    /// </summary>
    private Vector3 velocity = Vector3.zero;

    void OnDrawGizmosSelected()
    {
        // Draw bounds if enabled
        if (useBounds)
        {
            Gizmos.color = Color.yellow;
            // The box is the clamp rectangle: with the defaults it has centre (0, 0) and size 20
            // by 10, drawn at the camera's depth.
            Vector3 center = new Vector3((minX + maxX) / 2, (minY + maxY) / 2, transform.position.z);
            Vector3 size = new Vector3(maxX - minX, maxY - minY, 0);
            Gizmos.DrawWireCube(center, size);
        }
    }
} 
