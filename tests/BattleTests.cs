/*
 * Drives battles end to end through the engine loop. Each test stores a character, goes Home,
 * enters either a stage or an arena fight, and steps until the battle scene is active. It then
 * advances time with Run waits and checks the enemy, the player, animator histories, UI text and
 * saved rows. ToBattle and ToArena are the two ways in, and Win adds a strong build to ToBattle
 * and steps until the enemy dies. The static shortcuts read the singleton instances on every call,
 * so they always point at the current scene's objects after a load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The battle, reached as the game reaches it: a stage entered from Home's map and run to its finish,
// or an opponent fought from Home's arena.
public class BattleTests : GameTest
{
    /// <summary>
    /// Splits each "key=value" string on '=' and keys the dictionary by the first part, so
    /// Row("Level=1", "Motto=Hi") gives Level→1 and Motto→Hi. A string without '=' throws when p[1]
    /// is read, and a repeated key makes ToDictionary throw.
    /// </summary>
    static Dictionary<string, string> Row(params string[] pairs) => pairs.Select(p => p.Split('=')).ToDictionary(p => p[0], p => p[1]);

    /// <summary>
    /// Checks the condition before each frame, so a condition that is already true takes no steps.
    /// The 6000-step cap ends the loop even if the condition never holds, and the assertions that
    /// follow then fail.
    /// </summary>
    static void StepUntil(Func<bool> done) { for (int n = 0; n < 6000 && !done(); n++) { EngineLoop.Step(); } }
    static string Scene => SceneManager.GetActiveScene().name;
    static Enemy E => Enemy.instance;
    static PlayerStats P => PlayerStats.instance;
    static Player Me => Player.instance;
    /// <summary>
    /// Counts every occurrence of the state name, so a trigger fired twice counts twice. Tests
    /// compare counts taken before and after a wait.
    /// </summary>
    static int Count(Animator anim, string state) => anim.history.Count(s => s == state);

    /// <summary>
    /// First throws if no sound has that name.
    /// </summary>
    static bool Playing(string sound) => AudioManager.instance.sounds.First(s => s.name == sound).source.isPlaying;
    static string Text(string path) => GameObject.Find(path).GetComponent<UnityEngine.UI.Text>().text;

    // Stops at the battle's first frame.
    void ToBattle(int stage, params string[] fields)
    {
        // The hero is stored in slot 1 before Home loads it.
        StoreCharacter(1, "Hero", Row(fields));
        ToHome(1);
        // Enters the stage, gives its scene 3 s to load, then holds the right button so the runner
        // keeps moving until the stage hands over to the battle scene.
        Run("call HomeManager.EnterStage " + stage, "wait 3", "call Canvas/RightButton DynamicButton.OnPointerDown");
        StepUntil(() => Scene == Scenes.Battle);
    }

    // An opponent of another account, then the arena's first option.
    void ToArena(string[] me, params string[] rival)
    {
        // The fixed fields overwrite whatever the caller passed, so the rival always belongs to
        // another account, is named "Rival" and carries the motto later read from the enemy chat.
        Dictionary<string, string> row = Row(rival);
        (row["FirebaseUID"], row["CharacterName"], row["CharacterOwnerSlot"], row["Motto"]) = ("Rival Account", "Rival", "1", "Catch me");
        // The post must answer "0"; any other reply fails the test before any scene work.
        Assert.Equal("0", Post("CreateCharacter", row));
        StoreCharacter(1, "Hero", Row(me));
        ToHome(1);
        // Health is dropped to 1 here, and the arena test later asserts that the fight starts at
        // full health.
        EngineLoop.Do(() => P.currentHealth = 1);
        // FightOption 1 is expected to be the rival created above.
        Run("click Canvas/Arena/FightOption 1/FightButton");
        StepUntil(() => Scene == Scenes.Battle);
    }

    [Fact]
    public void AStageBattleStartsWithTheStagesEnemy()
    {
        ToBattle(1, "EquippedWeaponID=1", "Motto=For glory");
        // A short wait lets the battle finish placing the enemy before its fields are read.
        Run("wait 0.1");
        Assert.Equal(("Enemy", "Huntress", 1, 2, 11), (E.name, E.enemyName, E.enemyIndex, E.weapon.ID, E.armor.ID));
        Assert.Equal(("Hair/Hair3", "Sprites/Items/ShortBowLimb"), (E.hairR.sprite.name, E.bowRendererLimb1.sprite.name));
        Assert.Equal(("Hero", "Huntress", "For glory", "You will not see the arrow coming."), (Get("BattleManager.playerNameText.text"),
            Get("BattleManager.enemyNameText.text"), Text("Main Camera/Canvas 2/PlayerChat/Text"), Text("Main Camera/Canvas 2/EnemyChat/Text")));
        // A stage-1 enemy starts at 80 of 80 health, with its bar full.
        Assert.Equal((80f, 80f, 1f), (E.enemyTotalHealth, E.enemyCurrentHealth, Me.enemyHealthbar.fillAmount));
        Assert.Equal(P.currentHealth / P.totalHealth, Me.healthBar.fillAmount, 3);
    }

    /// <summary>
    /// The inline figures square the attack and divide by attack plus defence, dropping the
    /// fraction. For example, 10 squared over 10 + 8 is 100/18, which gives 5. The first hit is
    /// checked at 2 s and the attack count at 6.4 s.
    /// </summary>
    [Theory]
    [InlineData("1", "AttackTrigger", 4, 5)]       // every 2 s; 8 + 10/4 = 10 against 3 + 5 defence: 100/18
    [InlineData("2", "ShootTrigger", 4, 10)]       // every 1.8 s; 6 + 40/4 = 16: 256/24
    [InlineData("3", "MagicShootTrigger", 3, 4)]   // every 2.2 s; 7 + 10/8 = 8: 64/16
    public void BothSidesAutoAttackWithTheirWeaponsKind(string weapon, string trigger, int attacks, int damage)
    {
        // Armor 11 and Dexterity 20 are the inputs to the player's side of the inline sums.
        ToBattle(1, "EquippedWeaponID=" + weapon, "EquippedArmorID=11", "Dexterity=20");
        float health = P.currentHealth;
        Run("wait 2");
        Assert.Equal((80 - damage, damage.ToString()), (E.enemyCurrentHealth, Text("DmgText(Clone)/dmgText")));
        Run("wait 4.4");
        Assert.Equal(attacks, Count(Me.anim, trigger));
        Assert.Equal(2, Count(E.anim, "ShootTrigger"));    // at 3 s, then after 1.8 + 0.2 s
        // 121/17 is about 7.1, which becomes 7, taken for each of two enemy shots.
        Assert.Equal(health - 14, P.currentHealth);  // 6 + 20/4 = 11 against 1 + 5: 121/17, twice
        Assert.Equal(P.currentHealth / P.totalHealth, Me.healthBar.fillAmount, 1);
        Assert.Equal(E.enemyCurrentHealth / 80f, Me.enemyHealthbar.fillAmount, 1);
    }

    /// <summary>
    /// A rank-1 fireball starts counting only from the enemy's first hit, and its potion restores
    /// 30 just once.
    /// </summary>
    [Fact]
    public void EnemyAbilitiesStartOnItsFirstHitAndItsPotionHealsOnce()
    {
        // The player's 300 health keeps them alive for the whole 16 s test.
        ToArena(new[] { "EquippedWeaponID=4", "MaxHealth=300" }, "Level=1", "MaxHealth=150", "EquippedWeaponID=1", "EquippedPotionID=14",
            "Ability1String=Fireball", "Ability1Rank=1");
        Run("wait 1");
        // The first hit lands at 1.5 s, so at 1 s the ability has not started.
        Assert.False(E.ability1CoroutineStarted);
        Run("wait 6.4");    // hits of 17 land every 2 s from 1.5 s; the fireball every 6.5 s from the first
        // 7.4 s in: the first hit came at 1.5 s, so the first fireball is due at 8.0 s and none
        // has been cast yet.
        Assert.Equal((true, 0), (E.ability1CoroutineStarted, Count(E.anim, "CastTrigger")));
        Run("wait 1");
        Assert.Equal(1, Count(E.anim, "CastTrigger"));
        // At 12 s the hits from 1.5 s to 11.5 s number six. 150 − 102 leaves 48, and the potion
        // adds 30 for 78.
        Run("wait 3.6");    // 150 - 6 * 17 = 48, then the potion's 30
        Assert.Equal((true, 78f, "PotionUse"), (E.potionUsed, E.enemyCurrentHealth, E.potionAnim.state));
        Run("wait 4");
        // By 16 s, hits at 13.5 s and 15.5 s take 34 more (78 − 34 = 44), and the second cast came
        // at 14.5 s.
        Assert.Equal((2, 44f), (Count(E.anim, "CastTrigger"), E.enemyCurrentHealth));    // no second potion
    }

    [Fact]
    public void AStageEnemyCastsItsAbilitiesOnceHit()
    {
        // Stage 2's enemy casts, and 500 health lets the hero outlast the 9 s.
        ToBattle(2, "EquippedWeaponID=1", "MaxHealth=500");
        string output = Run("wait 9");
        Assert.Equal("Warlock", E.enemyName);
        // Run returns the logged output of its commands, which records the enemy's fireball.
        Assert.Contains("Enemy Fireball", output);
        Assert.Equal(1, Count(E.anim, "CastTrigger"));
    }

    [Fact]
    public void ThePlayersPotionHealsOnceWithItsSound()
    {
        ToBattle(1, "EquippedWeaponID=1", "EquippedPotionID=14", "MaxHealth=200");
        // After 4.5 s the hero has taken hits, so the potion has something to heal.
        Run("wait 4.5");
        float health = P.currentHealth;
        Assert.False(Playing("Potion"));
        Run("click Canvas/PotionButton", "wait 0.1");
        // The heal is capped at the 200 maximum.
        Assert.Equal(Math.Min(health + 30, 200), P.currentHealth);
        Assert.True(Playing("Potion"));
        Assert.Equal((false, "PotionUse"), (Me.potionButton.interactable, Me.potionAnim.state));
        // A second click is refused, so the potion heals only once.
        Assert.Contains("not interactable", Run("click Canvas/PotionButton"));
    }

    /// <summary>
    /// The stun effect appears over the stunned side: x −420 for the player and 420 for the enemy.
    /// </summary>
    [Theory]
    [InlineData("Player", "AttackTrigger", -420f)]
    [InlineData("Enemy", "ShootTrigger", 420f)]
    public void AStunnedSideDoesNotAttackForTheDuration(string side, string trigger, float x)
    {
        ToBattle(1, "EquippedWeaponID=1");
        // The 2 s stun starts 3.5 s in, after both sides have attacked at least once.
        Run("wait 3.5", "call " + side + ".Stun" + side + " 2", "wait 0.1");
        Animator anim = side == "Player" ? Me.anim : E.anim;
        int attacks = Count(anim, trigger);
        Assert.Equal(x, GameObject.Find("Stun(Clone)").transform.position.x);
        // At 1.9 s into the stun, no new attack has started.
        Run("wait 1.8");
        Assert.Equal(attacks, Count(anim, trigger));
        // By 2.1 s one attack has fired and the stun effect is gone.
        Run("wait 0.2");
        Assert.True(Count(anim, trigger) == attacks + 1 && GameObject.Find("Stun(Clone)") == null);
    }

    void Win(int stage, params string[] fields)
    {
        // The strong build is appended after the caller's fields, so passing one of these keys
        // again would make Row throw on the duplicate.
        ToBattle(stage, fields.Concat(new[] { "EquippedWeaponID=4", "EquippedArmorID=11", "Strength=60" }).ToArray());
        StepUntil(() => !P.isEnemyAlive);
    }

    /// <summary>
    /// Stars follow the hero's health when the lootbox opens: 50 gives three, 49 and 25 give two,
    /// 24 gives one. The first digit of MapStars keeps the higher of the stored and the new rating.
    /// </summary>
    [Theory]
    [InlineData("0", "000", 1, "LootNumber", 50, "3Stars", 3)]     // the first clear: its lootbox, the next stage unlocked
    [InlineData("0", "000", 1, "LootNumber", 24, "1Star", 1)]
    [InlineData("1", "000", 0, "AlreadyLooted", 49, "2Stars", 2)]  // a repeat
    [InlineData("1", "300", 0, "AlreadyLooted", 25, "2Stars", 3)]  // map stars are only raised
    public void WinningGivesTheLootboxsRewardsAndStars(string progress, string stars, int lootboxes, string shown, int health, string clip, int after)
    {
        Win(0, "Progress=" + progress, "MapStars=" + stars);
        Assert.Equal((true, false), (GameObject.Find("Canvas/Lootbox Parent") != null, PauseMenu.instance.pauseButton.interactable));
        Animator anim = E.anim;
        int attacks = Count(anim, "AttackTrigger");
        // The shortened cooldown would end during the one-second wait, so an unchanged count shows
        // a dead enemy never attacks.
        EngineLoop.Do(() => E.attackCooldown = 0.1f);    // runs out during its death clip
        Run("wait 1");
        Assert.Equal(attacks, Count(anim, "AttackTrigger"));
        int dust = Loot.dustCount;
        // Health is set just before the lootbox opens, and this is the value the star rating
        // reads.
        EngineLoop.Do(() => P.currentHealth = health);
        Assert.True(Enemy.instance == null);
        Run("click Canvas/Lootbox Parent", "wait 2");
        // The stage's rewards are 25 dust and 50 experience, and stage 0's clear sets progress to
        // 1.
        Assert.Equal((lootboxes, 1, dust + 25, 50), (Loot.lootboxesCount, Stats.instance.progress, Loot.dustCount, Stats.instance.currentExperience));
        Assert.NotNull(GameObject.Find("Canvas/RewardPanel/" + shown));
        Assert.Equal(("+25", "XP + 50"), (Text("Canvas/RewardPanel/DustText"), Text("Canvas/RewardPanel/ExpText")));
        Assert.Equal((clip, after), (Get("RewardPanel.rewardAnim.state"), Stats.instance.mapStars[0]));
        Assert.Equal((true, clip != "1Star"), (Playing("Star1"), Playing("Star2")));    // the stage's crystals played Star3
    }

    [Fact]
    public void LosingEndsTheFightAndOffersARestart()
    {
        // Stage 2's enemy against 30 health and no defence is meant to kill the hero.
        ToBattle(2, "EquippedWeaponID=1", "MaxHealth=30", "Defence=0");
        StepUntil(() => !P.isAlive);
        // Death slows time to 0.2, and it returns to 1 after the three-second wait.
        Assert.Equal(0.2f, Time.timeScale);
        Assert.Equal(("DieInBattle", false, false), (Me.anim.state, E.canDie, E.canAttack));
        Assert.True(PauseMenu.instance.deathMenu.activeSelf && Me.mask.activeSelf);
        Run("wait 3");
        Assert.Equal(1f, Time.timeScale);
        // potionUsed stops the enemy's potion from acting, so only canDie decides the result: 1000
        // true damage leaves it at 1.
        EngineLoop.Do(() => { E.potionUsed = true; E.TakeDamage(1000, true); });
        Assert.Equal(1f, E.enemyCurrentHealth);
        int dust = Loot.dustCount;
        Run("click Canvas/DeathMenu/RestartButton", "click Canvas/ActionConfirmPanel/YesButton", "wait 3");
        // The restart charges stage 2's 15 dust and reloads the stage scene.
        Assert.Equal((Scenes.Gauntlet, dust - 15), (Scene, Loot.dustCount));
    }

    [Fact]
    public void LeavingSavesTheStarsAndRewards()
    {
        Win(0);
        Run("click Canvas/Lootbox Parent", "wait 2", "click Canvas/RewardPanel/HomeButton", "wait 3");
        Assert.Equal(Scenes.Home, Scene);
        // The saved row is read by field index: 13 holds the 50 experience, 23 the dust and 35 the
        // stars string.
        string[] row = Post("LoadSingleCharacter", Row("CharacterOwnerSlot=1")).Split('|');
        Assert.Equal(("50", "1", "1", Loot.dustCount.ToString(), "300"), (row[13], row[21], row[22], row[23], row[35]));
    }

    [Theory]
    [InlineData("EquippedWeaponID=4", "Victory", "Defeat")]
    [InlineData("EquippedWeaponID=1", "Defeat", "Victory")]    // against Strength 40 and a greatsword
    public void AnArenaFightIsRecordedForBothCharacters(string weapon, string outcome, string rivalOutcome)
    {
        bool win = outcome == "Victory";
        // A win pairs the hero with a weak rival (100 health, weapon 1); a loss pairs them with a
        // strong one (500 health, weapon 7).
        ToArena(new[] { weapon, "Strength=30" }, "Level=2", "MaxHealth=" + (win ? 100 : 500), "EquippedWeaponID=" + (win ? 1 : 7), "Strength=40");
        Run("wait 0.1");
        // An arena enemy has index −1 and shows the rival's motto.
        Assert.Equal((true, "Rival", -1, "Catch me"), (BattleManager.isPvP, E.enemyName, E.enemyIndex, Text("Main Camera/Canvas 2/EnemyChat/Text")));
        // The fight starts at full health even though ToArena set it to 1, and one fight track
        // replaces the menu music.
        Assert.True(P.currentHealth == P.totalHealth && !Playing("Menu") && new[] { 1, 2, 3, 4 }.Any(i => Playing("Fight" + i)));
        StepUntil(() => !P.isAlive || !P.isEnemyAlive);
        if (win)
        {
            var (dust, lootboxes) = (Loot.dustCount, Loot.lootboxesCount);
            Run("click Canvas/Lootbox Parent", "wait 1");
            Assert.Equal(dust + 30, Loot.dustCount);
            // The lootbox count either rises by one and LootNumber shows, or stays the same and
            // BetterLuckNextTime shows.
            string shown = Loot.lootboxesCount == lootboxes + 1 ? "LootNumber" : "BetterLuckNextTime";    // one in ten
            Assert.True(Loot.lootboxesCount - lootboxes <= 1 && GameObject.Find("Canvas/RewardPanel/" + shown) != null);
        }
        Run("wait 3");
        string panel = win ? "RewardPanel" : "DeathMenu";
        // Restart is refused after an arena fight on both panels.
        Assert.Contains("not interactable", Run("click Canvas/" + panel + "/RestartButton"));
        Assert.Equal(outcome, BattleManager.pvpOutcome);
        Run("click Canvas/" + panel + "/HomeButton", "wait 4", "click Canvas/Arena/MatchHistoryButton", "wait 1");
        Assert.Equal(("Rival", outcome), (PvPManager.instance.fight1Text.text, PvPManager.instance.outcome1Text.text));
        // The first field of the first opponent listed at level 1 is taken as the rival's id.
        string rivalId = Post("GetOpponents", Row("Level=1")).Split('|')[0];
        // The rival's history records the hero with the opposite outcome.
        Assert.StartsWith("Hero|0|0|0|0|0|" + rivalOutcome + "|", Post("LoadMatchHistory", Row("CharacterID=" + rivalId)));
    }

    /// <summary>
    /// Dust is 15 per opponent level (4 → 60, 15 → 225), and an arena lootbox holds no lootboxes.
    /// </summary>
    [Theory]
    [InlineData(4, 100, 60)]
    [InlineData(5, 150, 75)]
    [InlineData(10, 400, 150)]
    [InlineData(15, 750, 225)]
    public void ArenaRewardsFollowTheOpponentsLevel(int level, int xp, int dust)
    {
        ToArena(new[] { "EquippedWeaponID=1" }, "Level=" + level, "MaxHealth=100", "EquippedWeaponID=1");
        Run("wait 0.1");
        Lootbox lootbox = E.lootbox.GetComponent<Lootbox>();
        Assert.Equal((xp, dust, 0), (lootbox.experienceAmount, lootbox.dustAmount, lootbox.lootboxAmount));
    }

    /// <summary>
    /// Normal damage is amount²/(amount + 8), truncated: 400/28 ≈ 14.3 gives 14. True damage
    /// applies in full, the minimum is 1, an immune enemy takes 0, canDie false stops at 1, and a
    /// dead enemy only shows the number.
    /// </summary>
    [Theory]
    [InlineData(20f, false, false, true, true, 66f, "14")]    // 20 * 20 / (20 + 8)
    [InlineData(20f, true, false, true, true, 60f, "20")]     // true damage
    [InlineData(0.5f, false, false, true, true, 79f, "1")]    // at least 1
    [InlineData(20f, false, true, true, true, 80f, "0")]      // immune
    [InlineData(100f, true, false, false, true, 1f, "100")]   // cannot die
    [InlineData(100f, true, false, true, true, 0f, "100")]
    [InlineData(20f, true, false, true, false, 80f, "20")]    // already dead
    public void EnemyDamageFollowsTheDefenceRule(float amount, bool trueDamage, bool immune, bool canDie, bool alive, float health, string shown)
    {
        ToBattle(1, "EquippedWeaponID=1");
        Run("wait 0.1");
        EngineLoop.Do(() =>
        {
            (E.isImmune, E.canDie, E.potionUsed, P.isEnemyAlive) = (immune, canDie, true, alive);
            E.TakeDamage(amount, trueDamage);
        });
        Assert.Equal(health, E.enemyCurrentHealth);
        Assert.Equal(shown, Text("DmgText(Clone)/dmgText"));
    }
}
