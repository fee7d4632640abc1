/*
 * Drives a falling meteor. Start sends it straight down, resolves the rank from the casting side's
 * ability slots and plays the sound. Touching the ground damages the opposing side once and
 * removes the meteor, and OnDestroy leaves the impact effect.
 */
using UnityEngine;

public class MeteorBehaviour : MonoBehaviour
{
    int rank;
    public int projectileSpeed;
    public GameObject hitPrefab;
    private string thisAbilityName = "Meteor";

    private void Start()
    {
        Rigidbody2D rb = GetComponent<Rigidbody2D>();
        // The direction is the same for both sides, because the meteor is spawned above its
        // target.
        rb.velocity = Vector2.down * projectileSpeed;
        // Any parent other than Player counts as the enemy; the last matching slot sets the rank,
        // and it stays 0 with no match.
        if (transform.parent.name == "Player")
        {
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
        else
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

        }
        AudioManager.instance.Play("Meteor");

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Damage is applied on reaching the ground, not on touching a character, and only if the
        // target is still alive; the meteor is removed either way.
        if (transform.parent.name == "Enemy" && collision.gameObject.tag == "Ground")
        {
            if (PlayerStats.instance.isAlive)
            {
                // Meteor adds the full magic attack power rather than a fraction: rank 4 with
                // power 30 gives damage[3] = 40, plus 30, for 70.
                PlayerStats.instance.TakeDamage(Meteor.damage[rank] + Enemy.instance.magicAttackPower, false);
                
            }
            Destroy(gameObject);
        }
        else if (transform.parent.name == "Player" && collision.gameObject.tag == "Ground")
        {
            if (PlayerStats.instance.isEnemyAlive)
            {
                Enemy.instance.TakeDamage(Meteor.damage[rank] + PlayerStats.instance.magicAttackPower, false);
                
            }
            Destroy(gameObject);
        }
        
    }

    private void OnDestroy()
    {
        // The impact effect is offset 20 units left and 121 up from where the meteor was removed,
        // and it also appears if the meteor is destroyed some other way.
        Vector2 hitTransform = new Vector2(transform.position.x -20f, transform.position.y + 121);
        Instantiate(hitPrefab, hitTransform,Quaternion.identity);
        
    }
}
