/*
 * Moves a basic slash toward the opposing side and deals weapon damage plus a quarter of melee
 * power on the first hit. It disappears on that hit or after three seconds, and leaves a hit
 * effect either way.
 */
using UnityEngine;

public class SlashBehaviour : MonoBehaviour
{
    public int projectileSpeed;
    public GameObject hitPrefab;
    public string owner;
    private float duration;

    void Start()
    {
        Rigidbody2D rb = GetComponent<Rigidbody2D>();
        Animator anim = GetComponent<Animator>();

        // Unlike the ability projectiles, there is no rank lookup. A parent named neither Player
        // nor Enemy leaves the slash stationary, but the Slash sound still plays.
        if (transform.parent.name == "Player")
        {
            anim.Play("Slash");
            rb.velocity = Vector2.right * projectileSpeed;
            owner = "Player";
        }
        else if (transform.parent.name == "Enemy")
        {
            anim.Play("Slash");
            rb.velocity = Vector2.left * projectileSpeed;
            owner = "Enemy";
        }
        AudioManager.instance.Play("Slash");
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (transform.parent.name == "Enemy" && collision.gameObject.tag == "Player")
        {
            // Example: weapon damage 12 and melee power 20 give 12 + 5 = 17.
            PlayerStats.instance.TakeDamage(Enemy.instance.weapon.attackDamage + (Enemy.instance.meleeAttackPower/4), false);
            Destroy(gameObject);
        }
        else if (transform.parent.name == "Player" && collision.gameObject.tag == "EnemyHitbox")
        {
            Enemy.instance.TakeDamage(Inventory.instance.equippedWeapon.attackDamage + (PlayerStats.instance.meleeAttackPower/4), false);
            Destroy(gameObject);
        }
    }

    void Update()
    {
        duration += Time.deltaTime;
        if (duration >= 3)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Enemy slashes leave the effect unrotated, and all others turn it 180 degrees about Y.
    /// </summary>
    void OnDestroy()
    {
        if (owner == "Enemy")
        {
            Instantiate(hitPrefab, transform.position, Quaternion.identity);
        }
        else
        {
            Instantiate(hitPrefab, transform.position, Quaternion.Euler(0, 180, 0));
        }
    }
}
