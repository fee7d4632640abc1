/*
 * Drives the basic magic orb attack. Start plays its animation and sends the orb away from the
 * caster, and a hit on the opposing side deals weapon damage plus an eighth of magic power. The
 * orb expires after three seconds if it hits nothing, and OnDestroy leaves a hit effect whether it
 * hit or timed out.
 */
using UnityEngine;

public class MagicBehaviour : MonoBehaviour
{
    public int projectileSpeed;
    public GameObject hitPrefab;
    public string owner;
    private float duration;

    private void Start()
    {
        Rigidbody2D rb = GetComponent<Rigidbody2D>();
        Animator animator = GetComponentInChildren<Animator>();

        if (transform.parent.name == "Player")
        {
            animator.Play("MagicOrb");
            rb.velocity = Vector2.right * projectileSpeed;
            owner = "Player";
        }
        else if(transform.parent.name == "Enemy")
        {
            animator.Play("MagicOrb");
            rb.velocity = Vector2.left * projectileSpeed;
            owner = "Enemy";
        }
        AudioManager.instance.Play("MagicShoot");
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (transform.parent.name == "Enemy" &&collision.gameObject.tag=="Player")
        {
            
                // No rank table is used: damage comes from the caster's weapon, e.g. weapon damage
                // 12 with magic power 40 gives 12 + 5.
                PlayerStats.instance.TakeDamage(Enemy.instance.weapon.attackDamage+Enemy.instance.magicAttackPower/8,false);
                Destroy(gameObject);
           
        }
        else if(transform.parent.name == "Player" && collision.gameObject.tag == "EnemyHitbox")
        {
            Enemy.instance.TakeDamage(Inventory.instance.equippedWeapon.attackDamage+PlayerStats.instance.magicAttackPower/8,false);
            Destroy(gameObject);
        }
        

    }

    // Update is called once per frame
    void Update()
    {
        duration += Time.deltaTime;
        // Lifetime cap, so an orb that misses is removed after three seconds.
        if(duration >= 3)
        {
            Destroy(gameObject);
        }
    }

    private void OnDestroy()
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
