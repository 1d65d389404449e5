using UnityEngine;

/// <summary>
/// Weapon trigger that detects collisions with enemies and applies damage.
/// This component is attached to the player's weapon GameObject.
/// </summary>
public class WeaponTrigger : MonoBehaviour
{
    /// <summary>
    /// Stays null until SetWeapon is called, and hits are ignored until then.
    /// </summary>
    private PlayerWeapon weapon;
    
    /// <summary>
    /// Set the PlayerWeapon that owns this trigger
    /// </summary>
    /// <param name="weaponScript">The PlayerWeapon component</param>
    public void SetWeapon(PlayerWeapon weaponScript)
    {
        weapon = weaponScript;
    }
    
    /// <summary>
    /// Called when the weapon trigger enters a 2D collider
    /// </summary>
    /// <param name="other">The other collider that entered the trigger</param>
    void OnTriggerEnter2D(Collider2D other)
    {
        // Check if the weapon is attacking and hits an enemy
        if (weapon != null && weapon.IsAttacking())
        {
            // Check if the other object is an enemy
            if (other.CompareTag("Enemy") || other.CompareTag("AI"))
            {
                // Get the enemy's health component
                EnemyHealth enemyHealth = other.GetComponent<EnemyHealth>();
                // Unlike the overlap check in PlayerWeapon, an enemy without EnemyHealth is left
                // alone here.
                if (enemyHealth != null)
                {
                    // Deal damage to the enemy
                    enemyHealth.TakeDamage(weapon.weaponDamage);
                    Debug.Log($"WeaponTrigger: Hit enemy for {weapon.weaponDamage} damage!");
                }
            }
        }
    }
}
