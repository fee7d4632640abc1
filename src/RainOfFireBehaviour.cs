/*
 * Runs one Rain of Fire cast. Start finds the rank for the owning side and plays that side's start
 * animation. Four public methods each apply one explosion of damage, and Update removes the object
 * 3.5 seconds after it appears. The damage methods take no arguments, so their caller decides how
 * often and on whom the hits land.
 */
using UnityEngine;

public class RainOfFireBehaviour : MonoBehaviour
{
    /// <summary>
    /// Zero-based index into RainOfFire.damage; it is 0 when no slot carries Rain Of Fire.
    /// </summary>
    private int rank;
    public Animator anim;
    private float duration;
    private string thisAbilityName = "Rain Of Fire";

    void Start()
    {
        // Later matching slots overwrite earlier ones, and any parent other than Player reads the
        // enemy's slots.
        if (transform.parent.name == "Player") {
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
        } else {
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
        
        AudioManager.instance.Play("Meteor");
    }

    public void DamagePlayer()
    {
        // Adds a quarter of the player's magic power: at index 2 with power 40, that is 30 + 10 =
        // 40. Each damage method checks that its target is alive and passes true to TakeDamage,
        // where the melee and ranged behaviours pass false.
        if (PlayerStats.instance.isAlive) { PlayerStats.instance.TakeDamage(RainOfFire.damage[rank] + (PlayerStats.instance.magicAttackPower/4), true); }
        AudioManager.instance.Play("Explosion2");
    }

    public void DamageEnemy()
    {
        if (PlayerStats.instance.isEnemyAlive) { Enemy.instance.TakeDamage(RainOfFire.damage[rank] + (PlayerStats.instance.magicAttackPower / 4), true); }
        AudioManager.instance.Play("Explosion2");
    }

    public void EnemyDamagePlayer()
    {
        if (PlayerStats.instance.isAlive) {PlayerStats.instance.TakeDamage(RainOfFire.damage[rank] + (Enemy.instance.magicAttackPower/4), true);}
        AudioManager.instance.Play("Explosion2");
    }

    public void EnemyDamageEnemy()
    {
        if (PlayerStats.instance.isEnemyAlive) { Enemy.instance.TakeDamage(RainOfFire.damage[rank] + (Enemy.instance.magicAttackPower / 4), true); }
        AudioManager.instance.Play("Explosion2");
    }

    void Update()
    {
        // Lifetime counts scaled frame time, so a time scale of zero also stops the countdown.
        duration += Time.deltaTime;
        if (duration >= 3.5f)
        {
            Destroy(gameObject);
        }
    }
}
