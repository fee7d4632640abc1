using UnityEngine;

// What several scenes hold: the transition curtain and the sounds.
public static partial class Scenes
{
    public static readonly string[] SoundNames =
    {
        "ArrowShoot", "Attention", "Chat", "Click1", "Click2", "Click3", "Craft", "Dead", "Error", "Explosion1",
        "Explosion2", "Fight1", "Fight2", "Fight3", "Fight4", "Fireball", "Heal", "HeroicThrow", "IceBlock",
        "LifeDrain", "LightningBolt", "MagicShoot", "Menu", "Meteor", "Molotov", "Potion", "Razor",
        "SkillArrowShoot", "Slash", "SmallHeal", "Star1", "Star2", "Star3", "Stun", "Throw", "Transition1",
        "Transition2", "TransitionSlam", "TrapHit", "VoidHit", "VoidShot", "Wall",
    };

    // The transition curtain; its clips call the transition sounds.
    static void MakeTransition()
    {
        Animator anim = SceneKit.Make("Transition").AddComponent<Animator>();
        anim.gameObject.AddComponent<Transition>();
        anim.AddEvent("CloseTransition", 0f, "Transition1Sound");
        anim.AddEvent("CloseTransition", 0.8f, "TransitionSlamSound");
        anim.AddEvent("OpenTransition", 0f, "Transition2Sound");
    }

    static void MakeAudioManager()
    {
        AudioManager audio = SceneKit.Make("AudioManager").AddComponent<AudioManager>();
        audio.sounds = new Sound[SoundNames.Length];
        for (int i = 0; i < SoundNames.Length; i++)
        {
            string name = SoundNames[i];
            bool music = name == "Menu" || name.StartsWith("Fight");
            audio.sounds[i] = new Sound { name = name, clip = Resources.Load<AudioClip>("Sounds/" + name), volume = 1f, pitch = 1f, loop = music };
        }
    }
}
