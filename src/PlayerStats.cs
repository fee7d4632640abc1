using UnityEngine;

/// <summary>
/// The player's fighting state. Its object is kept across scenes; a copy built with a later scene
/// destroys itself. Totals and attack powers come from Stats and the equipped weapon and armor, the
/// way Enemy.Start works them out for an enemy.
/// </summary>
public class PlayerStats : MonoBehaviour
{
    public static PlayerStats instance;

    [Header("Health")]
    public float currentHealth;
    public float totalHealth;
    public int playerPercentHealth;

    [Header("Attack and Defence")]
    public int meleeAttackPower;
    public int rangeAttackPower;
    public int magicAttackPower;
    public int totalDefence;

    [Header("Status")]
    public bool isAlive = true;
    public bool isEnemyAlive = true;
    public bool canAttack = true;
    public bool isImmune;

    [Header("Chat")]
    public string motto;

    void Awake()
    {
        if (instance != null)
        {
            Debug.Log("More than one instance of PlayerStats found!");
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Readies a new stage or fight: fresh totals, full health, alive, able to attack, not immune,
    /// and an enemy to fight.
    /// </summary>
    public void RefreshStates()
    {
        Item weapon = Inventory.instance.equippedWeapon;
        Item armor = Inventory.instance.equippedArmor;

        // Base power is twice the matching attribute; weapon and armor modifiers are added to it.
        meleeAttackPower = Stats.instance.strength * 2;
        rangeAttackPower = Stats.instance.dexterity * 2;
        magicAttackPower = Stats.instance.wisdom * 2;
        totalHealth = Stats.instance.maxHealth;
        totalDefence = Stats.instance.defence;

        if (weapon != null)
        {
            totalHealth = totalHealth + weapon.healthMod;
            meleeAttackPower = meleeAttackPower + weapon.meleePowerMod;
            rangeAttackPower = rangeAttackPower + weapon.rangePowerMod;
            magicAttackPower = magicAttackPower + weapon.magicPowerMod;
        }

        if (armor != null)
        {
            totalDefence = totalDefence + armor.armorValue;
            totalHealth = totalHealth + armor.healthMod;
            meleeAttackPower = meleeAttackPower + armor.meleePowerMod;
            rangeAttackPower = rangeAttackPower + armor.rangePowerMod;
            magicAttackPower = magicAttackPower + armor.magicPowerMod;
        }

        currentHealth = totalHealth;
        playerPercentHealth = 100;
        isAlive = true;
        isEnemyAlive = true;
        canAttack = true;
        isImmune = false;
    }

    /// <summary>
    /// Same rule as Enemy.TakeDamage: damage is scaled by amount/(amount+defence) unless it is true
    /// damage, a hit deals at least 1, and immunity makes it 0. At zero health the player is no
    /// longer alive and, in a battle, Player.Die runs.
    /// </summary>
    public void TakeDamage(float _amount, bool isTrueDamage)
    {
        int damageReduction;

        if (!isTrueDamage)
        {
            float reductionMultiplier = _amount / (_amount + totalDefence);
            float adjustedDamage = _amount * reductionMultiplier;
            damageReduction = (int)adjustedDamage;
        }
        else
        {
            damageReduction = (int)_amount;
        }

        if (isAlive)
        {
            if (damageReduction <= 0)
            {
                damageReduction = 1;
            }

            if (isImmune)
            {
                damageReduction = 0;
            }

            currentHealth -= damageReduction;

            if (currentHealth <= 0)
            {
                currentHealth = 0;
                isAlive = false;

                // Only the battle has a Player; the stage's TrapDamage handles its own death.
                if (Player.instance != null)
                {
                    Player.instance.Die();
                }
            }

            playerPercentHealth = (int)Mathf.Round(100 * currentHealth / totalHealth);
        }
    }

    /// <summary>
    /// Heals a living player, capped at total health.
    /// </summary>
    public void HealPlayer(float _amount)
    {
        if (isAlive)
        {
            currentHealth += _amount;

            if (currentHealth > totalHealth)
            {
                currentHealth = totalHealth;
            }

            playerPercentHealth = (int)Mathf.Round(100 * currentHealth / totalHealth);
        }
    }
}
