/*
 * Fires a Stun Shot arrow toward the opposing side. On its first hit it deals rank-based damage
 * plus ranged power, then stuns the target for three seconds unless the target is immune. Start
 * picks direction, owner, rank and arrow sprite from the parent's name. OnTriggerEnter2D applies
 * damage and stun and destroys the arrow, and OnDestroy leaves the hit effect.
 */
using UnityEngine;

public class StunShotBehaviour : MonoBehaviour
{
    private int rank;
    public int projectileSpeed;
    /// <summary>
    /// Its sprite is swapped in Start for the shooter's weapon arrow, so the prefab's own sprite
    /// shows only for a player without a Range weapon.
    /// </summary>
    public SpriteRenderer arrow;
    public GameObject hitPrefab;
    public string owner;
    private string thisAbilityName = "Stun Shot";

    void Start()
    {
        Rigidbody2D rb = GetComponent<Rigidbody2D>();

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

            // For the player, only a Range weapon replaces the sprite, while the enemy's weapon
            // arrow is always used.
            if (Inventory.instance.equippedWeapon.itemSubtype == "Range")
            {
                arrow.sprite = Inventory.instance.equippedWeapon.bowArrow;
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

            arrow.sprite = Enemy.instance.weapon.bowArrow;
        }
        AudioManager.instance.Play("SkillArrowShoot");
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (transform.parent.name == "Enemy" && collision.gameObject.tag == "Player")
        {
            // Ranged power is divided by 2.5 as a float, so power 50 adds 20. Damage is applied
            // before the immunity check, so an immune target still takes it and only skips the
            // stun.
            PlayerStats.instance.TakeDamage(StunShot.damage[rank] + (Enemy.instance.rangeAttackPower / 2.5f), false);
            if (!PlayerStats.instance.isImmune)
            {
                Player.instance.StunPlayer(3f);
            }
            Destroy(gameObject);
        }
        else if (transform.parent.name == "Player" && collision.gameObject.tag == "EnemyHitbox")
        {
            Enemy.instance.TakeDamage(StunShot.damage[rank] + (PlayerStats.instance.rangeAttackPower / 2.5f), false);
            if (!Enemy.instance.isImmune)
            {
                Enemy.instance.StunEnemy(3f);
            }
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// The rotations are the reverse of the other projectiles here: enemy hits turn the effect 180
    /// degrees about Y, and player hits leave it unrotated.
    /// </summary>
    void OnDestroy()
    {
        if (owner == "Enemy")
        {
            Instantiate(hitPrefab, transform.position, Quaternion.Euler(0, 180, 0));
        }
        else
        {
            Instantiate(hitPrefab, transform.position, Quaternion.identity);
        }
    }
}
