using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// "4. Gauntlet": the stage. GauntletManager makes the entered stage's far background and terrain.
public static partial class Scenes
{
    static void BuildGauntlet()
    {
        GameObject canvas = SceneKit.Make("Canvas");

        GameObject dmgText = EngineLoop.Prefab("DmgText");
        SceneKit.Fill(dmgText.AddComponent<DmgText>());
        GameObject explosion = EngineLoop.Prefab("Explosion");
        explosion.AddComponent<SpriteRenderer>();

        GauntletManager manager = SceneKit.Make("GauntletManager").AddComponent<GauntletManager>();
        manager.farBackgroundPrefabs = new GameObject[3];
        manager.terrainPrefabs = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            manager.farBackgroundPrefabs[i] = EngineLoop.Prefab("FarBackground" + i);
            manager.farBackgroundPrefabs[i].AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Backgrounds/Far" + i);
            manager.terrainPrefabs[i] = MakeTerrain(i, dmgText, explosion);
        }

        Animation_seq animated = SceneKit.Make("AnimatedBackground").AddComponent<Animation_seq>();
        animated.gameObject.AddComponent<MeshRenderer>();
        animated.frames = new Texture2D[4];
        for (int i = 0; i < 4; i++) { animated.frames[i] = Resources.Load<Texture2D>("Backgrounds/Animated" + i); }

        // The player and its on-screen buttons.
        GameObject player = SceneKit.Make("Player", null, "Player");
        player.transform.position = new Vector3(0, 1, 0);
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
        GauntletPlayerController controller = player.AddComponent<GauntletPlayerController>();
        controller.anim = player.AddComponent<Animator>();
        controller.leftButton = SceneKit.Add<DynamicButton>("LeftButton", canvas);
        controller.rightButton = SceneKit.Add<DynamicButton>("RightButton", canvas);
        controller.jumpButton = SceneKit.Add<DynamicButton>("JumpButton", canvas);
        player.AddComponent<DynamicJump>().jumpButton = controller.jumpButton;
        TrapDamage trapDamage = player.AddComponent<TrapDamage>();
        trapDamage.healthBar = SceneKit.Add<Image>("HealthBar", canvas);
        trapDamage.healthText = SceneKit.Label("HealthText", canvas);
        ImportLooks looks = SceneKit.Fill(player.AddComponent<ImportLooks>());
        looks.bodyParts = new[] { SceneKit.Add<SpriteRenderer>("Head", player), SceneKit.Add<SpriteRenderer>("Body", player) };
        foreach (FieldInfo field in typeof(ImportLooks).GetFields().Where(f => f.Name.StartsWith("default")))
        {
            field.SetValue(looks, Resources.Load<Sprite>("Sprites/Clothing/" + field.Name));
        }

        CameraFollow follow = SceneKit.Make("Main Camera").AddComponent<CameraFollow>();
        follow.target = player.transform;
        follow.offset = new Vector3(5, 2, -10);
        follow.backwardsOffset = new Vector3(-5, 2, -10);

        // Pause, death, confirm and error panels.
        PauseMenu pause = SceneKit.Make("PauseMenu", canvas).AddComponent<PauseMenu>();
        pause.pauseButton = SceneKit.Button("PauseButton", canvas, () => pause.PauseGame());
        pause.pauseMenuUI = Panel("PauseMenuUI", canvas);
        SceneKit.Button("ResumeButton", pause.pauseMenuUI, () => pause.ResumeGame());
        SceneKit.Button("RestartButton", pause.pauseMenuUI, () => pause.AttemptRestart());
        SceneKit.Button("HomeButton", pause.pauseMenuUI, () => pause.ChangeSceneNormalTime(Home));
        SceneKit.Button("SaveHomeButton", pause.pauseMenuUI, () => pause.ChangeSceneNormalTimeAndSave(Home));
        pause.rewardPanel = Panel("RewardPanel", canvas);
        pause.deathMenu = Panel("DeathMenu", canvas);
        DeathPanel death = pause.deathMenu.AddComponent<DeathPanel>();
        death.restartButton = SceneKit.Button("RestartButton", pause.deathMenu, () => pause.AttemptRestart());
        SceneKit.Button("HomeButton", pause.deathMenu, () => pause.ChangeSceneNormalTimeAndSave(Home));
        trapDamage.mask = Panel("DeathMask", canvas);
        pause.actionConfirmPanel = Panel("ActionConfirmPanel", canvas);
        pause.actionConfirmText = SceneKit.Label("Text", pause.actionConfirmPanel);
        SceneKit.Button("YesButton", pause.actionConfirmPanel, () => pause.RestartGame());
        SceneKit.Button("NoButton", pause.actionConfirmPanel, () => pause.CancelActionConfirmPanel());
        pause.errorPanel = Panel("ErrorPanel", canvas);
        pause.errorText = SceneKit.Label("Text", pause.errorPanel);
        SceneKit.Button("OkButton", pause.errorPanel, () => pause.HideErrorPanel());

        MakeTransition();

        static GameObject Panel(string name, GameObject parent)
        {
            GameObject panel = SceneKit.Make(name, parent);
            panel.SetActive(false);
            return panel;
        }

        // A stage's terrain: the ground, three crystals, a trap, a falling ball and the finish, left to right.
        static GameObject MakeTerrain(int stage, GameObject dmgText, GameObject explosion)
        {
            GameObject terrain = EngineLoop.Prefab("Terrain" + stage);
            Box("Ground", terrain, "Ground", new Vector2(90, -1), new Vector2(200, 2), false);
            for (int i = 1; i <= 3; i++)
            {
                Crystal crystal = Box("Crystal" + i, terrain, null, new Vector2(5 * i, 1), Vector2.one, true).AddComponent<Crystal>();
                crystal.crystalCount = 5 * (stage + 1);
                crystal.textPrefab = dmgText;
            }
            Box("Trap", terrain, "Trap", new Vector2(25, 0.5f), new Vector2(2, 1), true);
            GameObject ball = Box("FallingBall", terrain, null, new Vector2(35, 8), Vector2.one, false);
            ball.AddComponent<Rigidbody2D>();
            ball.AddComponent<FallingBall>().explosionPrefab = explosion;
            Box("Finish", terrain, null, new Vector2(50, 1.5f), new Vector2(1, 3), true).AddComponent<Finish>();
            return terrain;
        }

        static GameObject Box(string name, GameObject parent, string tag, Vector2 position, Vector2 size, bool trigger)
        {
            GameObject box = SceneKit.Make(name, parent, tag);
            box.transform.localPosition = position;
            BoxCollider2D collider = box.AddComponent<BoxCollider2D>();
            collider.size = size;
            collider.isTrigger = trigger;
            return box;
        }
    }
}
