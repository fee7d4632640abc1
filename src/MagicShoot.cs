/*
 * Spawns a magic orb at the caster and parents it there; the orb's behaviour reads the parent's
 * name to choose its direction and target, and the enemy's orb is turned 180 degrees about Y.
 */
using UnityEngine;

public class MagicShoot : MonoBehaviour
{
    public GameObject magicPrefab;

    public void Effect()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        GameObject magic = Instantiate(magicPrefab, player.transform.position, Quaternion.Euler(0,0,0));
        magic.transform.parent = player.transform;
    }

    public void EnemyEffect()
    {
        GameObject enemy = GameObject.FindGameObjectWithTag("Enemy");
        GameObject magic = Instantiate(magicPrefab, enemy.transform.position, Quaternion.Euler(0,-180,0));
        magic.transform.parent = enemy.transform;
    }

   
}
