/*
 * Exercises the stage scene that runs before a battle. Each test stores a runner with 100 crystals
 * by default, goes Home, enters a stage and drives the on-screen buttons with timed pointer down
 * and up calls. Running covers about 5 units a second, so hold times map onto the terrain
 * positions given in the class comment. Row reloads the saved character, so the saved crystal
 * field can be compared with the live count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The stage ("4. Gauntlet"), entered from the home screen's map. The host's terrain for stage i:
// crystals worth 5×(i+1) at x 5, 10, 15, the trap at 25, the falling ball at 35, the finish at 50.
public class GauntletTests : GameTest
{
    // Stage 1 costs 10 of the character's crystals; it holds a sword and a tunic.
    void Enter(int stage = 1, string crystals = "100", string maxHealth = "100")
    {
        StoreCharacter(1, "Runner", new Dictionary<string, string> { ["EquippedWeaponID"] = "1", ["EquippedArmorID"] = "11",
            ["Progress"] = "2", ["CrystalCount"] = crystals, ["MaxHealth"] = maxHealth });
        ToHome(1);
        // Entering charges the stage price, and the 2 s wait lets the stage scene load.
        Run("call HomeManager.EnterStage " + stage, "wait 2");
    }

    /// <summary>
    /// Holds a button for the given seconds, then releases it.
    /// </summary>
    void Hold(string button, float seconds) => Run("call Canvas/" + button + " DynamicButton.OnPointerDown", "wait " + seconds,
        "call Canvas/" + button + " DynamicButton.OnPointerUp");

    static Vector3 At(string name) => GameObject.Find(name).transform.position;

    /// <summary>
    /// Uses the audio manager's own play check.
    /// </summary>
    static bool Playing(string sound) => AudioManager.instance.CheckIfIsPlaying(sound);

    /// <summary>
    /// Field 23 of the saved row is the crystal count.
    /// </summary>
    string[] Row() => Post("LoadSingleCharacter", new Dictionary<string, string> { ["CharacterOwnerSlot"] = "1" }).Split('|');

    [Theory]
    [InlineData(2, 85)]
    public void StageStartMakesTheEnteredStageAndPlaysAFightTrack(int stage, int crystalsLeft)
    {
        Enter(stage);
        Assert.Equal("4. Gauntlet", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("FarBackground" + stage + "(Clone)"));
        Assert.NotNull(GameObject.Find("Terrain" + stage + "(Clone)/Finish"));
        // Stage 2 costs 15, so 100 − 15 leaves 85.
        Assert.Equal(crystalsLeft, Loot.dustCount);
        Assert.False(Playing("Menu"));
        // Exactly one of the four fight tracks is playing.
        Assert.Single(new[] { "Fight1", "Fight2", "Fight3", "Fight4" }, Playing);
    }

    [Fact]
    public void RunningMovesTurnsAndTheCameraFollowsAndAJumpIsCutShortOnRelease()
    {
        Enter();
        Hold("RightButton", 1);
        Assert.Equal(5f, At("Player").x, 1);
        // The camera sits ahead of a runner moving right; after the turn it drops behind, as
        // checked further down.
        Assert.True(At("Main Camera").x > 8);
        Hold("LeftButton", 0.4f);
        Assert.False(GauntletPlayerController.instance.facingRight);
        Assert.Equal(-1f, GauntletPlayerController.instance.transform.localScale.x);
        Run("wait 1");
        Assert.True(At("Main Camera").x < At("Player").x - 4);

        // Presses jump, releases once t reaches the held time, samples height every 0.05 s for 2
        // s, and returns the highest y.
        float Apex(float held)
        {
            float top = 0;
            Run("call Canvas/JumpButton DynamicButton.OnPointerDown");
            for (float t = 0; t < 2; t += 0.05f)
            {
                if (t >= held) { Run("call Canvas/JumpButton DynamicButton.OnPointerUp"); }
                Run("wait 0.05");
                top = Mathf.Max(top, At("Player").y);
            }
            return top;
        }
        float full = Apex(1), cut = Apex(0.1f);
        // A full jump rises above 5, and releasing after 0.1 s peaks at least 1 lower.
        Assert.True(full > 5 && cut < full - 1, full + " " + cut);
        // After both jumps the runner is back on the ground at y 1 and idle.
        Assert.Equal(1f, At("Player").y, 2);
        Assert.Equal("Idle", GauntletPlayerController.instance.anim.state);
    }

    [Fact]
    public void ACrystalAddsItsCrystalsOnce()
    {
        Enter();
        Hold("RightButton", 0.9f);
        // Entry took 10 from 100, and the crystal at x 5 is worth 5 × (1 + 1) = 10, giving 100
        // again.
        Assert.Equal(100, Loot.dustCount);
        Assert.Null(GameObject.Find("Terrain1(Clone)/Crystal1"));
        Assert.Contains("DmgText(Clone)/dmgText text=\"+10\"", Run("screen"));
        Assert.True(Playing("Star3"));
        // Running back over the spot adds nothing, because the crystal is gone.
        Hold("LeftButton", 0.9f);
        Hold("RightButton", 0.9f);
        Assert.Equal(100, Loot.dustCount);
    }

    [Theory]
    [InlineData("100", 10)]
    public void ATrapTakesATenthOfTotalHealthEveryHalfSecond(string maxHealth, int hit)
    {
        Enter(maxHealth: maxHealth);
        // 4.8 s of running reaches the trap at x 25, where the first hit lands.
        Hold("RightButton", 4.8f);
        float total = PlayerStats.instance.totalHealth;
        Assert.Equal(total - hit, PlayerStats.instance.currentHealth);
        Run("wait 0.5");
        Assert.Equal(total - 2 * hit, PlayerStats.instance.currentHealth);
        Assert.Equal((total - 2 * hit).ToString(), Get("TrapDamage.healthText.text"));
        // The bar may still be easing, so it only needs to be within half a hit of the new health.
        Assert.InRange(float.Parse(Get("TrapDamage.healthBar.fillAmount"), System.Globalization.CultureInfo.InvariantCulture), (total - 2.5f * hit) / total, (total - 1.5f * hit) / total);
        // Off the trap the countdown resets: coming back hits at once.
        Hold("LeftButton", 0.6f);
        // Stepping off and returning must hit again at once, so the countdown has not kept
        // running.
        Run("wait 0.2");
        Hold("RightButton", 0.7f);
        Assert.Equal(total - 3 * hit, PlayerStats.instance.currentHealth);
    }

    [Fact]
    public void AtZeroHealthThePlayerDiesInSlowMotionAndTakesNoMoreDamage()
    {
        Enter();
        Hold("RightButton", 4.8f);
        // From 90 health, nine more half-second hits reach 0 within the 4.6 s wait.
        string died = Run("wait 4.6");
        Assert.Contains("You died.", died);
        Assert.Equal(0, PlayerStats.instance.currentHealth);
        Assert.False(GauntletPlayerController.instance.isAlive);
        Assert.Equal("Die", GauntletPlayerController.instance.anim.state);
        Assert.Equal(0.2f, Time.timeScale);
        Assert.Equal("True", Get("DeathPanel.restartButton.interactable"));
        Assert.Equal("False", Get("PauseMenu.pauseButton.interactable"));
        Assert.Equal("True", Get("TrapDamage.mask.activeSelf"));
        // Time returns to normal speed, but a dead runner still on the trap stays at 0 and keeps
        // the death clip.
        Run("wait 3");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0, PlayerStats.instance.currentHealth);
        Assert.Equal("Die", GauntletPlayerController.instance.anim.state);
    }

    /// <summary>
    /// A tap while paused does nothing, while a tap or running into the ball at x 35 makes it
    /// explode.
    /// </summary>
    [Theory]
    [InlineData(false, false, true)]
    [InlineData(true, false, false)]
    [InlineData(false, true, true)]
    public void AFallingBallExplodesWhenTappedOrTouched(bool paused, bool run, bool explodes)
    {
        Enter();
        if (paused) { Run("click Canvas/PauseButton"); }
        if (run) { Hold("RightButton", 7); }
        else { Run("call Terrain1(Clone)/FallingBall FallingBall.OnMouseDown", "wait 0.1"); }
        Assert.Equal(explodes, GameObject.Find("Terrain1(Clone)/FallingBall") == null);
        Assert.Equal(explodes, GameObject.Find("Explosion(Clone)") != null);
    }

    [Fact]
    public void TheFinishSavesAndGoesToTheBattle()
    {
        Enter();
        Hold("RightButton", 10.2f);
        // 100 − 10 for entry plus three crystals of 10 gives the saved 120.
        Assert.Equal("120", Row()[23]);
        Assert.Equal("4. Gauntlet", SceneManager.GetActiveScene().name);
        // The battle loads a moment after the save.
        Run("wait 1");
        Assert.Equal("5. Battle", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PauseStopsTimeAndResumeStartsIt()
    {
        Enter();
        // With the right button still held, pause keeps the runner at x 0, and resuming lets it
        // move about 5 units in a second.
        Run("call Canvas/RightButton DynamicButton.OnPointerDown", "click Canvas/PauseButton", "wait 1");
        Assert.Equal(0f, At("Player").x);
        Run("click Canvas/PauseMenuUI/ResumeButton", "wait 1");
        Assert.Equal(5f, At("Player").x, 1);
    }

    [Theory]
    [InlineData("100", true, 80)]
    [InlineData("15", false, 5)]
    public void RestartChargesTheStagePriceAndReloadsOrSaysThereAreNoMoreCrystals(string crystals, bool restarts, int left)
    {
        // With 100 crystals, 90 − 10 leaves 80 and the reload destroys the old runner. With 15,
        // paying 10 is refused and 5 remain.
        Enter(crystals: crystals);
        Hold("RightButton", 0.5f);
        GauntletPlayerController player = GauntletPlayerController.instance;
        Run("click Canvas/PauseButton", "click Canvas/PauseMenuUI/RestartButton");
        Assert.Equal("Restart stage for <color=blue>10 crystals</color>?", Get("PauseMenu.actionConfirmText.text"));
        Run("click Canvas/ActionConfirmPanel/YesButton", "wait 1.5");
        Assert.Equal(left, Loot.dustCount);
        Assert.Equal(restarts, player == null);
        Assert.Equal(restarts ? "" : "No more crystals.", Get("PauseMenu.errorText.text"));
        // The saved crystal count matches the live one.
        Assert.Equal(left.ToString(), Row()[23]);
    }

    /// <summary>
    /// HomeButton keeps the entry charge but drops the picked-up crystal (90). SaveHomeButton keeps
    /// both (100).
    /// </summary>
    [Theory]
    [InlineData("HomeButton", 90)]
    [InlineData("SaveHomeButton", 100)]
    public void LeavingGoesHomeWithOrWithoutTheSave(string button, int crystals)
    {
        Enter();
        Hold("RightButton", 0.9f);
        Run("click Canvas/PauseButton", "click Canvas/PauseMenuUI/" + button, "wait 3");
        Assert.Equal("3. Home", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(crystals, Loot.dustCount);
    }

    [Fact]
    public void TheFpsLabelIsDrawnAndTheAnimatedBackgroundCyclesItsFrames()
    {
        Enter();
        // Exactly one label is drawn: the frame time and rate at 60 fps.
        Assert.Equal("16.7 ms (60 fps)", Assert.Single(GUI.labels));
        Material material = GameObject.Find("AnimatedBackground").GetComponent<MeshRenderer>().sharedMaterial;
        var seen = new HashSet<string>();
        // Ten samples taken 0.05 s apart must see all four background frames.
        for (int i = 0; i < 10; i++) { Run("wait 0.05"); seen.Add(material.mainTexture.name); }
        Assert.Equal(4, seen.Count);
    }
}
