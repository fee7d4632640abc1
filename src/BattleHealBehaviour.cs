/*
 * Applies a Battle Heal once and then removes itself. Start finds which equipped ability slot of
 * the parent's side is named Battle Heal and turns that slot's rank into an index into
 * BattleHeal.heal. It then heals the Player or Enemy by that percentage of their total health and
 * plays the Heal sound. Update destroys the object after 1.1 seconds.
 */
using UnityEngine;

public class BattleHealBehaviour : MonoBehaviour
{
    /// <summary>
    /// Zero-based index into BattleHeal.heal; stays 0 (rank 1) if no slot matches, and when several
    /// slots match the last one checked wins.
    /// </summary>
    private int rank;
    float timer;
    string thisAbilityName = "Battle Heal";

    void Start()
    {
        // The parent must be named Player or Enemy; with any other name no heal is applied, but
        // the sound still plays.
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
            // Float percentage of total health, truncated to int: rank index 2 gives 12, so 12/100
            // * 250 = 30 health.
            float healAmount = (BattleHeal.heal[rank] / 100) * PlayerStats.instance.totalHealth;
            PlayerStats.instance.HealPlayer((int)healAmount);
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
            // Same formula applied to the enemy's total health.
            float healAmount = (BattleHeal.heal[rank] / 100) * Enemy.instance.enemyTotalHealth;
            Enemy.instance.HealEnemy((int)healAmount);
        }
        AudioManager.instance.Play("Heal");
    }

    private void Update()
    {
        timer += Time.deltaTime;
        if (timer >= 1.1)
        {
            Destroy(gameObject);
        }
    }
}
