/*
 * Moves a Mortal Blow projectile toward the opposing side and, on its first hit, deals damage that
 * grows as the caster's own health drops. Start sets direction and owner from the parent's name
 * and looks up the rank. OnTriggerEnter2D applies the damage and destroys the projectile, and
 * OnDestroy then spawns the hit effect.
 */
using UnityEngine;

public class MortalBlowBehaviour : MonoBehaviour
{
    private int rank;
    public int projectileSpeed;
    public SpriteRenderer arrow;
    public GameObject hitPrefab;
    public string owner;
    private string thisAbilityName = "Mortal Blow";


    void Start()
    {
        Rigidbody2D rb = GetComponent<Rigidbody2D>();

        // A parent named neither Player nor Enemy leaves the projectile at rest, with owner unset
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
        AudioManager.instance.Play("Slash");
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (transform.parent.name == "Enemy" && collision.gameObject.tag == "Player")
        {
            // The missing-health bonus is (100 - percent health) / 3, so a caster at 40 percent
            // gets 60 / 3 = 20 extra. The enemy adds half its melee power, while the player adds a
            // quarter of its melee power plus the equipped weapon's damage.
            PlayerStats.instance.TakeDamage(MortalBlow.damage[rank] + (Enemy.instance.meleeAttackPower/2) + ((100 - Enemy.instance.enemyPercentHealth)/3), false);
            Destroy(gameObject);
        }
        else if (transform.parent.name == "Player" && collision.gameObject.tag == "EnemyHitbox")
        {
            Enemy.instance.TakeDamage(MortalBlow.damage[rank] + (PlayerStats.instance.meleeAttackPower/4) + Inventory.instance.equippedWeapon.attackDamage + ((100 - PlayerStats.instance.playerPercentHealth)/3), false);
            Destroy(gameObject);
        }
    }
    /// <summary>
    /// Runs whenever the projectile is destroyed, so a hit spawns the effect 50 units above the
    /// impact point. The effect is upright for enemy casts and turned 180 degrees about the Y axis
    /// otherwise.
    /// </summary>
    void OnDestroy()
    {
        if (owner == "Enemy")
        {
            Instantiate(hitPrefab, new Vector2(transform.position.x, transform.position.y + 50), Quaternion.identity);
        }
        else
        {
            Instantiate(hitPrefab, new Vector2(transform.position.x, transform.position.y + 50), Quaternion.Euler(0, 180, 0));
        }
    }
}
