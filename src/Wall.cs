/*
 * Skill that spawns a wall prefab at an offset from the caster and parents it to the caster. The
 * enemy version mirrors the x offset and turns the wall 180 degrees. The duration table gives
 * lifetimes from 2.0 to 3.9 seconds, indexed by rank minus one.
 */
using UnityEngine;

public class Wall : Skill
{
    public GameObject wallPrefab;

    public static float[] duration =
    {
        2.0f, 2.1f, 2.2f, 2.3f, 2.4f, 2.5f, 2.6f, 2.7f, 2.8f, 2.9f, 3f, 3.1f, 3.2f, 3.3f, 3.4f, 3.5f, 3.6f, 3.7f, 3.8f, 3.9f
    };

    private Vector3 wallTransform;

    public override void Effect()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        GameObject target = Instantiate(wallPrefab, player.transform.position + new Vector3(120, -280, 0), Quaternion.identity);
        target.transform.parent = player.transform;
        Debug.Log("Wall");
    }

    public override void EnemyEffect()
    {
        GameObject enemy = GameObject.FindGameObjectWithTag("Enemy");
        GameObject target = Instantiate(wallPrefab, enemy.transform.position + new Vector3(-120, -280, 0), Quaternion.Euler(0,180, 0));
        target.transform.parent = enemy.transform;
        Debug.Log("Enemy Wall");
    }
}
