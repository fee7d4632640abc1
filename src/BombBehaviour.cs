/*
 * Plays out a Bomb throw. Start looks up the Bomb rank in the equipped slots of the side named by
 * the parent, plays the throw sound and starts the matching coroutine. Each coroutine plays a
 * throw animation and waits 1.5 seconds. It then damages the opponent if still alive, plays an
 * explosion, and after another 1.5 seconds destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BombBehaviour : MonoBehaviour
{
    /// <summary>
    /// Zero-based index into Bomb.damage; left at 0 when no slot is named Bomb, and a later
    /// matching slot overrides earlier ones.
    /// </summary>
    private int rank;
    public Animator anim;

    private Vector2 explodePosition;

    string thisAbilityName = "Bomb";

    void Start()
    {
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
            StartCoroutine(PlayerBehaviour());
        }
        else
        {
            if (transform.parent.name == "Enemy")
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
            StartCoroutine(EnemyBehaviour());

        }
        AudioManager.instance.Play("Throw");
    }

    public IEnumerator PlayerBehaviour()
    {
        anim.Play("PlayerThrow");
        yield return new WaitForSeconds(1.5f);
        // Liveness is checked after the 1.5-second wait, so an enemy that died during the throw
        // takes no damage; the explosion sound plays either way.
        if (PlayerStats.instance.isEnemyAlive)
        {
            // Damage is the rank's base plus melee power divided by 1.5, rounded: base 20 and
            // power 30 give 20 + 20 = 40.
            Enemy.instance.TakeDamage(Mathf.Round(Bomb.damage[rank]+PlayerStats.instance.meleeAttackPower/1.5f), false);
        }
        AudioManager.instance.Play("Explosion1");
        // Keeps the object alive another 1.5 seconds after the explosion before removal.
        yield return new WaitForSeconds(1.5f);
        Destroy(this.gameObject);
    }

    public IEnumerator EnemyBehaviour()
    {
        anim.Play("EnemyThrow");
        yield return new WaitForSeconds(1.5f);
        if (PlayerStats.instance.isAlive)
        {
            // Mirror of the player branch, using the enemy's melee power against the player.
            PlayerStats.instance.TakeDamage(Mathf.Round(Bomb.damage[rank] + Enemy.instance.meleeAttackPower / 1.5f), false);
        }
        AudioManager.instance.Play("Explosion1");
        yield return new WaitForSeconds(1.5f);
        Destroy(this.gameObject);
    }
}
