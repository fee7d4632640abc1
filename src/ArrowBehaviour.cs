/*
 * Drives a basic arrow projectile. Start reads the parent object's name to fire it right for the
 * Player or left for the Enemy, and records the owner. A trigger hit on the opposing side deals
 * weapon damage plus a quarter of ranged attack power, then destroys the arrow. A three-second
 * lifetime also destroys it. Every destruction spawns hitPrefab, mirrored by 180 degrees around Y
 * unless the owner is Enemy.
 */
using UnityEngine;

public class ArrowBehaviour : MonoBehaviour
{
    public int projectileSpeed;
    public GameObject hitPrefab;
    public string owner;

    private float duration=0;

    // Start is called before the first frame update
    void Start()
    {
        Rigidbody2D rb = GetComponent<Rigidbody2D>();
        // The parent must be named exactly Player or Enemy; any other name leaves the velocity
        // unset and owner as it was.
        if (transform.parent.name == "Player")
        {
            rb.velocity = Vector2.right * projectileSpeed;
            owner = "Player";
        } else if (transform.parent.name == "Enemy")
        {
            rb.velocity = Vector2.left * projectileSpeed;
            owner = "Enemy";
        }
        AudioManager.instance.Play("ArrowShoot");
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (transform.parent.name == "Enemy" && collision.gameObject.tag == "Player")
        {
            PlayerStats.instance.TakeDamage(Enemy.instance.weapon.attackDamage + Enemy.instance.rangeAttackPower/4, false);
            Destroy(gameObject);
        }
        else if (transform.parent.name == "Player" && collision.gameObject.tag == "EnemyHitbox")
        {
            Enemy.instance.TakeDamage(Inventory.instance.equippedWeapon.attackDamage + PlayerStats.instance.rangeAttackPower/4, false);

            Destroy(gameObject);
        }
    }

    private void Update()
    {
        duration += Time.deltaTime;
        if (duration>=3)
        {
            Destroy(gameObject);
        }
    }

    private void OnDestroy()
    {
        if (owner == "Enemy")
        {
            Instantiate(hitPrefab, transform.position, Quaternion.identity);
        } else
        {
            Instantiate(hitPrefab, transform.position, Quaternion.Euler(0,180,0));
        }
        
    }
}
