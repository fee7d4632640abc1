/*
 * Drives the crafting screen. A single shared instance fills the CraftSlot grid with one
 * category's items for the current tier, shows the selected item's stats and price, and turns a
 * craft or buy request into a confirmation prompt. Start and the tier buttons call
 * ShowCraftingOptions to refill the grid. A CraftSlot click sets highlightedItem and calls
 * ItemMenu, and AttemptCraft later reads the same highlightedItem. Crafting spends Loot.dustCount
 * at four times the item's disenchant value. Cosmetics go through IAPManager and are delivered
 * from itemToBeBought by ReceiveBoughtItem.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Crafting : MonoBehaviour
{

    /// <summary>
    /// Global access point, read by CraftSlot to reach the grid and the detail panel.
    /// </summary>
    public static Crafting instance;

    [Header ("Transforms")]
    public Transform parent;
    /// <summary>
    /// Filled in Start from parent's children, and their order is the order in which matching items
    /// are placed.
    /// </summary>
    public CraftSlot[] craftSlots;

    [Header ("Crafting Info")]
    public Item highlightedItem;
    public Image itemImage;
    public Text itemName;
    public Text itemDmgDef;
    public Text itemSpeed;
    public Text itemMod1;
    public Text itemMod2;
    public Text itemValue;
    public Text mapStarReq;

    [Header ("Item Lists")]
    public Item[] allWeapons;
    public Item[] allArmors;
    public Item[] allPotions;
    public Item[] allCosmetics;

    [Header ("Private Stuff")]
    public string currentType;
    /// <summary>
    /// Tier currently shown, kept between 1 and 8 by the tier buttons. It is 0 only before the
    /// first refill.
    /// </summary>
    public int currentTierIndex;
    public Text tierText;

    /// <summary>
    /// Cosmetic captured when its buy prompt opens. ReceiveBoughtItem delivers this item, not
    /// highlightedItem.
    /// </summary>
    public Item itemToBeBought;


    /// <summary>
    /// The last Crafting to wake replaces any earlier instance, and a duplicate only produces a log
    /// line.
    /// </summary>
    private void Awake() 
    {
        if (instance != null)
            Debug.Log("More than one instance of Crafting found!");

        instance = this;

    }

    private void Start() 
    {
        // GetComponentsInChildren without an argument skips inactive objects, so only active slots
        // join the grid. This must run before ShowCraftingOptions, which indexes craftSlots.
        craftSlots = parent.GetComponentsInChildren<CraftSlot>();
        ShowCraftingOptions("weapons");
    }


    public void ShowCraftingOptions (string _type) 
    {
        currentType = _type;

        // The int starts at 0, so the first refill shows tier 1.
        if (currentTierIndex == 0) 
        {
            currentTierIndex = 1;
        }

        // Every slot is emptied first, so items from the previous tier or category never remain in
        // slots the new list does not reach.
        for (int i = 0; i < craftSlots.Length; i++) 
        {
            craftSlots[i].ClearSlot();
        }

        // Resets all frames to white, so the old selection highlight goes away with the old items.
        UpdateUI();

        // A key that matches no case leaves the grid empty and tierText unchanged.
        switch (currentType) 
        {
            case "weapons":

                // i walks the whole list while j counts matches, which packs items into slots 0,
                // 1, 2 and so on without gaps. For example, if only entries 2 and 5 are tier 3,
                // they land in slots 0 and 1. A tier may hold no more items than craftSlots has,
                // because j indexes it directly.
                for (int i = 0, j = 0; i < allWeapons.Length; i++) 
                {
                    if (allWeapons[i].tier == currentTierIndex) 
                    {
                        craftSlots[j].AddItem(allWeapons[i]);
                        j++;
                    }
                }

                tierText.text = "Tier " + currentTierIndex + " - Weapons";
                break;

            case "armors":

                for (int i = 0, j = 0; i < allArmors.Length; i++) 
                {
                    if (allArmors[i].tier == currentTierIndex) 
                    {
                        craftSlots[j].AddItem(allArmors[i]);
                        j++;
                    }
                }

                tierText.text = "Tier " + currentTierIndex + " - Armors";
                break;

            case "potions":

                for (int i = 0, j = 0; i < allPotions.Length; i++) 
                {
                    if (allPotions[i].tier == currentTierIndex) 
                    {
                        craftSlots[j].AddItem(allPotions[i]);
                        j++;
                    }
                }

                tierText.text = "Tier " + currentTierIndex + " - Potions";
                break;

            case "cosmetics":

                for (int i = 0, j = 0; i < allCosmetics.Length; i++) 
                {
                    if (allCosmetics[i].tier == currentTierIndex) 
                    {
                        craftSlots[j].AddItem(allCosmetics[i]);
                        j++;
                    }
                }

                tierText.text = "Tier " + currentTierIndex + " - Cosmetics";
                break;
        }

        AudioManager.instance.Play("Click1");
    }


    /// <summary>
    /// Wraps around: from tier 1 it goes to 8, otherwise it steps down by one. It then refreshes
    /// the same category.
    /// </summary>
    public void PreviousTier() 
    {
        if (currentTierIndex == 1) 
        {
            currentTierIndex = 8;
        }
        else 
        {
            currentTierIndex--;
        }

        ShowCraftingOptions(currentType);
        AudioManager.instance.Play("Click2");
    }


    /// <summary>
    /// Mirrors PreviousTier, so tier 8 wraps to 1.
    /// </summary>
    public void NextTier() 
    {
        if (currentTierIndex == 8) 
        {
            currentTierIndex = 1;
        }
        else 
        {
            currentTierIndex++;
        }

        ShowCraftingOptions(currentType);
        AudioManager.instance.Play("Click2");
    }


    /// <summary>
    /// Fills the detail panel from highlightedItem, which must be set before this call.
    /// </summary>
    public void ItemMenu() 
    {
        itemImage.sprite = highlightedItem.icon;
        itemName.text = highlightedItem.name;

        Inventory.instance.SetTotalMapStars();

        // Health, when present, takes the first mod line, and at most one power mod takes the
        // second. Power mods are tried in the order melee, range, magic, so an item with several
        // shows only the first of these.
        if (!highlightedItem.isCosmetic)
        {
            if (highlightedItem.hasHealthMod) 
            {
                itemMod1.text = "Health +" + highlightedItem.healthMod;
                itemMod1.color = new Color32(100, 0, 0, 255);
                if (highlightedItem.hasMeleePowerMod) 
                {
                    itemMod2.text = "Melee Power +" + highlightedItem.meleePowerMod;
                    itemMod2.color = new Color32(180, 0, 0, 255);
                }
                else if (highlightedItem.hasRangePowerMod) 
                {
                    itemMod2.text = "Range Power +" + highlightedItem.rangePowerMod;
                    itemMod2.color = new Color32(0, 90, 20, 255);
                }
                else if (highlightedItem.hasMagicPowerMod) 
                {
                    itemMod2.text = "Magic Power +" + highlightedItem.magicPowerMod;
                    itemMod2.color = new Color32(0, 40, 170, 255);
                }
                else 
                {
                    itemMod2.text = string.Empty;
                }
            }
            else if (highlightedItem.hasMeleePowerMod) 
            {
                itemMod1.text = "Melee Power +" + highlightedItem.meleePowerMod;
                itemMod1.color = new Color32(180, 0, 0, 255);
                itemMod2.text = string.Empty;
            }
            else if (highlightedItem.hasRangePowerMod) 
            {
                itemMod1.text = "Range Power +" + highlightedItem.rangePowerMod;
                itemMod1.color = new Color32(0, 90, 20, 255);
                itemMod2.text = string.Empty;
            }
            else if (highlightedItem.hasMagicPowerMod) 
            {
                itemMod1.text = "Magic Power +" + highlightedItem.magicPowerMod;
                itemMod1.color = new Color32(0, 40, 170, 255);
                itemMod2.text = string.Empty;
            }
            else 
            {
                itemMod1.text = string.Empty;
                itemMod2.text = string.Empty;
            }

            if (highlightedItem.itemType == "Weapon") 
            {      
                itemDmgDef.text = "Damage: " + highlightedItem.attackDamage;

                // Speed bands: up to 2 is Fast, above 2 and up to 3 is Average, above 3 is Slow.
                // For example, 2.5 shows Average.
                if (highlightedItem.attackSpeed <= 2f) 
                {
                    itemSpeed.text = "Fast";
                    itemSpeed.color = new Color32(0, 210, 0, 255);
                }
                else if (highlightedItem.attackSpeed > 2f && highlightedItem.attackSpeed <= 3f) 
                {
                    itemSpeed.text = "Average";
                    itemSpeed.color = new Color32(50, 50, 50, 255);
                }
                else 
                {
                    itemSpeed.text = "Slow";
                    itemSpeed.color = Color.red;
                }
            }
            else if (highlightedItem.itemType == "Armor") 
            {
                itemDmgDef.text = "Defence: " + highlightedItem.armorValue;
                itemSpeed.text = string.Empty;
            }
            else if (highlightedItem.itemType == "Potion") 
            {
                itemDmgDef.text = "Healing: " + highlightedItem.restorationPower;
                itemSpeed.text = string.Empty;
            }

            // The crafting cost is four times disenchantValue, the same figure AttemptCraft checks
            // and CraftItem subtracts. For example, a value of 25 shows Price: 100.
            if (!highlightedItem.isUncraftable) 
            {
                itemValue.text = "Price: " + highlightedItem.disenchantValue * 4;
            }
            else 
            {
                itemValue.text = "Uncraftable";
            }

            mapStarReq.text = "Needs " + highlightedItem.starsNeeded;

            // Green when the star total meets the requirement and red otherwise, with equality
            // counting as met.
            if (highlightedItem.starsNeeded <= Stats.instance.totalMapStars) 
            {
                mapStarReq.color = new Color32(0, 100, 50, 255);
            }
            else 
            {
                mapStarReq.color = new Color32(150, 0, 0, 255);
            }
        }
        else //if cosmetic
        {
            // Cosmetics have no stats, so the mod and speed lines are blanked.
            itemDmgDef.text = "Cosmetic";

            itemMod1.text = string.Empty;
            itemMod1.color = new Color32(100, 0, 0, 255);
            itemMod2.text = string.Empty;
            itemMod2.color = new Color32(100, 0, 0, 255);

            itemSpeed.text = string.Empty;

            // The price text comes from the tier, and any tier other than 1 to 7 shows the highest
            // price.
            if (highlightedItem.tier == 1) 
            {
                itemValue.text = "Price: $0.99";
            }
            else if (highlightedItem.tier == 2) 
            {
                itemValue.text = "Price: $1.99";
            }
            else if (highlightedItem.tier == 3) 
            {
                itemValue.text = "Price: $2.99";
            }
            else if (highlightedItem.tier == 4) 
            {
                itemValue.text = "Price: $3.99";
            }
            else if (highlightedItem.tier == 5) 
            {
                itemValue.text = "Price: $4.99";
            }
            else if (highlightedItem.tier == 6) 
            {
                itemValue.text = "Price: $5.99";
            }
            else if (highlightedItem.tier == 7) 
            {
                itemValue.text = "Price: $6.99";
            }
            else 
            {
                itemValue.text = "Price: $7.99";
            }

            // Cosmetics show no star requirement here, and AttemptCraft does not check stars for
            // them.
            mapStarReq.text = "Needs 0";
        }
    }


    /// <summary>
    /// Only resets frame colours. CraftSlot.OnClickItem relies on this running before it colours
    /// its own frame.
    /// </summary>
    public void UpdateUI() 
    {
        for (int i = 0; i < craftSlots.Length; i++) 
        {
            craftSlots[i].slotFrame.color = new Color32(255, 255, 255, 255); //white
        }
    }


    /// <summary>
    /// Opens a confirmation prompt when the action is allowed and an error panel otherwise. Nothing
    /// is spent here; spending happens only in the handler bound to the agree button.
    /// </summary>
    public void AttemptCraft() 
    {
        // Runs before the star comparison below reads Stats.instance.totalMapStars.
        Inventory.instance.SetTotalMapStars();

        // A craft needs all five conditions: enough crystals for four times disenchantValue, a
        // free inventory slot, a craftable item, enough stars, and a non-cosmetic item.
        if (Loot.dustCount >= highlightedItem.disenchantValue * 4 && Inventory.instance.items.Count < Inventory.instance.space && !highlightedItem.isUncraftable && (Stats.instance.totalMapStars >= highlightedItem.starsNeeded) && !highlightedItem.isCosmetic)
        {
            HomeManager.instance.ShowActionConfirmPanel();
            HomeManager.instance.confirmText.text = "Are you sure you want to craft <color=green>" + highlightedItem.name + "</color> with <color=blue>" + highlightedItem.disenchantValue * 4 + " crystals</color>?";
            // The agree button is shared with other prompts. Clearing its listeners first means
            // one press runs only CraftItem and no handlers left from earlier prompts.
            HomeManager.instance.agreeConfirmButton.onClick.RemoveAllListeners();
            HomeManager.instance.agreeConfirmButton.onClick.AddListener(() => 
            {
                CraftItem();
            });
        }
        else if (highlightedItem.isCosmetic && Inventory.instance.items.Count < Inventory.instance.space) //allow buying cosmetics anytime if inventory isnt max
        {
            // Cosmetics skip the crystal, star and craftable checks and need only inventory room.
            HomeManager.instance.ShowActionConfirmPanel();
            HomeManager.instance.agreeConfirmButton.onClick.RemoveAllListeners();

            itemToBeBought = null;
            // Captured here so the item ReceiveBoughtItem delivers stays fixed even if
            // highlightedItem changes afterwards.
            itemToBeBought = highlightedItem;

            // The tier chooses both the price text and the IAPManager purchase the agree button
            // starts. Tiers outside 1 to 7 use the tier 8 purchase.
            if (highlightedItem.tier == 1) 
            {
                HomeManager.instance.confirmText.text = "Are you sure you want to buy <color=green>" + highlightedItem.name + "</color> for <color=blue>$0.99</color>?";
                HomeManager.instance.agreeConfirmButton.onClick.AddListener(() => 
                {
                    BuyTier1Item();
                });
            }
            else if (highlightedItem.tier == 2) 
            {
                HomeManager.instance.confirmText.text = "Are you sure you want to buy <color=green>" + highlightedItem.name + "</color> for <color=blue>$1.99</color>?";
                HomeManager.instance.agreeConfirmButton.onClick.AddListener(() => 
                {
                    BuyTier2Item();
                });
            }
            else if (highlightedItem.tier == 3) 
            {
                HomeManager.instance.confirmText.text = "Are you sure you want to buy <color=green>" + highlightedItem.name + "</color> for <color=blue>$2.99</color>?";
                HomeManager.instance.agreeConfirmButton.onClick.AddListener(() => 
                {
                    BuyTier3Item();
                });
            }
            else if (highlightedItem.tier == 4) 
            {
                HomeManager.instance.confirmText.text = "Are you sure you want to buy <color=green>" + highlightedItem.name + "</color> for <color=blue>$3.99</color>?";
                HomeManager.instance.agreeConfirmButton.onClick.AddListener(() => 
                {
                    BuyTier4Item();
                });
            }
            else if (highlightedItem.tier == 5) 
            {
                HomeManager.instance.confirmText.text = "Are you sure you want to buy <color=green>" + highlightedItem.name + "</color> for <color=blue>$4.99</color>?";
                HomeManager.instance.agreeConfirmButton.onClick.AddListener(() => 
                {
                    BuyTier5Item();
                });
            }
            else if (highlightedItem.tier == 6) 
            {
                HomeManager.instance.confirmText.text = "Are you sure you want to buy <color=green>" + highlightedItem.name + "</color> for <color=blue>$5.99</color>?";
                HomeManager.instance.agreeConfirmButton.onClick.AddListener(() => 
                {
                    BuyTier6Item();
                });
            }
            else if (highlightedItem.tier == 7) 
            {
                HomeManager.instance.confirmText.text = "Are you sure you want to buy <color=green>" + highlightedItem.name + "</color> for <color=blue>$6.99</color>?";
                HomeManager.instance.agreeConfirmButton.onClick.AddListener(() => 
                {
                    BuyTier7Item();
                });
            }
            else 
            {
                HomeManager.instance.confirmText.text = "Are you sure you want to buy <color=green>" + highlightedItem.name + "</color> for <color=blue>$7.99</color>?";
                HomeManager.instance.agreeConfirmButton.onClick.AddListener(() => 
                {
                    BuyTier8Item();
                });
            }
        } 
        else if (highlightedItem.isUncraftable) 
        {
            // Errors are checked in the order uncraftable, stars, room, so the first failing rule
            // in that order is reported. A non-cosmetic item that reaches the final branch has
            // failed only the crystal check.
            HomeManager.instance.ShowErrorPanel("This item can only be obtained from Lootboxes.");
        }
        else if (Stats.instance.totalMapStars < highlightedItem.starsNeeded) 
        {
            HomeManager.instance.ShowErrorPanel("You need at least " + highlightedItem.starsNeeded + " stars to craft this item.");
        }
        else if (Inventory.instance.items.Count >= Inventory.instance.space) 
        {
            HomeManager.instance.ShowErrorPanel("Inventory is full.");
        }
        else 
        {
            HomeManager.instance.ShowErrorPanel("Not enough crystals.");
        }
    }


    /// <summary>
    /// Bound to the agree button by AttemptCraft. Its checks are not repeated here, so the
    /// deduction of four times disenchantValue relies on them having passed.
    /// </summary>
    public void CraftItem() 
    {
        Loot.dustCount -= highlightedItem.disenchantValue * 4;
        HomeManager.instance.HideActionConfirmPanel();
        Inventory.instance.items.Add(highlightedItem);
        InventoryUI.instance.UpdateUI();
        HomeManager.instance.ShowLootPanel(highlightedItem.name, highlightedItem.icon);
        AudioManager.instance.Play("Craft");
    }


    /// <summary>
    /// Each BuyTierNItem forwards to the matching IAPManager method. AttemptCraft binds one of them
    /// to the agree button according to the item's tier.
    /// </summary>
    public void BuyTier1Item() 
    {
        IAPManager.instance.BuyTier1Item();
    }

    public void BuyTier2Item() 
    {
        IAPManager.instance.BuyTier2Item();
    }

    public void BuyTier3Item() 
    {
        IAPManager.instance.BuyTier3Item();
    }

    public void BuyTier4Item() 
    {
        IAPManager.instance.BuyTier4Item();
    }
    
    public void BuyTier5Item() 
    {
        IAPManager.instance.BuyTier5Item();
    }

    public void BuyTier6Item() 
    {
        IAPManager.instance.BuyTier6Item();
    }

    public void BuyTier7Item() 
    {
        IAPManager.instance.BuyTier7Item();
    }

    public void BuyTier8Item() 
    {
        IAPManager.instance.BuyTier8Item();
    }


    /// <summary>
    /// Closes the prompt and adds itemToBeBought, which only AttemptCraft's cosmetic branch sets.
    /// It therefore holds the last cosmetic that reached a buy prompt, or null if none has.
    /// </summary>
    public void ReceiveBoughtItem() 
    {
        HomeManager.instance.HideActionConfirmPanel();
        Inventory.instance.items.Add(itemToBeBought);
        InventoryUI.instance.UpdateUI();
        HomeManager.instance.ShowLootPanel(itemToBeBought.name, itemToBeBought.icon);
        AudioManager.instance.Play("Craft");
    }


    public void UnrecognizedPurchaseError() 
    {
        HomeManager.instance.ShowErrorPanel("Error: Unrecognized Purchase.");
    }


    public void PurchaseFailedError() 
    {
        HomeManager.instance.ShowErrorPanel("Error. Purchase Failed.");
    }


    /// <summary>
    /// Resets the tier label to its prompt text before returning to the crafting panel. The grid
    /// itself stays filled.
    /// </summary>
    public void Back() 
    {
        tierText.text = "Pick an item";
        HomeManager.instance.ShowCraftingPanel();
    }


    /// <summary>
    /// Empties every slot and drops the selection. ItemMenu and AttemptCraft read highlightedItem,
    /// so an item must be chosen again before either runs.
    /// </summary>
    public void ClearCraftingTable() 
    {
        for (int i = 0; i < craftSlots.Length; i++) 
        {
            craftSlots[i].ClearSlot();
        }

        highlightedItem = null;
        UpdateUI();
    }
}
