/*
 * Drives whole arena fights through the host to check each ability's damage, healing and timing.
 * Fight stores one character locally and creates the rival with a CreateCharacter post, giving
 * both the same four abilities and ranks. It then starts PvP, steps frames until the Battle scene
 * is active and silences the ordinary attacks of both sides. Each test casts with Cast, or calls a
 * skill's Effect and EnemyEffect directly, advances simulated time with Run's wait command and
 * reads health through EnemyHealth and PlayerHealth. The rival holds the same ability and answers
 * its first hit by casting, so most tests later check the player's loss as well.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Every ability in an arena fight, cast by the player (its button, once the cooldown is over) and by
// the opponent that holds it too (its ability loop, started by the first hit it takes). Both sides have
// 500 health and no defence; the player's attack powers are 10, the opponent's 20; auto-attacks are held.
public class AbilityTests : GameTest
{
    float EnemyHealth => Enemy.instance.enemyCurrentHealth;
    float PlayerHealth => PlayerStats.instance.currentHealth;

    /// <summary>
    /// Puts the ability in slot 1 at the given rank and "0" at rank 1 in the other three slots; an
    /// opponentWeapon of 0 gives the rival the player's weapon, so Fight("Heroic Throw", 1, 1, 4)
    /// arms the player with 1 and the rival with 4.
    /// </summary>
    void Fight(string ability, int rank, int weapon, int opponentWeapon = 0) =>
        Fight(new[] { ability, "0", "0", "0" }, new[] { rank, 1, 1, 1 }, weapon, opponentWeapon == 0 ? weapon : opponentWeapon);

    void Fight(string[] abilities, int[] ranks, int weapon, int opponentWeapon)
    {
        // The same weapon id goes into both EquippedWeaponID and ItemIDs, so weapon 3 gives "3"
        // and "3.".
        var mine = new Dictionary<string, string> { ["EquippedWeaponID"] = weapon + "", ["ItemIDs"] = weapon + ".", ["Defence"] = "0", ["MaxHealth"] = "500" };
        var theirs = new Dictionary<string, string> { ["FirebaseUID"] = "Rival", ["CharacterName"] = "Rival", ["CharacterOwnerSlot"] = "1", ["Level"] = "1",
            ["MaxHealth"] = "500", ["Strength"] = "10", ["Dexterity"] = "10", ["Wisdom"] = "10", ["EquippedWeaponID"] = opponentWeapon + "" };
        for (int i = 0; i < 4; i++)
        {
            // Both dictionaries get identical ability names and ranks, so the rival can cast back
            // exactly what the player casts.
            mine["Ability" + (i + 1) + "String"] = theirs["Ability" + (i + 1) + "String"] = abilities[i];
            mine["Ability" + (i + 1) + "Rank"] = theirs["Ability" + (i + 1) + "Rank"] = ranks[i] + "";
        }
        StoreCharacter(1, "Caster", mine);
        // The test stops here unless the CreateCharacter post answers "0".
        Assert.Equal("0", Post("CreateCharacter", theirs));
        ToHome(1);
        Run("call PvPManager.StartPvP 1");
        // At most 600 frames, ten simulated seconds at 60 frames a second, are stepped while
        // waiting for the Battle scene; if it never loads, the loop ends without an error of its
        // own.
        for (int i = 0; i < 600 && SceneManager.GetActiveScene().name != Scenes.Battle; i++) { EngineLoop.Step(); }
        EngineLoop.Step();
        // With the player's AutoAttack coroutines stopped and the rival's attack cooldown at 999,
        // abilities are the only source of damage, so every health change asserted below comes
        // from an ability.
        EngineLoop.Do(() => { Player.instance.GetComponent<AutoAttack>().StopAllCoroutines(); Enemy.instance.attackCooldown = 999; });
        // A null ability1 compares as "0", the same value the empty slots hold.
        Assert.Equal(abilities[0], Enemy.instance.ability1?.name ?? "0");
    }

    // Waits out the cooldown, then clicks the first ability's button.
    void Cast(float cooldown) => Assert.DoesNotContain("not interactable", Run("wait " + (cooldown + 0.1f), "click Canvas/Skill1Button"));

    void Do(System.Action action) => EngineLoop.Do(action);

    [Fact]
    public void FireballHitsForItsRankPlusMagicPowerOver18()
    {
        Fight("Fireball", 3, 3);
        Cast(6);
        Run("wait 1");
        // 15 + 5.56 = 20.56 is expected as 20, so this hit drops the fraction.
        Assert.Equal(500 - 20, EnemyHealth); // 15 + 10 / 1.8
        Run("wait 7");
        Assert.Equal(500 - 26, PlayerHealth); // 15 + 20 / 1.8, six seconds after the opponent's first hit
    }

    [Fact]
    public void IceShotHitsForItsRankPlusHalfTheRangePower()
    {
        Fight("Ice Shot", 4, 2);
        Cast(7);
        Run("wait 1");
        // 20 + 10 / 2 at rank 4.
        Assert.Equal(500 - 25, EnemyHealth);
        Run("wait 8");
        Assert.Equal(500 - 30, PlayerHealth);
    }

    [Fact]
    public void GlacialShotHitsWhenItsClipReachesTheTarget()
    {
        Fight("Glacial Shot", 4, 2);
        Cast(12);
        Run("wait 0.6");
        // Still untouched at 0.6 s because the damage waits for the clip; it has landed by 1.0 s.
        Assert.Equal(500, EnemyHealth);
        Run("wait 0.4");
        Assert.Equal(500 - 28, EnemyHealth); // 20 + 10 / 1.2
        Run("wait 13");
        // 20 + 20 / 1.2 = 36.67 is expected as 36.
        Assert.Equal(500 - 36, PlayerHealth);
    }

    [Fact]
    public void HeroicThrowHitsForItsRankPlusTwiceTheThrowersWeaponDamage()
    {
        Fight("Heroic Throw", 1, 1, 4);
        Cast(8);
        Run("wait 1");
        Assert.Equal(500 - 21, EnemyHealth); // 5 + 2 × 8
        Run("wait 9");
        Assert.Equal(500 - 33, PlayerHealth); // 5 + 2 × 14
    }

    [Fact]
    public void MortalBlowHitsHarderAsItsCastersHealthDrops()
    {
        Fight("Mortal Blow", 3, 1);
        // The 200 true damage leaves the player at 300 of 500, that is 60 %, which is the value
        // the blow's bonus reads.
        Do(() => PlayerStats.instance.TakeDamage(200, true));
        Cast(10);
        Run("wait 1");
        Assert.Equal(500 - 38, EnemyHealth); // 15 + 10 / 4 + 8 + (100 - 60) / 3
        Run("wait 11");
        // The rival, hit down to 462 of 500, is near 92 %; 15 + 10 + 2.67 = 27.67 is expected as
        // 27.
        Assert.Equal(300 - 27, PlayerHealth); // 15 + 20 / 2 + (100 - 92) / 3
    }

    [Fact]
    public void StunShotHitsAndStunsForThreeSeconds()
    {
        Fight("Stun Shot", 2, 2);
        Cast(15);
        Run("wait 1");
        Assert.Equal(500 - 14, EnemyHealth); // 10 + 10 / 2.5
        // The stun shows as canAttack false right after the hit and true again three seconds
        // later; the rival's own shot later stuns the player the same way.
        Assert.False(Enemy.instance.canAttack);
        Run("wait 3");
        Assert.True(Enemy.instance.canAttack);
        Run("wait 13");
        Assert.Equal(500 - 18, PlayerHealth);
        Assert.False(PlayerStats.instance.canAttack);
        Run("wait 3");
        Assert.True(PlayerStats.instance.canAttack);
    }

    [Fact]
    public void VampiricShotHealsItsCasterHalfTheDamage()
    {
        Fight("Vampiric Shot", 1, 2);
        // The player is put 100 below full first so that the heal can show.
        Do(() => PlayerStats.instance.TakeDamage(100, true));
        Cast(10);
        Run("wait 1");
        Assert.Equal(500 - 10, EnemyHealth); // 5 + 10 / 2
        // Half of the 10 dealt.
        Assert.Equal(400 + 5, PlayerHealth);
        Run("wait 11");
        Assert.Equal(405 - 15, PlayerHealth);
        // The rival's shot deals 15 and heals it by 7, half of 15 with the fraction dropped.
        Assert.Equal(490 + 7, EnemyHealth);
    }

    [Fact]
    public void LifeDrainDamagesTurnsBackAndHealsItsCasterOnReturn()
    {
        Fight("Life Drain", 2, 3);
        Do(() => PlayerStats.instance.TakeDamage(100, true));
        Cast(10);
        Run("wait 1");
        Assert.Equal(500 - 15, EnemyHealth); // 10 + 10 / 2
        // There is no heal yet at 1 s; it comes a second later, when the drain returns.
        Assert.Equal(400, PlayerHealth);
        Run("wait 1");
        Assert.Equal(400 + 12, PlayerHealth); // 10 + 10 / 4
        Run("wait 11");
        // The rival's drain deals 10 + 20 / 2.
        Assert.Equal(412 - 20, PlayerHealth);
        Assert.Equal(500, EnemyHealth); // 485 + 10 + 20 / 4
    }

    [Fact]
    public void LightningBoltStrikesAtOnce()
    {
        Fight("Lightning Bolt", 5, 3);
        Cast(9);
        // 0.05 s is three frames at 60 a second, so the bolt has to land almost at once.
        Run("wait 0.05");
        Assert.Equal(500 - 54, EnemyHealth); // 50 + 10 / 2.5
        Run("wait 9.1");
        Assert.Equal(500 - 58, PlayerHealth);
    }

    [Fact]
    public void MeteorStrikesWhenItReachesTheGround()
    {
        Fight("Meteor", 3, 3);
        Cast(18);
        Run("wait 0.3");
        // Nothing has happened at 0.3 s; the hit comes once the meteor is down, by 1.0 s.
        Assert.Equal(500, EnemyHealth);
        Run("wait 0.7");
        Assert.Equal(500 - 40, EnemyHealth); // 30 + 10
        Run("wait 19");
        Assert.Equal(500 - 50, PlayerHealth);
    }

    [Fact]
    public void BombExplodesAfterOneAndAHalfSeconds()
    {
        Fight("Bomb", 3, 1);
        Cast(10);
        Run("wait 1.4");
        // The bomb has not gone off at 1.4 s and has gone off by 1.6 s.
        Assert.Equal(500, EnemyHealth);
        Run("wait 0.2");
        Assert.Equal(500 - 22, EnemyHealth); // 15 + 10 / 1.5, rounded
        Run("wait 11.6");
        // 15 + 20 / 1.5 = 28.33 is expected as 28.
        Assert.Equal(500 - 28, PlayerHealth);
    }

    [Fact]
    public void MolotovBurnsThreeTimes()
    {
        Fight("Molotov", 1, 1);
        Cast(12);
        // Select is lazy, so each wait runs as Assert.Equal walks the sequence, in order; the
        // checks fall 1.4, 1.6, 2.3 and 3.0 s after the cast, and each burn takes 5, from 2 + 10 /
        // 3 = 5.33.
        Assert.Equal(new[] { 500f, 495, 490, 485 }, new[] { 1.4f, 0.2f, 0.7f, 0.7f }.Select(s => { Run("wait " + s); return EnemyHealth; }));
        Run("wait 14");
        Assert.Equal(500 - 3 * 8, PlayerHealth); // 2 + 20 / 3, three times
    }

    [Fact]
    public void RainOfFireBurnsOnItsClipsTimedEvents()
    {
        Fight("Rain Of Fire", 2, 3);
        Cast(16);
        // The checks fall at 0.9, 1.1, 1.6 and 2.1 s; each burn of 22 comes from 20 + 10 / 4 =
        // 22.5.
        Assert.Equal(new[] { 500f, 478, 456, 434 }, new[] { 0.9f, 0.2f, 0.5f, 0.5f }.Select(s => { Run("wait " + s); return EnemyHealth; }));
        Run("wait 18");
        Assert.Equal(500 - 3 * 25, PlayerHealth); // true damage: 20 + 20 / 4, three times
    }

    [Fact]
    public void TripleVoidShotHitsOnItsClipsTimedEvents()
    {
        Fight("Triple Void Shot", 3, 2);
        Cast(14);
        // The checks fall at 0.5, 0.7, 1.0 and 1.3 s; each hit of 8 comes from 6 + 10 / 4 = 8.5.
        Assert.Equal(new[] { 500f, 492, 484, 476 }, new[] { 0.5f, 0.2f, 0.3f, 0.3f }.Select(s => { Run("wait " + s); return EnemyHealth; }));
        Run("wait 15");
        Assert.Equal(500 - 3 * 11, PlayerHealth); // 6 + 20 / 4, three times
    }

    [Fact]
    public void RazorCutsEveryTickWhileTouchingAndIsGoneAfterFiveSeconds()
    {
        Fight("Razor", 2, 1);
        Cast(14);
        Run("wait 5.1");
        float cut = 500 - EnemyHealth;
        // How many ticks land depends on how long the razor touches, so the test asserts only a
        // floor of three ticks and a whole number of 11s.
        Assert.True(cut >= 3 * 11 && cut % 11 == 0, "cut " + cut); // 10 + 10 / 10 a tick
        // After 5.1 s no object carries a RazorBehaviour any more.
        Assert.DoesNotContain(EngineLoop.Objects, o => o.GetComponent<RazorBehaviour>() != null);
        Run("wait 15");
        float taken = 500 - PlayerHealth;
        Assert.True(taken >= 3 * 15 && taken % 15 == 0, "taken " + taken); // 10 + 20 / 4 a tick
    }

    [Fact]
    public void BattleHealHealsAPercentOfTotalHealth()
    {
        Fight("Battle Heal", 5, 1);
        // Both sides drop to 300 first, and the 200 the rival takes is the hit that starts its own
        // casting.
        Do(() => { PlayerStats.instance.TakeDamage(200, true); Player.instance.DoDamage(200, true); });
        Cast(15);
        Run("wait 0.1");
        Assert.Equal(300 + 70, PlayerHealth); // 14% of 500
        // By then the rival has healed itself by the same 70.
        Assert.Equal(300 + 70, EnemyHealth);
    }

    [Fact]
    public void IceblockMakesItsCasterImmuneAndUnableToAttackForItsDuration()
    {
        Fight("Iceblock", 3, 1);
        // One point of damage to the rival starts its ability loop, so it casts Iceblock too.
        Do(() => Player.instance.DoDamage(1, true));
        Cast(20);
        Run("wait 0.5");
        // Damage during the block changes nothing: the player stays at full health and the rival
        // stays at 499.
        Do(() => { PlayerStats.instance.TakeDamage(50, true); Player.instance.DoDamage(50, true); });
        Assert.Equal((500f, 499f), (PlayerHealth, EnemyHealth));
        Assert.Equal((true, false, true, false), (PlayerStats.instance.isImmune, PlayerStats.instance.canAttack, Enemy.instance.isImmune, Enemy.instance.canAttack));
        Run("wait 1.8"); // 2.2 s at rank 3
        Assert.Equal((false, true, false, true), (PlayerStats.instance.isImmune, PlayerStats.instance.canAttack, Enemy.instance.isImmune, Enemy.instance.canAttack));
    }

    [Fact]
    public void WallDestroysTheOtherSidesProjectilesForItsDuration()
    {
        Fight("Wall", 1, 1);
        // Fireball's skill is loaded to launch one projectile from each side without using a
        // button.
        Skill fireball = Resources.Load<Ability>("Abilities/Fireball").skill;
        Do(() => Player.instance.DoDamage(1, true));
        Cast(18);
        // Both walls are up, the rival's started by the 1 damage, so each fireball meets the other
        // side's wall.
        Do(() => { fireball.Effect(); fireball.EnemyEffect(); });
        // Two "Destroy collision." lines in the output mean that both fireballs were destroyed.
        Assert.Equal(2, Run("wait 1.5").Split("Destroy collision.").Length - 1);
        Assert.Equal((500f, 499f), (PlayerHealth, EnemyHealth));
        Run("wait 0.6"); // 2 s at rank 1
        Do(() => { fireball.Effect(); fireball.EnemyEffect(); });
        Run("wait 1.5");
        // For the rival's loss, 5 + 10 / 1.8 = 10.56 is expected as 10.
        Assert.Equal((500f - 16, 499f - 10), (PlayerHealth, EnemyHealth)); // a fireball at rank 1: 5 + power / 1.8
    }

    [Fact]
    public void TheButtonAndCooldownImageFollowTheCooldownAndASkillOffItsWeaponStaysOff()
    {
        // No Cast comes first, so the cooldown seen at 3 s is the one the button already runs from
        // the start of the battle.
        Fight(new[] { "Fireball", "Ice Shot", "0", "0" }, new[] { 1, 1, 1, 1 }, 3, 3);
        Run("wait 3");
        Player p = Player.instance;
        Assert.False(p.skill1Button.interactable);
        // With three of Fireball's six seconds gone, the fill sits near half.
        Assert.InRange(p.skill1CooldownImage.fillAmount, 0.4f, 0.6f);
        Run("wait 3.1");
        Assert.True(p.skill1Button.interactable);
        Run("click Canvas/Skill1Button", "wait 0.1");
        Assert.False(p.skill1Button.interactable);
        // Right after the click the fill is back near 1.
        Assert.InRange(p.skill1CooldownImage.fillAmount, 0.95f, 1f);
        Assert.False(p.skill2Button.interactable); // Ice Shot needs a ranged weapon
        Assert.Contains("not interactable", Run("click Canvas/Skill2Button"));
    }

    // The rank comes from the last slot that holds the ability, on either side; with none it is rank 1.
    [Theory]
    [InlineData("0,Lightning Bolt,0,Lightning Bolt", "1,5,1,2", 20)]
    [InlineData("Fireball,0,0,Ice Shot", "5,1,1,5", 10)]
    public void TheRankIsTheLastMatchingSlots(string abilities, string ranks, int damage)
    {
        // In the first case slots 2 and 4 hold the bolt at ranks 5 and 2, slot 4 wins and rank 2
        // gives 20; in the second no slot holds it, so rank 1 gives 10.
        Fight(abilities.Split(','), ranks.Split(',').Select(int.Parse).ToArray(), 3, 3);
        Ability bolt = Resources.Load<Ability>("Abilities/Lightning Bolt");
        // Effect and EnemyEffect cast the bolt for the player and for the rival, with no button
        // and no cooldown.
        Do(() => { bolt.skill.Effect(); bolt.skill.EnemyEffect(); });
        Run("wait 0.05");
        Assert.Equal(500 - damage - 4, EnemyHealth); // + 10 / 2.5
        // Both sides use the same rank, plus 20 / 2.5 = 8 from the rival's power.
        Assert.Equal(500 - damage - 8, PlayerHealth); // + 20 / 2.5
    }
}
