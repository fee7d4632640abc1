/*
 * Spawns an arrow for the Player or the Enemy. Each method swaps the prefab's sprite to that
 * side's weapon bowArrow. It then instantiates the prefab at the character's x and a fixed y of
 * -30, and parents the clone to the character.
 */
using UnityEngine;

public class ArrowShoot : MonoBehaviour
{

    public GameObject arrowPrefab;

    public void Effect()
    {
        GameObject character = GameObject.FindGameObjectWithTag("Player");

        arrowPrefab.GetComponent<SpriteRenderer>().sprite = Inventory.instance.equippedWeapon.bowArrow;

        GameObject newArrow = Instantiate(arrowPrefab, new Vector3(character.transform.position.x, -30 ,0), Quaternion.Euler(0,0,0)); // Instantiate first arrow prefab
        // Start-time code on the clone already sees this parent, since Start runs later than this
        // call.
        newArrow.transform.parent = character.transform;
    }

    public void EnemyEffect()
    {
        GameObject enemy = GameObject.FindGameObjectWithTag("Enemy");

        arrowPrefab.GetComponent<SpriteRenderer>().sprite = Enemy.instance.weapon.bowArrow;

        GameObject newArrow = Instantiate(arrowPrefab, new Vector3(enemy.transform.position.x, -30, 0), Quaternion.Euler(0, -180,0)); // Instantiate first arrow prefab
        newArrow.transform.parent = enemy.transform;
    }
}
