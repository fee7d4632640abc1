/*
 * A trigger that, when the Player enters it, saves the character data and starts the transition to
 * the "5. Battle" scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Finish : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            Inventory.instance.SaveCharacterData();
            StartCoroutine(Transition.TransitionClose("5. Battle"));
        }
    }
}
