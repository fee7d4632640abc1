/*
 * Drives one spawned triple void shot. At start, its parent's name picks the side, the rank comes
 * from the matching slot among that side's four abilities, and the side's start animation and a
 * sound play. The four damage methods add the rank's table damage to a quarter of ranged attack
 * power; their prefixes choose whose power counts and who is hit. Update removes the object two
 * seconds after it appears.
 */
using UnityEngine;

public class TripleVoidShotBehaviour : MonoBehaviour
{
    /// <summary>
    /// Zero-based index into TripleVoidShot.damage; it stays 0 when no slot holds this ability.
    /// </summary>
    private int rank;
    public Animator anim;
    public int projectileSpeed;
    public GameObject hitPrefab;
    float duration = 0f;
    private string thisAbilityName = "Triple Void Shot";

    void Start()
    {
        // Any parent not named Player makes this the enemy's shot.
        if (transform.parent.name == "Player")
        {
            // Slots are checked in order, so if the ability sits in several slots, the last
            // matching slot's rank wins.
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


            anim.Play("PlayerStart");
        }
        else
        {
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
            anim.Play("EnemyStart");

        }

            AudioManager.instance.Play("VoidShot");
    }

    public void DamagePlayer()
    {
        if (PlayerStats.instance.isAlive)
        {
            // Integer division truncates: power 10 adds 2, so rank 3 (index 2) deals 6 + 2 = 8.
            PlayerStats.instance.TakeDamage(TripleVoidShot.damage[rank] + PlayerStats.instance.rangeAttackPower / 4, true);
        }
        AudioManager.instance.Play("VoidHit");
    }

    public void DamageEnemy()
    {
        if (PlayerStats.instance.isEnemyAlive)
        {
            // Uses the player's power against the enemy; EnemyDamageEnemy below uses the enemy's
            // own power for the same target.
            Enemy.instance.TakeDamage(TripleVoidShot.damage[rank] + PlayerStats.instance.rangeAttackPower / 4, true);
        }
        AudioManager.instance.Play("VoidHit");
    }

    public void EnemyDamagePlayer()
    {
        if (PlayerStats.instance.isAlive)
        {
            PlayerStats.instance.TakeDamage(TripleVoidShot.damage[rank] + Enemy.instance.rangeAttackPower / 4, true);
        }
        AudioManager.instance.Play("VoidHit");
    }

    public void EnemyDamageEnemy()
    {
        if (PlayerStats.instance.isEnemyAlive)
        {
            Enemy.instance.TakeDamage(TripleVoidShot.damage[rank] + Enemy.instance.rangeAttackPower / 4, true);
        }
        AudioManager.instance.Play("VoidHit");
    }

    void Update()
    {
        duration += Time.deltaTime;

        // The lifetime is a fixed two seconds, whatever the rank.
        if (duration >= 2f)
        {
            Destroy(gameObject);
        }
    }
}
