/*
 * Requests the user's characters from the database on start, then switches the music to the "Menu"
 * track unless that track is already playing.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelect : MonoBehaviour
{
    public void Start()
    {
        UserAuthentication.instance.DBCheckUserCharacters();

        if (!AudioManager.instance.CheckIfIsPlaying("Menu"))
        {
            AudioManager.instance.StopBackgroundMusic();
            AudioManager.instance.Play("Menu");
        }
    }
}
