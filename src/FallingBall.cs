/*
 * Explodes when it is clicked while the game isn't paused, or when it touches an object tagged
 * Player.
 */
using UnityEngine;

public class FallingBall : MonoBehaviour
{
    public GameObject explosionPrefab;

    void OnMouseDown()
    {
        if (!PauseMenu.gameIsPaused)
        {
            Explode();
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            Explode();
        }
    }

    public void Explode()
    {
        // Spawns the explosion at the ball's position, then removes the ball.
        Instantiate(explosionPrefab, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }
}
