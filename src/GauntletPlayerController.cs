using UnityEngine;

/// <summary>
/// The stage's player. Runs while the left or right on-screen button is held and jumps from the
/// ground, polling the buttons each physics step as DynamicJump does; it faces the way it runs.
/// TrapDamage stops it by clearing isAlive.
/// </summary>
public class GauntletPlayerController : MonoBehaviour
{
    public static GauntletPlayerController instance;

    [Header("Buttons")]
    public DynamicButton leftButton;
    public DynamicButton rightButton;
    public DynamicButton jumpButton;

    [Header("Movement")]
    public float speed = 5f;
    public float jumpForce = 10f;

    [Header("State")]
    public bool facingRight = true;
    public bool isAlive = true;
    public Animator anim;

    private Rigidbody2D playerRigidBody;
    private bool isGrounded;

    void Awake()
    {
        if (instance != null)
        {
            Debug.Log("More than one instance of GauntletPlayerController found!");
        }
        instance = this;

        playerRigidBody = GetComponent<Rigidbody2D>();
    }

    void FixedUpdate()
    {
        if (!isAlive)
        {
            playerRigidBody.velocity = new Vector2(0f, playerRigidBody.velocity.y);
            return;
        }

        float move = 0f;
        if (rightButton.isStillBeingPressed)
        {
            move = speed;
        }
        else if (leftButton.isStillBeingPressed)
        {
            move = -speed;
        }

        playerRigidBody.velocity = new Vector2(move, playerRigidBody.velocity.y);

        if ((move > 0 && !facingRight) || (move < 0 && facingRight))
        {
            Flip();
        }

        if (jumpButton.isStillBeingPressed)
        {
            Jump();
        }

        if (!isGrounded)
        {
            anim.Play("Jump");
        }
        else if (move != 0)
        {
            anim.Play("Run");
        }
        else
        {
            anim.Play("Idle");
        }
    }

    /// <summary>
    /// Only from the ground; landing on "Ground" allows the next jump.
    /// </summary>
    public void Jump()
    {
        if (isAlive && isGrounded)
        {
            playerRigidBody.velocity = new Vector2(playerRigidBody.velocity.x, jumpForce);
            isGrounded = false;
        }
    }

    void Flip()
    {
        facingRight = !facingRight;
        transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Ground")
        {
            isGrounded = true;
        }
    }
}
