// Stand-in for the game engine's audio: sources remember what they play, nothing is heard; only what the game's scripts and the host call.

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool loop { get; set; }

        // True from Play until Stop (the clip has no length here).
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }
}

// The scripts import this namespace; nothing in it is used.
namespace UnityEngine.Audio
{
    public class AudioMixer : Object { }
}
