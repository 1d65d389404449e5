/*
 * Sets up the object it sits on as ground once, at Start. It takes the existing Collider2D or adds
 * a BoxCollider2D, makes it a trigger when jump-through is on, gives it a physics material and
 * moves an object on the Default layer to layer 8. The setters later change the same isTrigger
 * flag, and a selected object draws its collider's outline.
 */
using UnityEngine;

public class floor : MonoBehaviour
{
    [Header("Ground Settings")]
    public bool isSolidGround = true;
    public bool canBeJumpedThrough = false;

    [Header("Ground Properties")]
    public float friction = 0.4f;
    public PhysicsMaterial2D groundPhysicsMaterial;

    private Collider2D groundCollider;

    void Start()
    {
        // Get or add collider
        groundCollider = GetComponent<Collider2D>();
        if (groundCollider == null)
        {
            // A BoxCollider2D is added only when no Collider2D of any kind is present; an existing
            // one is kept and configured instead.
            groundCollider = gameObject.AddComponent<BoxCollider2D>();
        }

        // Set up ground properties
        if (canBeJumpedThrough)
        {
            // A trigger collider lets every body pass through and only reports overlaps, so a
            // jump-through floor gives no support from any side.
            groundCollider.isTrigger = true;
        }
        else
        {
            groundCollider.isTrigger = false;
        }

        // Set up physics material
        SetupPhysicsMaterial();

        // Set ground layer
        SetupGroundLayer();
    }

    private void SetupPhysicsMaterial()
    {
        // An assigned material is used as is, so the friction field takes effect only when no
        // material is set, and only at Start.
        if (groundPhysicsMaterial == null)
        {
            groundPhysicsMaterial = new PhysicsMaterial2D("GroundMaterial");
            groundPhysicsMaterial.friction = friction;
            groundPhysicsMaterial.bounciness = 0f;
        }

        groundCollider.sharedMaterial = groundPhysicsMaterial;
    }

    private void SetupGroundLayer()
    {
        // Move to layer 8 if still on the Default layer
        if (gameObject.layer == 0)
        {
            gameObject.layer = 8;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Allow players to pass through if canBeJumpedThrough is true
        if (canBeJumpedThrough && other.CompareTag("Player"))
        {
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (canBeJumpedThrough && other.CompareTag("Player"))
        {
        }
    }

    // Collision detection for solid ground
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (isSolidGround)
        {
        }
    }

    // Method to toggle ground type
    public void SetSolid(bool solid)
    {
        isSolidGround = solid;
        if (groundCollider != null)
        {
            // isTrigger is the one flag behind both setters, so whichever of SetSolid and
            // SetJumpThrough is called later wins, and neither updates the other's bool.
            groundCollider.isTrigger = !solid;
        }
    }

    public void SetJumpThrough(bool jumpThrough)
    {
        canBeJumpedThrough = jumpThrough;
        if (groundCollider != null)
        {
            groundCollider.isTrigger = jumpThrough;
        }
    }

    void OnDrawGizmosSelected()
    {
        // Draw the ground collider in the editor
        if (groundCollider != null)
        {
            // groundCollider is filled only in Start, so nothing is drawn until the component has
            // started in play mode.
            Gizmos.color = isSolidGround ? Color.green : Color.yellow;

            // Handle different collider types
            BoxCollider2D boxCollider = groundCollider as BoxCollider2D;
            if (boxCollider != null)
            {
                Vector3 center = transform.TransformPoint(boxCollider.offset);
                Vector3 size = Vector3.Scale(boxCollider.size, transform.lossyScale);
                Gizmos.DrawWireCube(center, size);
            }
            else
            {
                CircleCollider2D circleCollider = groundCollider as CircleCollider2D;
                if (circleCollider != null)
                {
                    Vector3 center = transform.TransformPoint(circleCollider.offset);
                    float radius = circleCollider.radius * Mathf.Max(transform.lossyScale.x, transform.lossyScale.y);
                    Gizmos.DrawWireSphere(center, radius);
                }
            }
        }

    }
}
