/*
 * Spawns the Rain of Fire effect for whichever side casts it and holds the per-rank damage table
 * that RainOfFireBehaviour reads with a zero-based rank.
 */
using UnityEngine;

public class RainOfFire : Skill
{
    public GameObject rainOfFirePrefab;
    /// <summary>
    /// Twenty ranks, rising by 10: rank 1 reads index 0 for 10 damage, and rank 20 reads index 19
    /// for 200.
    /// </summary>
    public static int[] damage = new int[] { 10, 20, 30, 40, 50, 60, 70, 80, 90, 100, 110, 120, 130, 140, 150, 160, 170, 180, 190, 200 };


    public override void Effect()
    {
        GameObject enemy = GameObject.FindGameObjectWithTag("Enemy");
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        Vector3 pos = enemy.transform.position + new Vector3(-840, 10, 0);
        GameObject newRFoF = Instantiate(rainOfFirePrefab, pos, Quaternion.identity);
        // The parent must be set before the spawned object's Start runs, because the behaviour
        // tells the caster apart by the parent's name.
        newRFoF.transform.parent = player.transform;
        newRFoF.transform.localScale = new Vector2(1f, 1f);
    }
    public override void EnemyEffect()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        GameObject enemy = GameObject.FindGameObjectWithTag("Enemy");
        // Mirrors Effect: the spawn point is 840 units to the player's right, and the object is
        // flipped and drawn at 0.6 scale.
        Vector3 pos = player.transform.position + new Vector3(840, 10, 0);
        GameObject newRFoF = Instantiate(rainOfFirePrefab, pos, Quaternion.identity);
        newRFoF.transform.parent = enemy.transform;
        newRFoF.transform.rotation = Quaternion.Euler(0, 180, 0);
        newRFoF.transform.localScale = new Vector2(0.6f, 0.6f);
    }
}
