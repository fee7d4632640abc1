/*
 * Shapes a 2D jump by setting the gravity scale every physics step from the vertical velocity and
 * whether the jump button is held.
 */
using UnityEngine;

public class DynamicJump : MonoBehaviour
{
    private Rigidbody2D playerRigidBody;

    public DynamicButton jumpButton;

    public float highFallMultiplier = 2.5f;
    public float lowFallMultiplier = 2f;

    void Awake()
    {
        playerRigidBody = GetComponent<Rigidbody2D>();
    }

    void FixedUpdate()
    {
        if (playerRigidBody.velocity.y < 0)
        {
            // Falling gets the strongest gravity (2.5 by default), so descents are quicker than
            // ascents.
            playerRigidBody.gravityScale = highFallMultiplier;
        }
        else if (playerRigidBody.velocity.y > 0 && !jumpButton.isStillBeingPressed)
        {
            // Applies only while rising with the button released, which cuts the jump short;
            // holding the button keeps gravity at 1 for a higher arc.
            playerRigidBody.gravityScale = lowFallMultiplier;
        }
        else
        {
            // Covers rising while the button is held, and a vertical velocity of exactly zero.
            playerRigidBody.gravityScale = 1f;
        }
    }
}
