using UnityEngine;

/// <summary>
/// Each asset made from this menu entry is one item definition; the fields below are filled in the
/// Inspector rather than by code.
/// </summary>
[CreateAssetMenu(fileName = "New Item", menuName = "Item")]
public class Item : ScriptableObject
{
    [Header("Identity")]
    public new string name = "New Item";        //This name is a name of the Item as string.
    public int ID;                              //This is a ID of the Item.
    public int tier;
    public Sprite icon = null;                  //This is a icon of the Item in Sprite format. 

    [Header("Information")]
    public string itemType;
    public string itemSubtype;

    [Header("Melee Sprites")]
    public Sprite itemSprite;

    [Header("Bow Sprites")]
    public Sprite bowLimb;
    public Sprite bowRiser;
    public Sprite bowArrow;

    [Header("Armor Sprites")]
    public Sprite[] armorParts;

    [Header("Stats")]
    public int attackDamage;
    public float attackSpeed;
    public int armorValue;
    public int restorationPower;
    public int disenchantValue; 
    public int starsNeeded;

    /// <summary>
    /// Each modifier value is paired with a has flag; nothing here limits how many flags are set.
    /// </summary>
    [Header("Other Modifiers - 2 Maximum")]
    public bool hasHealthMod;
    public int healthMod;

    public bool hasMeleePowerMod;
    public int meleePowerMod;

    public bool hasRangePowerMod;
    public int rangePowerMod;

    public bool hasMagicPowerMod;
    public int magicPowerMod;

    [Header("Is this item Craftable")]
    public bool isUncraftable;

    [Header("Cosmetic Options")]
    public bool isCosmetic;
    public Sprite helmetSprite;
    public Sprite helmetMask;
    public Sprite capeSprite;
}
