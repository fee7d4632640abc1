using UnityEngine;

// The skill prefabs that the abilities name ("Skills/<name>"), registered for Resources.Load: each Skill
// with its icon and the prefab it spawns; a flying prefab has a body, a trigger box tagged "Projectile"
// (Wall stops it) and its hit effect; the animators' timed events are the clips' animation events.
public static partial class Scenes
{
    static void RegisterSkills()
    {
        FireballBehaviour fireball = Spawn<FireballBehaviour>("FireballProjectile", true, true);
        fireball.projectileSpeed = 900;
        fireball.hitPrefab = Hit("Fireball");
        Skill<Fireball>("Fireball").fireballPrefab = fireball.gameObject;

        IceShotBehaviour iceShot = Spawn<IceShotBehaviour>("IceShotProjectile", true, true);
        iceShot.projectileSpeed = 1000;
        iceShot.hitPrefab = Hit("IceShot");
        iceShot.arrow = iceShot.gameObject.AddComponent<SpriteRenderer>();
        Skill<IceShot>("Ice Shot").iceShotPrefab = iceShot.gameObject;

        // The glacial shot stays where it is cast (no clip moves it here): its clips' event hits the target
        // 0.8 s later, and its hit shows at the caster. Having no "Projectile" tag, a Wall doesn't stop it.
        GlacialShotBehaviour glacialShot = Spawn<GlacialShotBehaviour>("GlacialShotProjectile", true, false);
        glacialShot.hitPrefab = Hit("GlacialShot");
        glacialShot.arrow = glacialShot.gameObject.AddComponent<SpriteRenderer>();
        glacialShot.anim = glacialShot.gameObject.AddComponent<Animator>();
        glacialShot.anim.AddEvent("Idle", 0.8f, "HitTarget");
        glacialShot.anim.AddEvent("EnemyShoot", 0.8f, "HitTarget");
        Skill<GlacialShot>("Glacial Shot").GlacialShotPrefab = glacialShot.gameObject;

        HeroicThrowBehaviour heroicThrow = Spawn<HeroicThrowBehaviour>("HeroicThrowProjectile", true, true);
        heroicThrow.projectileSpeed = 900;
        heroicThrow.hitPrefab = Hit("HeroicThrow");
        heroicThrow.sprite = heroicThrow.gameObject.AddComponent<SpriteRenderer>();
        heroicThrow.defaultSprite = Resources.Load<Sprite>("Sprites/Skills/HeroicThrow");
        Skill<HeroicThrow>("Heroic Throw").heroicThrowPrefab = heroicThrow.gameObject;

        MortalBlowBehaviour mortalBlow = Spawn<MortalBlowBehaviour>("MortalBlowProjectile", true, true);
        mortalBlow.projectileSpeed = 900;
        mortalBlow.hitPrefab = Hit("MortalBlow");
        mortalBlow.arrow = mortalBlow.gameObject.AddComponent<SpriteRenderer>();
        Skill<MortalBlow>("Mortal Blow").mortalBlowPrefab = mortalBlow.gameObject;

        StunShotBehaviour stunShot = Spawn<StunShotBehaviour>("StunShotProjectile", true, true);
        stunShot.projectileSpeed = 1000;
        stunShot.hitPrefab = Hit("StunShot");
        stunShot.arrow = stunShot.gameObject.AddComponent<SpriteRenderer>();
        Skill<StunShot>("Stun Shot").flamingShotPrefab = stunShot.gameObject;

        VampiricShotBehaviour vampiricShot = Spawn<VampiricShotBehaviour>("VampiricShotProjectile", true, true);
        vampiricShot.projectileSpeed = 1000;
        vampiricShot.hitPrefab = Hit("VampiricShot");
        vampiricShot.arrow = vampiricShot.gameObject.AddComponent<SpriteRenderer>();
        Skill<VampiricShot>("Vampiric Shot").vampiricShotPrefab = vampiricShot.gameObject;

        LifeDrainBehaviour lifeDrain = Spawn<LifeDrainBehaviour>("LifeDrainProjectile", true, true);
        lifeDrain.projectileSpeed = 800;
        lifeDrain.hitPrefab = Hit("LifeDrain");
        lifeDrain.rb = lifeDrain.GetComponent<Rigidbody2D>();
        Skill<LifeDrain>("Life Drain").lifeDrainPrefab = lifeDrain.gameObject;

        // The blade rolls along the ground under the fighters.
        RazorBehaviour razor = Spawn<RazorBehaviour>("RazorProjectile", true, true);
        razor.projectileSpeed = 300;
        razor.hitPrefab = Hit("Razor");
        razor.GetComponent<BoxCollider2D>().size = new Vector2(150, 150);
        Skill<Razor>("Razor").razorPrefab = razor.gameObject;

        // Falls from above the target onto the ground.
        MeteorBehaviour meteor = Spawn<MeteorBehaviour>("MeteorProjectile", true, true);
        meteor.projectileSpeed = 1500;
        meteor.hitPrefab = Hit("Meteor");
        Skill<Meteor>("Meteor").meteorPrefab = meteor.gameObject;

        // Stands from the ground up past the fighters' heads, a little ahead of its caster.
        WallBehaviour wall = Spawn<WallBehaviour>("WallObject", true, false);
        wall.GetComponent<BoxCollider2D>().size = new Vector2(40, 700);
        wall.anim = wall.gameObject.AddComponent<Animator>();
        Skill<Wall>("Wall").wallPrefab = wall.gameObject;

        Skill<LightningBolt>("Lightning Bolt").lightningBoltPrefab = Spawn<LightningBoltBehaviour>("LightningBoltStrike").gameObject;
        Skill<BattleHeal>("Battle Heal").battleHealPrefab = Spawn<BattleHealBehaviour>("BattleHealEffect").gameObject;
        Skill<Iceblock>("Iceblock").iceblockPrefab = Spawn<IceblockBehaviour>("IceblockEffect").gameObject;

        BombBehaviour bomb = Spawn<BombBehaviour>("BombThrow");
        bomb.anim = bomb.gameObject.AddComponent<Animator>();
        Skill<Bomb>("Bomb").bombPrefab = bomb.gameObject;

        // The bottle breaks just before the first of its three hits.
        MolotovBehaviour molotov = Spawn<MolotovBehaviour>("MolotovThrow");
        molotov.anim = molotov.gameObject.AddComponent<Animator>();
        molotov.anim.AddEvent("PlayerThrow", 1.4f, "PlaySound");
        molotov.anim.AddEvent("EnemyThrow", 1.4f, "PlaySound");
        Skill<Molotov>("Molotov").molotovPrefab = molotov.gameObject;

        // Three waves of fire, and three void shots, each a timed event of the start clip.
        RainOfFireBehaviour rainOfFire = Spawn<RainOfFireBehaviour>("RainOfFireEffect");
        rainOfFire.anim = Waves(rainOfFire, 1f, 0.5f);
        Skill<RainOfFire>("Rain Of Fire").rainOfFirePrefab = rainOfFire.gameObject;

        TripleVoidShotBehaviour tripleVoidShot = Spawn<TripleVoidShotBehaviour>("TripleVoidShotEffect");
        tripleVoidShot.anim = Waves(tripleVoidShot, 0.6f, 0.3f);
        Skill<TripleVoidShot>("Triple Void Shot").tripleVoidShotPrefab = tripleVoidShot.gameObject;
    }

