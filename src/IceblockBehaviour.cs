/*
 * Keeps the caster immune and unable to attack while the ice block exists, then lifts both and
 * removes the block. Start resolves the owning side and the ability rank from that side's slots
 * and plays the sound. Update counts the time and compares it with the Iceblock.duration entry for
 * that rank.
 */
using UnityEngine;

public class IceblockBehaviour : MonoBehaviour
{
    int rank;
    string owner;
    public float elapsedTime;
    private string thisAbilityName = "Iceblock";

    // Start is called before the first frame update
    void Start()
    {
        
        // Any parent not named Player is treated as the enemy.
        if (transform.parent.name == "Player")
        {
           
            owner = "Player";
            // Later slots overwrite earlier matches; with no match rank stays 0, which gives the
            // rank-1 duration of 2 seconds.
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
            owner = "Enemy";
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
        AudioManager.instance.Play("IceBlock");

    }

    // Update is called once per frame
    void Update()
    {
        // Time since the block appeared; e.g. at rank 5 the block ends on the first frame where
        // this reaches duration[4] = 2.4 seconds.
        elapsedTime += Time.deltaTime;
        if(owner == "Player")
        {
            // The flags are written every frame rather than once, so they stay set for the whole
            // duration even if something else changes them meanwhile.
            PlayerStats.instance.isImmune = true;
            PlayerStats.instance.canAttack = false;
            if (elapsedTime >= Iceblock.duration[rank])
            {
                // Both flags are restored before Destroy, because removing the block does not
                // reset them by itself.
                PlayerStats.instance.isImmune = false;
                PlayerStats.instance.canAttack = true;
                Destroy(gameObject);
            }
        }
        else
        {
            Enemy.instance.isImmune = true;
            Enemy.instance.canAttack = false;
            if (elapsedTime >= Iceblock.duration[rank])
            {
                Enemy.instance.isImmune = false;
                Enemy.instance.canAttack = true;
                Destroy(gameObject);
            }
        }
        
    }
}
