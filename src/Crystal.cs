/*
 * Pickup that reacts when an object tagged "Player" enters its 2D trigger. It adds crystalCount
 * dust, shows a floating "+count" text three units above itself, plays a sound and destroys
 * itself.
 */
using UnityEngine;

public class Crystal : MonoBehaviour
{
    public GameObject textPrefab;
    public int crystalCount;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            Loot.AddDust(crystalCount);

            var dmgText = Instantiate(textPrefab);
            dmgText.transform.position = transform.position + new Vector3(0, 3, 0);
            dmgText.transform.GetComponent<DmgText>().SetCrystalText("+" + crystalCount);

            AudioManager.instance.Play("Star3");
            Destroy(gameObject);
        }
    }
}
