/*
 * Casts a lightning bolt: spawns the bolt 217 units above the target and parents it to the caster,
 * because the behaviour reads the parent's name to tell which side cast it before applying damage.
 */
using UnityEngine;

public class LightningBolt : Skill
{
    public GameObject lightningBoltPrefab;
    /// <summary>
    /// Base damage per rank, indexed by rank minus one: 10 at rank 1 rising by 10 to 200 at rank
    /// 20.
    /// </summary>
    public static int[] damage = new int[] {10,20,30,40,50,60,70,80,90,100,110,120,130,140,150,160,170,180,190,200 };
    public override void Effect()
    {
        GameObject enemy = GameObject.FindGameObjectWithTag("Enemy");
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        Vector3 lightningTransform = (enemy.transform.position + new Vector3(0, 217, 0));
        GameObject lightningBolt = Instantiate(lightningBoltPrefab, lightningTransform,Quaternion.identity);
        lightningBolt.transform.parent = player.transform;
    }

    public override void EnemyEffect()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        GameObject enemy = GameObject.FindGameObjectWithTag("Enemy");
        Vector3 lightningTransform = (player.transform.position + new Vector3(0, 217, 0));
        GameObject lightningBolt = Instantiate(lightningBoltPrefab, lightningTransform, Quaternion.identity);
        lightningBolt.transform.parent = enemy.transform;
    }
}
