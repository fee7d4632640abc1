/*
 * Drives one thrown molotov for either side of the fight. Start works out the ability's rank for
 * whichever side owns the object, then a coroutine plays the throw animation, lands three burn
 * ticks and removes the object. The owner is read from the parent's name, so the spawning code
 * must parent the object to Player or to the enemy before Start runs. The rank is an index into
 * Molotov.damage, and each tick also adds a third of the thrower's melee power.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MolotovBehaviour : MonoBehaviour
{
    /// <summary>
    /// Zero-based index into Molotov.damage; it stays 0 if no slot carries this ability's name.
    /// </summary>
    private int rank;
    public Animator anim;
    private string thisAbilityName = "Molotov";

    void Start()
    {
        // Any parent not named Player counts as the enemy, so its rank is read from
        // Enemy.instance.
        if (transform.parent.name == "Player")
        {
            // The four slot checks are independent, so if the ability sits in more than one slot
            // the last matching slot wins. Slot ranks start at 1, so one is subtracted to get an
            // index.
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
            // A coroutine runs up to its first wait inside this call, so the throw animation
            // starts before the Throw sound below.
            StartCoroutine(PlayerBehaviour());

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
            StartCoroutine(EnemyBehaviour());

        }
        AudioManager.instance.Play("Throw");
    }

    public IEnumerator PlayerBehaviour()
    {
        anim.Play("PlayerThrow");
        // Hits land at 1.5, 2.2 and 2.9 seconds after spawn, and the object is destroyed at 3.2
        // seconds. A hit is skipped if the target has already died. With melee power 30, each tick
        // adds 10 to the table value.
        yield return new WaitForSeconds(1.5f);
        if (PlayerStats.instance.isEnemyAlive) { Enemy.instance.TakeDamage(Molotov.damage[rank] + (PlayerStats.instance.meleeAttackPower)/3, false);}
        yield return new WaitForSeconds(0.7f);
        if (PlayerStats.instance.isEnemyAlive) { Enemy.instance.TakeDamage(Molotov.damage[rank] + (PlayerStats.instance.meleeAttackPower)/3, false);}
        yield return new WaitForSeconds(0.7f);
        if (PlayerStats.instance.isEnemyAlive) { Enemy.instance.TakeDamage(Molotov.damage[rank] + (PlayerStats.instance.meleeAttackPower)/3, false);}
        yield return new WaitForSeconds(.3f);
        Destroy(gameObject);
    }

    public IEnumerator EnemyBehaviour()
    {
        anim.Play("EnemyThrow");
        yield return new WaitForSeconds(1.5f);
        if (PlayerStats.instance.isAlive) { PlayerStats.instance.TakeDamage(Molotov.damage[rank] + (Enemy.instance.meleeAttackPower)/3, false); }
        yield return new WaitForSeconds(0.7f);
        if (PlayerStats.instance.isAlive) { PlayerStats.instance.TakeDamage(Molotov.damage[rank] + (Enemy.instance.meleeAttackPower)/3, false); }
        yield return new WaitForSeconds(0.7f);
        if (PlayerStats.instance.isAlive) { PlayerStats.instance.TakeDamage(Molotov.damage[rank] + (Enemy.instance.meleeAttackPower)/3, false); }
        yield return new WaitForSeconds(.3f);
        Destroy(gameObject);
    }

    public void PlaySound()
    {
        AudioManager.instance.Play("Molotov");
    }
}
