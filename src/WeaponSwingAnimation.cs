using UnityEngine;

/// <summary>
/// Swings the weapon about z from one side of its rest angle to the other.
/// PlayerWeapon adds this to the weapon object it builds and starts it on every attack.
/// </summary>
public class WeaponSwingAnimation : MonoBehaviour
{
    [Header("Swing Settings")]
    public float swingAngle = 60f; // Degrees either side of rest
    public float swingTime = 0.2f; // Matches PlayerWeapon's 0.2 s attack window

    private float swingTimer = 0f;
    private bool isSwinging = false;

    // Called to start a swing, or to start it again if one is running
    public void StartSwing()
    {
        isSwinging = true;
        swingTimer = 0f;
    }

    void Update()
    {
        if (!isSwinging) return;

        swingTimer += Time.deltaTime;
        if (swingTimer >= swingTime)
        {
            // Swing over: back at rest
            isSwinging = false;
            transform.localEulerAngles = Vector3.zero;
            return;
        }

        // Turn from +swingAngle down to -swingAngle over the swing time
        float progress = swingTimer / swingTime;
        transform.localEulerAngles = new Vector3(0, 0, swingAngle * (1f - 2f * progress));
    }
}
