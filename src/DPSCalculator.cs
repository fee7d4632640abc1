/*
 * Derives damage per second from an item's damage and attack speed and writes it to a text field,
 * once at Start and again whenever CalculateDPS is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class DPSCalculator : MonoBehaviour
{
    public Item item;
    public float damage;
    public float attackSpeed;
    public float dps;
    public Text dpsText;

    void Start()
    {
        CalculateDPS();
    }

    public void CalculateDPS()
    {
        if (item != null)
        {
            damage = item.attackDamage;
            attackSpeed = item.attackSpeed;
            // The 600 factors cancel, leaving damage / attackSpeed: 12 damage at speed 3 gives 200
            // * 12 / 600 = 4.
            dps = (600f / attackSpeed) * damage / 600f;
            dpsText.text = dps.ToString();
        }
    }
}
