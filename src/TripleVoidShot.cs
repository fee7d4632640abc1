/*
 * Skill that spawns the triple void shot prefab at an offset from its target and parents it to the
 * caster. The damage table holds the base value for each rank, indexed by rank minus one. The
 * enemy version swaps the tags, mirrors the x offset and turns the effect 180 degrees.
 */
using UnityEngine;

public class TripleVoidShot : Skill
{
    public GameObject tripleVoidShotPrefab;

    public GameObject enemy;
    public GameObject player;

    public static int[] damage =
    {
        2, 4, 6, 8, 10, 15, 20, 25, 30, 35, 40, 45, 50, 55, 60, 65, 70, 75, 80, 85
    };

    public override void Effect()
    {
        enemy = GameObject.FindGameObjectWithTag("Enemy");
        player = GameObject.FindGameObjectWithTag("Player");
        Vector3 spawnPosition = enemy.transform.position + new Vector3(-420, 70, 0);
        GameObject target = Instantiate(tripleVoidShotPrefab, spawnPosition, Quaternion.identity);
        target.transform.parent = player.transform;
        Debug.Log("Triple Shot");
    }

    public override void EnemyEffect()
    {
        enemy = GameObject.FindGameObjectWithTag("Player");
        player = GameObject.FindGameObjectWithTag("Enemy");
        Vector3 spawnPosition = enemy.transform.position + new Vector3(420, 70, 0);
        GameObject target = Instantiate(tripleVoidShotPrefab, spawnPosition, Quaternion.identity);
        target.transform.parent = player.transform;
        target.transform.rotation = Quaternion.Euler(0,180,0);
        Debug.Log("Enemy Triple Shot");
    }
}