    // The skill's object, registered under the path its ability names.
    static T Skill<T>(string name) where T : Skill
    {
        T skill = EngineLoop.Prefab(name).AddComponent<T>();
        skill.icon = Resources.Load<Sprite>("Sprites/Skills/" + name + " Icon");
        Resources.Register("Skills/" + name, skill.gameObject);
        return skill;
    }

    // What a skill spawns; a box makes it a trigger, and one that flies gets a body without gravity and the tag "Projectile".
    static T Spawn<T>(string name, bool box = false, bool flies = false) where T : MonoBehaviour
    {
        GameObject spawned = EngineLoop.Prefab(name);
        if (box)
        {
            BoxCollider2D collider = spawned.AddComponent<BoxCollider2D>();
            collider.size = new Vector2(80, 60);
            collider.isTrigger = true;
        }
        if (flies)
        {
            spawned.AddComponent<Rigidbody2D>().gravityScale = 0;
            spawned.tag = "Projectile";
        }
        return spawned.AddComponent<T>();
    }

    static GameObject Hit(string name)
    {
        GameObject hit = EngineLoop.Prefab(name + "Hit");
        Hit effect = hit.AddComponent<Hit>();
        effect.duration = 0.5f;
        effect.audiosource = hit.AddComponent<AudioSource>();
        return hit;
    }

    // Three timed hits: on the enemy when the player casts ("PlayerStart"), on the player when the enemy does.
    static Animator Waves(Component on, float first, float gap)
    {
        Animator anim = on.gameObject.AddComponent<Animator>();
        for (int i = 0; i < 3; i++)
        {
            anim.AddEvent("PlayerStart", first + i * gap, "DamageEnemy");
            anim.AddEvent("EnemyStart", first + i * gap, "EnemyDamagePlayer");
        }
        return anim;
    }
}
