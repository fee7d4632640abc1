/*
 * Drives one ice arrow fired by either side. Start reads which side cast it from the parent
 * object's name, sends it horizontally away from the caster, takes the ability rank from that
 * side's four ability slots and picks the arrow sprite. A trigger contact with the opposing side
 * deals rank-based damage and destroys the arrow, and OnDestroy then leaves a hit effect behind.
 */
using UnityEngine;

public class IceShotBehaviour : MonoBehaviour
{
    /// <summary>
    /// Zero-based index into IceShot.damage, taken as the slot's rank minus one; if no slot holds
    /// this ability it stays 0.
    /// </summary>
    int rank;
    public int projectileSpeed;
    public SpriteRenderer arrow;
    public GameObject hitPrefab;
    public string owner;
    private string thisAbilityName = "Ice Shot";

    private void Start()
    {
        Rigidbody2D rb = GetComponent<Rigidbody2D>();
        // Player shots fly right and enemy shots fly left; a parent with any other name gets no
        // velocity and no owner.
        if (transform.parent.name == "Player")
        {
            rb.velocity = Vector2.right * projectileSpeed;
            owner = "Player";
            // Slots are checked in order 1 to 4 and each match overwrites rank, so if the ability
            // sits in several slots the highest-numbered one wins.
            if (EquippedAbilities.equippedAbility1 != null)
            {
                if (EquippedAbilities.equippedAbility1.name == thisAbilityName)
                {
                    rank = EquippedAbilities.ability1rank-1;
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
            // Only a ranged weapon replaces the arrow sprite; otherwise the prefab's own sprite
            // stays.
            if (Inventory.instance.equippedWeapon.itemSubtype == "Range")
            {
                arrow.sprite = Inventory.instance.equippedWeapon.bowArrow;
            }
        }
        else if(transform.parent.name == "Enemy")
        {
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
            rb.velocity = Vector2.left * projectileSpeed;
            owner = "Enemy";
            arrow.sprite = Enemy.instance.weapon.bowArrow;
        }
        AudioManager.instance.Play("SkillArrowShoot");
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (transform.parent.name == "Enemy" &&collision.gameObject.tag=="Player")
        {
            
                // Damage is the rank's table entry plus half the caster's ranged attack power,
                // e.g. rank 3 uses damage[2], and a power of 40 adds 20.
                PlayerStats.instance.TakeDamage(IceShot.damage[rank] + Enemy.instance.rangeAttackPower / 2,false);
                Destroy(gameObject);
            
        }
        else if(transform.parent.name == "Player" && collision.gameObject.tag == "EnemyHitbox")
        {
            Enemy.instance.TakeDamage(IceShot.damage[rank] + PlayerStats.instance.rangeAttackPower / 2,false);
            Destroy(gameObject);
        }
        
    }

    private void OnDestroy()
    {
        // Unity calls OnDestroy for any destruction of the object, so the effect appears whatever
        // removed the arrow; effects from player-owned arrows, or any arrow whose owner was never
        // set, are turned 180 degrees about Y.
        if(owner == "Enemy")
        {
            Instantiate(hitPrefab, transform.position, Quaternion.identity);
        }
        else
        {
            Instantiate(hitPrefab, transform.position, Quaternion.Euler(0, 180, 0));
        }
        
    }
}
