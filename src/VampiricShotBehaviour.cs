/*
 * Moves a vampiric shot arrow from its owner toward the other side, damages the target on contact
 * and heals the shooter. At start, the parent's name sets direction, owner and arrow sprite, and
 * the rank comes from the matching ability slot. A trigger hit on the opposing target deals the
 * rank's VampiricShot damage plus half of ranged power. It then heals the shooter by half that
 * amount if still alive and destroys the arrow, whose OnDestroy spawns a hit effect.
 */
using UnityEngine;

public class VampiricShotBehaviour : MonoBehaviour
{
    /// <summary>
    /// Zero-based index into VampiricShot.damage; it stays 0 when no slot matches.
    /// </summary>
    private int rank;
    public int projectileSpeed;
    public SpriteRenderer arrow;
    public GameObject hitPrefab;
    /// <summary>
    /// Recorded at start so OnDestroy can orient the hit effect.
    /// </summary>
    public string owner;
    private string thisAbilityName = "Vampiric Shot";

    void Start()
    {

        Rigidbody2D rb = GetComponent<Rigidbody2D>();
        // A parent named neither Player nor Enemy gets no velocity, keeps rank 0 and leaves owner
        // unset.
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

            // Only a ranged weapon swaps the sprite; any other weapon keeps the prefab's sprite.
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
        AudioManager.instance.Play("LifeDrain");
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(transform.parent.name == "Enemy")
        {
            if (collision.gameObject.tag == "Player")
            {
                // The heal is half the damage, rounded down: damage[rank] 10 with power 8 deals 10
                // + 4 = 14 and heals 7.
                PlayerStats.instance.TakeDamage(VampiricShot.damage[rank] + Enemy.instance.rangeAttackPower / 2, false);
                if (PlayerStats.instance.isEnemyAlive)
                {
                    Enemy.instance.HealEnemy((VampiricShot.damage[rank] + Enemy.instance.rangeAttackPower / 2) / 2);
                }
                AudioManager.instance.Play("SmallHeal");
                Destroy(gameObject);
            }
        }
        else if(transform.parent.name == "Player")
        {
            // Player arrows react only to the EnemyHitbox tag, while enemy arrows react to the
            // Player tag.
            if (collision.gameObject.tag == "EnemyHitbox")
            {
                Enemy.instance.TakeDamage(VampiricShot.damage[rank] + PlayerStats.instance.rangeAttackPower / 2, false);
                if (PlayerStats.instance.isAlive)
                {
                    PlayerStats.instance.HealPlayer((VampiricShot.damage[rank] + PlayerStats.instance.rangeAttackPower / 2) / 2);
                }
                AudioManager.instance.Play("SmallHeal");
                // Destroying the arrow triggers OnDestroy below, which spawns the hit effect at
                // this position.
                Destroy(gameObject);
            }

        }
    }

    /// <summary>
    /// Runs whenever the arrow is destroyed, not only after a hit.
    /// </summary>
    private void OnDestroy()
    {
        if (owner == "Enemy")
        {
            Instantiate(hitPrefab, transform.position, Quaternion.identity);

        }
        else
        {
            // Arrows owned by the player, or with no owner, get the hit effect turned 180 degrees.
            Instantiate(hitPrefab, transform.position, Quaternion.Euler(0,180,0));

        }
    }
}
