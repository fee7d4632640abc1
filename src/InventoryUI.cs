using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The home screen's inventory slots: one icon per item of Inventory.items, in order; the other
/// slots' icons are hidden.
/// </summary>
public class InventoryUI : MonoBehaviour
{
    public static InventoryUI instance;

    public Image[] slotIcons;

    private int shownCount = -1;

    void Awake()
    {
        if (instance != null)
        {
            Debug.Log("More than one instance of InventoryUI found!");
        }
        instance = this;
    }

    /// <summary>
    /// The character's items arrive from the server after this screen starts, so the slots are
    /// redrawn whenever the item count differs from the one shown.
    /// </summary>
    void Update()
    {
        if (Inventory.instance.items.Count != shownCount)
        {
            UpdateUI();
        }
    }

    public void UpdateUI()
    {
        for (int i = 0; i < slotIcons.Length; i++)
        {
            if (i < Inventory.instance.items.Count)
            {
                slotIcons[i].sprite = Inventory.instance.items[i].icon;
                slotIcons[i].enabled = true;
            }
            else
            {
                slotIcons[i].sprite = null;
                slotIcons[i].enabled = false;
            }
        }

        shownCount = Inventory.instance.items.Count;
    }

    /// <summary>
    /// A slot's button (1-based): puts its item on where the item's type says, then refreshes the
    /// fighting state, the look and the stats as loading the character does. The character's next
    /// save keeps it. An empty slot does nothing.
    /// </summary>
    public void EquipItem(int _slotNumber)
    {
        if (_slotNumber > Inventory.instance.items.Count)
        {
            return;
        }

        Item item = Inventory.instance.items[_slotNumber - 1];
        switch (item.itemType)
        {
            case "Weapon":
                Inventory.instance.equippedWeapon = item;
                break;
            case "Armor":
                Inventory.instance.equippedArmor = item;
                break;
            case "Potion":
                Inventory.instance.equippedPotion = item;
                EquippedAbilities.equippedPotion = item;
                break;
            case "Helmet":
                Inventory.instance.equippedHelmet = item;
                break;
            case "Cape":
                Inventory.instance.equippedCape = item;
                break;
        }

        AudioManager.instance.Play("Click1");
        PlayerStats.instance.RefreshStates();
        ImportLooks.instance.UpdateItems();
        StatsUI.instance.UpdateAttackDefence();
        StatsUI.instance.UpdateUI();
    }
}
