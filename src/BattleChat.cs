/*
 * Plays the "Chat" sound through the shared AudioManager when called.
 */
using UnityEngine;

public class BattleChat : MonoBehaviour
{
    public void PlayChatSound()
    {
        AudioManager.instance.Play("Chat");
    }
}
