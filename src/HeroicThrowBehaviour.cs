/*
 * Heroic Throw projectile. Start finds the skill rank for the side named by the parent, launches
 * the object toward the opponent, records the owner, shows a weapon sprite and plays a sound.
 * Hitting the opposing side's collider deals the rank's base damage plus twice the thrower's
 * weapon attackDamage, then destroys the projectile. Every destruction spawns hitPrefab 50 units
 * above the projectile, mirrored around Y unless the owner is Enemy.
 */
using UnityEngine;

public class HeroicThrowBehaviour : MonoBehaviour
{
    /// <summary>
    /// Zero-based index into HeroicThrow.damage; stays 0 if no slot is named Heroic Throw, and a
    /// later matching slot overrides an earlier one.
    /// </summary>
    private int rank;
    public int projectileSpeed;
    public SpriteRenderer sprite;
    public Sprite defaultSprite;
    public GameObject hitPrefab;
    public string owner;

    string thisAbilityName = "Heroic Throw";

    void Start()
    {
        Rigidbody2D rb = GetComponent<Rigidbody2D>();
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
            // Ranged weapons are replaced by defaultSprite; any other weapon shows its own
            // itemSprite.
            if (Inventory.instance.equippedWeapon.itemSubtype == "Range")
            {
                sprite.sprite = defaultSprite;
            } else
            {
                sprite.sprite = Inventory.instance.equippedWeapon.itemSprite;
            }
        } else if (transform.parent.name == "Enemy")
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
            // Enemy throws always show the enemy weapon's itemSprite, with no subtype check.
            rb.velocity = Vector2.left * projectileSpeed;
            owner = "Enemy";
            sprite.sprite = Enemy.instance.weapon.itemSprite;
        }
        AudioManager.instance.Play("HeroicThrow");
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // The side is chosen by parent name: Enemy throws hit only Player-tagged colliders and
        // Player throws only EnemyHitbox-tagged ones.
        if (transform.parent.name == "Enemy" && collision.gameObject.tag == "Player") 
        {
            // For example, base 40 and a weapon attackDamage of 15 give 40 + 30 = 70; attack
            // powers are not used.
            PlayerStats.instance.TakeDamage(HeroicThrow.damage[rank]+Enemy.instance.weapon.attackDamage*2, false);
            Destroy(gameObject);
        }
        else if (transform.parent.name == "Player" && collision.gameObject.tag == "EnemyHitbox")
        {
            Enemy.instance.TakeDamage(HeroicThrow.damage[rank] + Inventory.instance.equippedWeapon.attackDamage * 2, false);
            
            Destroy(gameObject);
        }
    }

    private void OnDestroy()
    {
        if (owner == "Enemy")
        {
            // Both branches offset the effect 50 units up; only the rotation differs, with
            // Enemy-owned throws getting the unmirrored one.
            Instantiate(hitPrefab, new Vector2(transform.position.x, transform.position.y+50), Quaternion.identity);
        }
        else
        {
            Instantiate(hitPrefab, new Vector2(transform.position.x,transform.position.y+50), Quaternion.Euler(0, 180, 0));
        }

    }
}
