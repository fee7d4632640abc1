/*
 * Drives a life drain projectile that flies out from the caster, damages the opposing side on
 * contact, then turns around and heals the caster when it gets back. Start sets the owner, the
 * outward velocity and the rank from the caster's ability slots. OnTriggerEnter2D handles both
 * legs of the trip and uses the returning flag to tell the outward hit from the arrival home.
 */
using UnityEngine;

public class LifeDrainBehaviour : MonoBehaviour
{
    /// <summary>
    /// Zero-based index into LifeDrain.damage, from the matching slot's rank minus one; stays 0 if
    /// no slot matches, and the last matching slot wins.
    /// </summary>
    int rank;
    public int projectileSpeed;
    public GameObject hitPrefab;
    public Rigidbody2D rb;
    public string owner;
    /// <summary>
    /// Set once the projectile has struck its target; only after that does touching the caster heal
    /// and end it.
    /// </summary>
    public bool returning = false;
    private string thisAbilityName = "Life Drain";

    private void Start()
    {
        // The owner decides both the direction and which collider tags count as target and as
        // home; with any other parent name the owner stays null and no contact has an effect.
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
        }
        else if (transform.parent.name == "Enemy")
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
        AudioManager.instance.Play("LifeDrain");
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (owner == "Enemy" && collision.gameObject.tag == "Player")
        {
            
                // Outward hit: damage is damage[rank] plus half the caster's magic attack power,
                // and the projectile keeps existing and is sent back toward the caster.
                PlayerStats.instance.TakeDamage(LifeDrain.damage[rank] + Enemy.instance.magicAttackPower /2,false);
                // The hit effect is placed 100 units from the projectile along x rather than on
                // it.
                Instantiate(hitPrefab, new Vector2(transform.position.x+100f,transform.position.y), Quaternion.identity);
                rb.velocity = Vector2.right * projectileSpeed;
                returning = true;
                
                
           
        }
        else if (owner == "Player" && collision.gameObject.tag == "EnemyHitbox")
        {
            
                Enemy.instance.TakeDamage(LifeDrain.damage[rank] + PlayerStats.instance.magicAttackPower / 2,false);
                Instantiate(hitPrefab, new Vector2(transform.position.x - 100f, transform.position.y), Quaternion.Euler(0,180,0));
                rb.velocity = Vector2.left * projectileSpeed;
                returning = true;
                
                
            
        }
        // The home checks use a different tag from the target checks, so a single contact cannot
        // both damage and heal. Healing is damage[rank] plus a quarter of the caster's magic
        // power, e.g. rank 2 with power 40 gives damage[1] + 10.
        if(owner == "Enemy" && collision.gameObject.tag == "EnemyHitbox" && returning)
        {
            // The heal is skipped if the caster has died, but the projectile is still removed.
            if (PlayerStats.instance.isEnemyAlive)
            {
                Enemy.instance.HealEnemy(LifeDrain.damage[rank] + Enemy.instance.magicAttackPower/4);
            }
            Instantiate(hitPrefab, new Vector2(transform.position.x - 100f, transform.position.y), Quaternion.Euler(0, 180, 0));
            AudioManager.instance.Play("SmallHeal");
            Destroy(gameObject);
        }
        else if(owner == "Player" && collision.gameObject.tag == "Player" && returning)
        {
            if (PlayerStats.instance.isAlive)
            {
                PlayerStats.instance.HealPlayer(LifeDrain.damage[rank] + PlayerStats.instance.magicAttackPower / 4);
            }
            Instantiate(hitPrefab, new Vector2(transform.position.x + 100f, transform.position.y), Quaternion.identity);
            AudioManager.instance.Play("SmallHeal");
            Destroy(gameObject);
        }

    }
}
