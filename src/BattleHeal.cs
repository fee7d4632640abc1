/*
 * Skill that casts Battle Heal by spawning battleHealPrefab 45 units above the Player or Enemy and
 * parenting it there. BattleHealBehaviour reads heal as a percentage of total health.
 */
using UnityEngine;

public class BattleHeal : Skill
{
    public GameObject battleHealPrefab;
    GameObject newBattleHeal;
    /// <summary>
    /// Twenty entries indexed by rank minus one, so valid ranks run 1 to 20; rank 10 gives heal[9]
    /// = 20 percent.
    /// </summary>
    public static float[] heal = new float[] { 10, 11, 12, 13, 14, 15, 16, 17, 18, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29, 30 };

    public override void Effect()
    {
        GameObject character = GameObject.FindGameObjectWithTag("Player");

        newBattleHeal = Instantiate(battleHealPrefab, new Vector3(character.transform.position.x, character.transform.position.y + 45, 0), Quaternion.identity);
        newBattleHeal.transform.parent = character.transform; 

    }
    public override void EnemyEffect()
    {
        GameObject enemy = GameObject.FindGameObjectWithTag("Enemy");

        newBattleHeal = Instantiate(battleHealPrefab, new Vector3(enemy.transform.position.x, enemy.transform.position.y + 45, 0), Quaternion.identity);
        newBattleHeal.transform.parent = enemy.transform;
    }
}
