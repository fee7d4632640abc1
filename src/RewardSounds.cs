/*
 * Plays each star sound by name through AudioManager, one method per star count.
 */
using UnityEngine;

public class RewardSounds : MonoBehaviour
{
    public void Star1Sound()
    {
        AudioManager.instance.Play("Star1");
    }

    public void Star2Sound()
    {
        AudioManager.instance.Play("Star2");
    }

    public void Star3Sound()
    {
        AudioManager.instance.Play("Star3");
    }
}
