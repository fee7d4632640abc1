/*
 * Applies a lightning bolt's damage once, as soon as the bolt appears, and removes the visual
 * after two seconds. Start resolves the rank from the casting side's slots and damages the
 * opposing side directly, with no collision involved. Update only handles the lifetime.
 */
using UnityEngine;

public class LightningBoltBehaviour : MonoBehaviour
{
    /// <summary>
    /// Zero-based index into LightningBolt.damage; stays 0 if no slot holds the ability, and the
    /// last matching slot wins.
    /// </summary>
    int rank;
    private float duration;
    private string thisAbilityName = "Lightning Bolt";

    private void Start()
    {
        // Any parent other than Player counts as the enemy casting.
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
            
            // Damage is the table value plus magic attack power divided by 2.5 as a float, e.g.
            // rank 3 with power 50 gives 30 + 20 = 50.
            Enemy.instance.TakeDamage(LightningBolt.damage[rank] + PlayerStats.instance.magicAttackPower / 2.5f,false);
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
            PlayerStats.instance.TakeDamage(LightningBolt.damage[rank] + Enemy.instance.magicAttackPower / 2.5f,false);
        }
        AudioManager.instance.Play("LightningBolt");
        
    }

    // Update is called once per frame
    void Update()
    {
        // Timer for the visual only; the damage was already dealt in Start.
        duration += Time.deltaTime;
        if(duration >= 2)
        {
            Destroy(gameObject);
        }
    }

    
}
