/*
 * Plays named sounds from a Sound array filled in the inspector, giving each entry its own
 * AudioSource on a single object kept across scenes. Names "Menu" and "Fight1" to "Fight4" count
 * as background music and obey backgroundMusicIsOn; every other name is a sound effect and obeys
 * soundEffectsIsOn. Each lookup matches Sound.name through Array.Find, so the name asked for has
 * to be in the array, and where two entries share a name the first one wins.
 */
using System;
using UnityEngine.Audio;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Both toggles are static, so they hold across scenes; they are checked only when a sound
    /// starts and never stop one that is already playing.
    /// </summary>
    public static bool backgroundMusicIsOn = true;
    public static bool soundEffectsIsOn = true;
    public Sound[] sounds;
    public static AudioManager instance;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        foreach (Sound sound in sounds)
        {
            // The values are copied onto the source once, here in Awake, so changing volume, pitch
            // or loop on a Sound later does not reach its source.
            sound.source = gameObject.AddComponent<AudioSource>();

            sound.source.clip = sound.clip;
            sound.source.volume = sound.volume;
            sound.source.pitch = sound.pitch;
            sound.source.loop = sound.loop;
        }
    }

    public bool CheckIfIsPlaying(string name)
    {
        Sound s = Array.Find(sounds, sound => sound.name == name);
        // Reports on the first Sound whose name matches.
        if (s.source.isPlaying)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void Play(string name)
    {
        // This list of music names has to match the names used by StopBackgroundMusic and
        // PlayRandomFightMusic.
        if(name == "Menu" || name == "Fight1" || name == "Fight2" || name == "Fight3" || name == "Fight4")
        {
            if(backgroundMusicIsOn)
            {
                Sound s = Array.Find(sounds, sound => sound.name == name);
                s.source.Play();
            }
        }
        else
        {
            if(soundEffectsIsOn)
            {
                Sound s = Array.Find(sounds, sound => sound.name == name);
                s.source.Play();
            }
        }
    }

    public void Stop(string name)
    {
        Sound s = Array.Find(sounds, sound => sound.name == name);
        s.source.Stop();
    }

    /// <summary>
    /// Stops whichever of the five music tracks is playing and leaves sound effects running.
    /// </summary>
    public void StopBackgroundMusic()
    {
        Sound menuMusic = Array.Find(sounds, sound => sound.name == "Menu");
        Sound fight1Music = Array.Find(sounds, sound => sound.name == "Fight1");
        Sound fight2Music = Array.Find(sounds, sound => sound.name == "Fight2");
        Sound fight3Music = Array.Find(sounds, sound => sound.name == "Fight3");
        Sound fight4Music = Array.Find(sounds, sound => sound.name == "Fight4");
        if (menuMusic.source.isPlaying)
        {
            menuMusic.source.Stop();
        }
        if (fight1Music.source.isPlaying)
        {
            fight1Music.source.Stop();
        }
        if (fight2Music.source.isPlaying)
        {
            fight2Music.source.Stop();
        }
        if (fight3Music.source.isPlaying)
        {
            fight3Music.source.Stop();
        }
        if (fight4Music.source.isPlaying)
        {
            fight4Music.source.Stop();
        }
    }

    public void PlayRandomFightMusic()
    {
        if(backgroundMusicIsOn)
        {
            // The integer overload of Random.Range excludes its upper bound, so the result is 1 to
            // 4, one value per fight track; for example, 3 plays "Fight3".
            int randomFightNumber = UnityEngine.Random.Range(1, 5);
            switch (randomFightNumber)
            {
                case 1:
                    Sound s1 = Array.Find(sounds, sound => sound.name == "Fight1");
                    s1.source.Play();
                    break;
                case 2:
                    Sound s2 = Array.Find(sounds, sound => sound.name == "Fight2");
                    s2.source.Play();
                    break;
                case 3:
                    Sound s3 = Array.Find(sounds, sound => sound.name == "Fight3");
                    s3.source.Play();
                    break;
                case 4:
                    Sound s4 = Array.Find(sounds, sound => sound.name == "Fight4");
                    s4.source.Play();
                    break;
            }
        }
    }
}
