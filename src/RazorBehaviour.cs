/*
 * Sends a Razor projectile across the field that deals repeated damage while it overlaps the
 * opposing hitbox, for up to five seconds. Start sets direction, owner and rank from the parent.
 * Update advances both the tick timer and the lifetime. OnTriggerStay2D spends the tick timer to
 * apply a hit and spawn a hit effect, and OnDestroy spawns one last effect where the projectile
 * ends.
 */
using UnityEngine;

public class RazorBehaviour : MonoBehaviour
{
    private int rank;
    public int projectileSpeed;
    /// <summary>
    /// Counts from spawn and is reset only by a hit, so the first contact after 0.15 seconds of
    /// flight hits at once.
    /// </summary>
    private float tickTimer;
    private float duration;
    public GameObject hitPrefab;
    public string owner;
    private string thisAbilityName = "Razor";

    void Start()
    {
        Rigidbody2D rb = GetComponent<Rigidbody2D>();

        // A parent named neither Player nor Enemy leaves the projectile stationary, with no owner
        // and rank 0.
        if (transform.parent.name == "Player")
        {
            rb.velocity = Vector2.right * projectileSpeed;
            owner = "Player";

            if (EquippedAbilities.equippedAbility1 != null && EquippedAbilities.equippedAbility1.name == thisAbilityName)
            {
                rank = EquippedAbilities.ability1rank - 1;
            }

            if (EquippedAbilities.equippedAbility2 != null && EquippedAbilities.equippedAbility2.name == thisAbilityName)
            {
                rank = EquippedAbilities.ability2rank - 1;
            }

            if (EquippedAbilities.equippedAbility3 != null && EquippedAbilities.equippedAbility3.name == thisAbilityName)
            {
                rank = EquippedAbilities.ability3rank - 1;
            }

            if (EquippedAbilities.equippedAbility4 != null && EquippedAbilities.equippedAbility4.name == thisAbilityName)
            {
                rank = EquippedAbilities.ability4rank - 1;
            }
        }
        else if (transform.parent.name == "Enemy")
        {
            rb.velocity = Vector2.left * projectileSpeed;
            owner = "Enemy";

            if (Enemy.instance.ability1 != null && Enemy.instance.ability1.name == thisAbilityName)
            {
                rank = Enemy.instance.ability1rank - 1;
            }

            if (Enemy.instance.ability2 != null && Enemy.instance.ability2.name == thisAbilityName)
            {
                rank = Enemy.instance.ability2rank - 1;
            }

            if (Enemy.instance.ability3 != null && Enemy.instance.ability3.name == thisAbilityName)
            {
                rank = Enemy.instance.ability3rank - 1;
            }

            if (Enemy.instance.ability4 != null && Enemy.instance.ability4.name == thisAbilityName)
            {
                rank = Enemy.instance.ability4rank - 1;
            }
        }
        AudioManager.instance.Play("Razor");
    }

    void Update()
    {
        tickTimer += Time.deltaTime;
        duration += Time.deltaTime;
        if (duration >= 5)
        {
            Destroy(gameObject);
        }
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        if (transform.parent.name == "Enemy" && collision.gameObject.tag == "Player")
        {
            // The timer is reset to 0 rather than reduced by 0.15, so frame-time overshoot is lost
            // and there is at most one hit per 0.15 seconds of contact.
            if (tickTimer >= 0.15)
            {
                // The enemy adds a quarter of melee power, while the player adds only a tenth.
                PlayerStats.instance.TakeDamage(Razor.damage[rank] + (Enemy.instance.meleeAttackPower / 4), false);
                // The effect is offset 100 units further along the direction of travel and 100
                // units up. The player's branch mirrors this to the right and turns the effect 180
                // degrees.
                Instantiate(hitPrefab, new Vector2(transform.position.x-100, transform.position.y+100), Quaternion.identity);
                tickTimer = 0;
            }
        }
        else if (transform.parent.name == "Player" && collision.gameObject.tag == "EnemyHitbox")
        {
            if (tickTimer >= 0.15)
            {
                Enemy.instance.TakeDamage(Razor.damage[rank] + (PlayerStats.instance.meleeAttackPower / 10), false);
                Instantiate(hitPrefab, new Vector2(transform.position.x + 100, transform.position.y + 100), Quaternion.Euler(0, 180, 0));
                tickTimer = 0;
            }
        }
    }

    /// <summary>
    /// Also runs when the five-second lifetime ends, so an effect appears even if nothing was hit.
    /// </summary>
    void OnDestroy()
    {
        if (owner == "Enemy")
        {
            Instantiate(hitPrefab, transform.position, Quaternion.identity);
        }
        else
        {
            Instantiate(hitPrefab, transform.position, Quaternion.Euler(0, 180, 0));
        }
    }
}
