/*
 * Fireball projectile. Start uses the parent's name to launch it right for the Player or left for
 * the Enemy, record the owner and read the Fireball rank from that side's ability slots, then
 * plays its sound. A trigger contact with the opposing side deals Fireball.damage for that rank
 * plus magic power divided by 1.8, then destroys the fireball. Destruction spawns hitPrefab,
 * mirrored by 180 degrees around Y only for Enemy-owned fireballs.
 */
using UnityEngine;

public class FireballBehaviour : MonoBehaviour
{
    /// <summary>
    /// Zero-based index into Fireball.damage; defaults to 0 and otherwise takes the rank of the
    /// last slot named Fireball, minus one.
    /// </summary>
    private int rank;
    public int projectileSpeed;
    public GameObject hitPrefab;
    public string owner;

    string thisAbilityName = "Fireball";

    void Start()
    {
        Rigidbody2D rb = GetComponent<Rigidbody2D>();
        // The parent must be named Player or Enemy; any other name sets no velocity, owner or
        // rank.
        if (transform.parent.name == "Player")
        {
            rb.velocity = Vector2.right * projectileSpeed;
            owner = "Player";

            if (EquippedAbilities.equippedAbility1 != null)
            {
                if (EquippedAbilities.equippedAbility1.name == thisAbilityName)
                {
                    rank = EquippedAbilities.ability1rank - 1;
                }
            }
            if (EquippedAbilities.equippedAbility2 != null)
            {
                if (EquippedAbilities.equippedAbility2.name == thisAbilityName)
                {
                    rank = EquippedAbilities.ability2rank - 1;
                }
            }
            if (EquippedAbilities.equippedAbility3 != null)
            {
                if (EquippedAbilities.equippedAbility3.name == thisAbilityName)
                {
                    rank = EquippedAbilities.ability3rank - 1;
                }
            }
            if (EquippedAbilities.equippedAbility4 != null)
            {
                if (EquippedAbilities.equippedAbility4.name == thisAbilityName)
                {
                    rank = EquippedAbilities.ability4rank - 1;
                }
            }
        } else if (transform.parent.name == "Enemy")
        {
            rb.velocity = Vector2.left * projectileSpeed;
            owner = "Enemy";

            if (Enemy.instance.ability1 != null)
            {
                if (Enemy.instance.ability1.name == thisAbilityName)
                {
                    rank = Enemy.instance.ability1rank - 1;
                }
            }
            if (Enemy.instance.ability2 != null)
            {
                if (Enemy.instance.ability2.name == thisAbilityName)
                {
                    rank = Enemy.instance.ability2rank - 1;
                }
            }
            if (Enemy.instance.ability3 != null)
            {
                if (Enemy.instance.ability3.name == thisAbilityName)
                {
                    rank = Enemy.instance.ability3rank - 1;
                }
            }
            if (Enemy.instance.ability4 != null)
            {
                if (Enemy.instance.ability4.name == thisAbilityName)
                {
                    rank = Enemy.instance.ability4rank - 1;
                }
            }
        }
        AudioManager.instance.Play("Fireball");
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // The parent name, not owner, picks the side here. Enemy fireballs react only to objects
        // tagged Player and Player fireballs only to EnemyHitbox, so other contacts are ignored.
        if (transform.parent.name == "Enemy" && collision.gameObject.tag == "Player")
        {
            PlayerStats.instance.TakeDamage(Fireball.damage[rank]+Enemy.instance.magicAttackPower/1.8f, false);
            Destroy(gameObject);
        } 
        else if (transform.parent.name == "Player" && collision.gameObject.tag == "EnemyHitbox")
        {
            // For example, base damage 30 with magic power 36 gives 30 + 20 = 50, passed
            // unrounded.
            Enemy.instance.TakeDamage(Fireball.damage[rank] + PlayerStats.instance.magicAttackPower / 1.8f, false);
            
            Destroy(gameObject);
        }
    }

    private void OnDestroy()
    {
        // Rotation is the reverse of ArrowBehaviour's: here the Enemy's hit effect is the mirrored
        // one.
        if (owner == "Enemy")
        {
            Instantiate(hitPrefab, transform.position, Quaternion.Euler(0, 180, 0));
        } else
        {
            Instantiate(hitPrefab, transform.position, Quaternion.identity);
        }
        
    }
}
