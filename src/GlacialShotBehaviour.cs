/*
 * Glacial Shot effect. Start reads the skill rank from the ability slots of the side named by the
 * parent, sets the arrow sprite from that side's weapon, starts an animation and plays a sound.
 * Damage can arrive through a trigger contact with the opposing side or through HitTarget. Each
 * path adds the rank's base damage to ranged power divided by 1.2 and destroys the object.
 * Destruction spawns hitPrefab, mirrored by 180 degrees around Y unless the owner is Enemy.
 */
using UnityEngine;

public class GlacialShotBehaviour : MonoBehaviour
{
    /// <summary>
    /// Zero-based index into GlacialShot.damage; 0 when no slot matches, else the last matching
    /// slot's rank minus one.
    /// </summary>
    private int rank;
    public int projectileSpeed;
    public SpriteRenderer arrow;
    public Animator anim;
    public GameObject hitPrefab;
    public string owner;

    string thisAbilityName = "Glacial Shot";

    void Start()
    {
        if (transform.parent.name == "Player")
        {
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
            // Only ranged weapons supply bowArrow here; otherwise the sprite keeps whatever the
            // arrow renderer already had.
            if (Inventory.instance.equippedWeapon.itemSubtype == "Range")
            {
                arrow.sprite = Inventory.instance.equippedWeapon.bowArrow;
            }
            anim.Play("Idle");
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
            owner = "Enemy";
            // Enemy shots always take the enemy weapon's bowArrow and play EnemyShoot, while
            // Player shots play Idle.
            arrow.sprite = Enemy.instance.weapon.bowArrow;
            anim.Play("EnemyShoot");
        }
        AudioManager.instance.Play("SkillArrowShoot");
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // Trigger hits decide the side by the parent name and do not check liveness, unlike
        // HitTarget.
        if (transform.parent.name == "Enemy" && collision.gameObject.tag == "Player")
        {
            PlayerStats.instance.TakeDamage(GlacialShot.damage[rank]+Enemy.instance.rangeAttackPower/1.2f, false);
            Destroy(gameObject);
        }
        else if (transform.parent.name == "Player" && collision.gameObject.tag == "EnemyHitbox")
        {
            Enemy.instance.TakeDamage(GlacialShot.damage[rank] + PlayerStats.instance.rangeAttackPower / 1.2f, false);

            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Damages the opponent of owner, skipping the damage if that target is already dead, and
    /// destroys the shot either way. For example, base 24 and ranged power 36 give 24 + 30 = 54.
    /// </summary>
    public void HitTarget()
    {
        if (owner == "Enemy")
        {
            if (PlayerStats.instance.isAlive)
            {
                PlayerStats.instance.TakeDamage(GlacialShot.damage[rank] + Enemy.instance.rangeAttackPower / 1.2f, false);
            }
            Destroy(gameObject);
        } else
        {
            if (PlayerStats.instance.isEnemyAlive)
            {
                Enemy.instance.TakeDamage(GlacialShot.damage[rank] + PlayerStats.instance.rangeAttackPower / 1.2f, false);
            }
            Destroy(gameObject);
        }
        
    }

    private void OnDestroy()
    {
        // Owner decides the rotation; any owner other than Enemy, including an unset one, gets the
        // mirrored effect.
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
