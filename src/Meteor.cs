/*
 * Casts a meteor: spawns it 1000 units above the target so it falls onto that spot, and parents it
 * to the caster so its behaviour knows which side cast it.
 */
using UnityEngine;

public class Meteor : Skill
{
    public GameObject meteorPrefab;
    /// <summary>
    /// Base damage per rank, indexed by rank minus one: 10 at rank 1 up to 200 at rank 20 in steps
    /// of 10.
    /// </summary>
    public static int[] damage = new int[] {10,20,30,40,50,60,70,80,90,100,110,120,130,140,150,160,170,180,190,200};
    public override void Effect()
    {
        GameObject enemy = GameObject.FindGameObjectWithTag("Enemy");
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        Vector3 meteorTransform = (enemy.transform.position + new Vector3(0, 1000, 0));
        GameObject meteor = Instantiate(meteorPrefab, meteorTransform, Quaternion.identity);
        meteor.transform.parent = player.transform;
    }

    public override void EnemyEffect()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        GameObject enemy = GameObject.FindGameObjectWithTag("Enemy");
        Vector3 meteorTransform = (player.transform.position + new Vector3(0, 1000, 0));
        GameObject meteor = Instantiate(meteorPrefab, meteorTransform, Quaternion.identity);
        meteor.transform.parent = enemy.transform;
    }
}
