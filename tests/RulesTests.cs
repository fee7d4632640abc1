/*
 * Checks PlayerStats.TakeDamage against its defence rule without loading a scene, building the
 * player objects by hand inside EngineLoop.Do.
 */
using UnityEngine;
using Xunit;

// The rule the fights rest on: the player's damage.
public class RulesTests : GameTest
{
    /// <summary>
    /// One object carries PlayerStats, Stats and Inventory, so their instances exist before the
    /// test sets them.
    /// </summary>
    static void MakeKeptObjects()
    {
        GameObject kept = new GameObject("PlayerStats");
        kept.AddComponent<PlayerStats>();
        kept.AddComponent<Stats>();
        kept.AddComponent<Inventory>();
    }

    [Theory]
    [InlineData(50f, false, false, 65f)]   // 50 * 50 / (50 + 20) = 35
    [InlineData(50f, true, false, 50f)]    // true damage skips defence
    [InlineData(0.5f, false, false, 99f)]  // at least 1
    [InlineData(50f, false, true, 100f)]   // immune
    [InlineData(500f, true, false, 0f)]    // death
    public void PlayerDamageFollowsTheDefenceRule(float amount, bool trueDamage, bool immune, float health)
    {
        EngineLoop.Do(() =>
        {
            MakeKeptObjects();
            Stats.instance.maxHealth = 100;
            Stats.instance.defence = 20;
            // Called after setting max health and defence, so current health starts at 100, which
            // every expected value assumes.
            PlayerStats.instance.RefreshStates();
            PlayerStats.instance.isImmune = immune;
            PlayerStats.instance.TakeDamage(amount, trueDamage);
        });
        Assert.Equal(health, PlayerStats.instance.currentHealth);
        Assert.Equal(health > 0, PlayerStats.instance.isAlive);
    }
}
