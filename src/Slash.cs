/*
 * Spawns the slash prefab at the caster's position and parents it to that caster, which is how
 * SlashBehaviour later picks its direction and target.
 */
using UnityEngine;

public class Slash : MonoBehaviour
{
    public GameObject slashPrefab;

    public void Effect()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        GameObject newSlash = Instantiate(slashPrefab, player.transform.position, Quaternion.Euler(0, 0, 0));
        newSlash.transform.parent = player.transform;
    }

    public void EnemyEffect()
    {
        GameObject enemy = GameObject.FindGameObjectWithTag("Enemy");
        // The -180 degree Y rotation mirrors the sprite for the enemy's leftward slash.
        GameObject newSlash = Instantiate(slashPrefab, enemy.transform.position, Quaternion.Euler(0, -180, 0));
        newSlash.transform.parent = enemy.transform;
    }
}
