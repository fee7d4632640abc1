/*
 * Casts the ice block: finds the caster by tag, spawns the block offset from it and parents it
 * there, so the block follows the caster and its behaviour can tell the side from the parent's
 * name.
 */
using UnityEngine;

public class Iceblock : Skill
{
    public GameObject iceblockPrefab;
    /// <summary>
    /// Seconds the block lasts, indexed by rank minus one: 2.0 at rank 1 rising by 0.1 to 3.9 at
    /// rank 20.
    /// </summary>
    public static float[] duration = new float[] { 2,2.1f,2.2f, 2.3f, 2.4f, 2.5f, 2.6f, 2.7f, 2.8f, 2.9f, 3f, 3.1f, 3.2f, 3.3f, 3.4f, 3.5f, 3.6f, 3.7f, 3.8f, 3.9f };
    Vector3 iceblockTransform = new Vector3(10f, 90f, 0f);

    public override void Effect()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        GameObject iceblock = Instantiate(iceblockPrefab, player.transform.position +iceblockTransform, Quaternion.identity);
        iceblock.transform.parent = player.transform;
    }

    public override void EnemyEffect()
    {
        GameObject enemy = GameObject.FindGameObjectWithTag("Enemy");
        GameObject iceblock = Instantiate(iceblockPrefab, enemy.transform.position + iceblockTransform,Quaternion.Euler(0,180,0));
        iceblock.transform.parent = enemy.transform;
    }
}
