/*
 * Keeps a spawned wall for its rank's duration and destroys opposing projectiles that touch it. At
 * start, the parent's name decides the owner, and the rank comes from the matching slot among that
 * side's four equipped abilities; the idle animation and wall sound then play. Collisions remove
 * only objects tagged Projectile whose parent is named for the other side. Update counts time and
 * destroys the wall once Wall.duration for the rank is reached.
 */
using UnityEngine;

public class WallBehaviour : MonoBehaviour
{
    /// <summary>
    /// Zero-based index into Wall.duration; it defaults to 0, giving 2.0 seconds, when no slot
    /// matches.
    /// </summary>
    private int rank;
    public Animator anim;
    private string owner;
    public float elapsedTime = 0f;
    private string thisAbilityName = "Wall";

    private void Start()
    {
        // Any parent other than Player makes this the enemy's wall.
        if (transform.parent.name == "Player")
        {
            owner = "Player";
            // Later slots overwrite earlier ones if the ability appears more than once.
            if (EquippedAbilities.equippedAbility1 != null && EquippedAbilities.equippedAbility1.name == thisAbilityName)
            {
                rank = EquippedAbilities.ability1rank - 1;
            }

            if (EquippedAbilities.equippedAbility2 != null && EquippedAbilities.equippedAbility2.name == thisAbilityName)
            {
                rank = EquippedAbilities.ability2rank - 1;
            }

            if (EquippedAbilities.equippedAbility3 != null && EquippedAbilities.equippedAbility3.name == thisAbilityName)
            {
                rank = EquippedAbilities.ability3rank - 1;
            }

            if (EquippedAbilities.equippedAbility4 != null && EquippedAbilities.equippedAbility4.name == thisAbilityName)
            {
                rank = EquippedAbilities.ability4rank - 1;
            }
            anim.Play("Idle");
        }
        else
        {
            owner = "Enemy";
            if (Enemy.instance.ability1 != null && Enemy.instance.ability1.name == thisAbilityName)
            {
                rank = Enemy.instance.ability1rank - 1;
            }

            if (Enemy.instance.ability2 != null && Enemy.instance.ability2.name == thisAbilityName)
            {
                rank = Enemy.instance.ability2rank - 1;
            }

            if (Enemy.instance.ability3 != null && Enemy.instance.ability3.name == thisAbilityName)
            {
                rank = Enemy.instance.ability3rank - 1;
            }

            if (Enemy.instance.ability4 != null && Enemy.instance.ability4.name == thisAbilityName)
            {
                rank = Enemy.instance.ability4rank - 1;
            }
            anim.Play("Idle");

        }
        AudioManager.instance.Play("Wall");
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (owner == "Player")
        {

            // A root-level collider has no parent and is no side's projectile.
            if (collision.transform.parent != null && collision.transform.parent.name == "Enemy" && collision.gameObject.tag == "Projectile")
            {
                // Only the projectile is destroyed; the wall stays until its time runs out.
                Destroy(collision.gameObject);
                Debug.Log("Destroy collision.");
            }
        }
        else if (owner == "Enemy")
        {
            if (collision.transform.parent != null && collision.transform.parent.name == "Player" && collision.gameObject.tag == "Projectile")
            {
                Destroy(collision.gameObject);
                Debug.Log("Destroy collision.");
            }
        }
    }

    private void Update()
    {
        elapsedTime += Time.deltaTime;

        // Both branches test the same limit, so the owner does not change the lifetime: rank index
        // 5 lasts 2.5 seconds either way.
        if (owner == "Player")
        {
            if (elapsedTime >= Wall.duration[rank])
            {
                Destroy(gameObject);
            }
        }
        else if (elapsedTime >= Wall.duration[rank])
        {
            Destroy(gameObject);
        }
    }
}
