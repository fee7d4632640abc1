/*
 * Casts a molotov: spawns the prefab at the caster's position and parents it to the caster, for
 * both the player and the enemy.
 */
using UnityEngine;

public class Molotov : Skill
{
    public GameObject molotovPrefab;
    /// <summary>
    /// Base damage per rank, indexed by rank minus one: 2 at rank 1 rising by 4 to 78 at rank 20.
    /// </summary>
    public static int[] damage = new int[] { 2, 6, 10, 14, 18, 22, 26, 30, 34, 38, 42, 46, 50, 54, 58, 62, 66, 70, 74, 78 };
    public override void Effect()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        GameObject molotov = Instantiate(molotovPrefab, player.transform.position,Quaternion.identity);
        molotov.transform.parent = player.transform;
    }

    public override void EnemyEffect()
    {
        GameObject enemy = GameObject.FindGameObjectWithTag("Enemy");
        GameObject molotov = Instantiate(molotovPrefab, enemy.transform.position, Quaternion.identity);
        molotov.transform.parent = enemy.transform;
    }
}
