/*
 * Dresses the player's character model in a scene from the look chosen earlier and from the
 * current equipment. Start copies identity, face sprites and colors from DummyLooks' static fields
 * into this component and applies them to the renderers. It then calls UpdateItems, which reads
 * the equipped weapon, armor, helmet and cape from Inventory. UpdateItems is public, so it can be
 * called again to refresh the model; each call overwrites the renderers it handles.
 */
using UnityEngine;

public class ImportLooks : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance's Awake, so other scripts can reach this component without a
    /// reference.
    /// </summary>
    public static ImportLooks instance;

    [Header("Identity")]
    public int characterSlot;
    public string playerName;

    [Header("Face Feature Sprites")]
    public Sprite playerHair;
    public Sprite playerEyebrows;
    public Sprite playerEyes;
    public Sprite playerMouth;

    [Header("Colors")]
    public Color playerHairColor;
    public Color playerEyebrowColor;
    public Color playerEyeColor;
    public Color playerSkinColor;

    [Header("Feature Renderers")]
    public SpriteRenderer hair;
    public SpriteRenderer eyebrows;
    public SpriteRenderer eyes;
    public SpriteRenderer mouth;

    [Header("Skin Renderers")]
    public SpriteRenderer[] bodyParts;

    [Header("Weapon Renderers")]
    public SpriteRenderer weapon;
    public SpriteRenderer bowLimb1;
    public SpriteRenderer bowLimb2;
    public SpriteRenderer bowRiser;

    [Header("Armor Renderers")]
    public SpriteRenderer armL;
    public SpriteRenderer armR;
    public SpriteRenderer forearmL;
    public SpriteRenderer forearmR;
    public SpriteRenderer handL;
    public SpriteRenderer handR;
    public SpriteRenderer legL;
    public SpriteRenderer legR;
    public SpriteRenderer pelvis;
    public SpriteRenderer shinL;
    public SpriteRenderer shinR;
    public SpriteRenderer torso;

    [Header("Default Clothing")]
    public Sprite defaultArmL;
    public Sprite defaultArmR;
    public Sprite defaultForearmL;
    public Sprite defaultForearmR;
    public Sprite defaultHandL;
    public Sprite defaultHandR;
    public Sprite defaultLegL;
    public Sprite defaultLegR;
    public Sprite defaultPelvis;    
    public Sprite defaultShinL;
    public Sprite defaultShinR;
    public Sprite defaultTorso;

    [Header("Cosmetic Renderers")]
    public SpriteRenderer helmet;
    public SpriteMask helmetMask;
    public SpriteRenderer cape;

    void Awake()
    {
        // A duplicate only logs and returns without being destroyed, so instance keeps pointing at
        // the first component, while the duplicate still runs its own Start.
        if (instance != null)
        {
            Debug.Log("More than one instance of ImportLooks found!");
            return;
        }

        instance = this;
    }

    void Start()
    {
        // DummyLooks is read through static fields, so this copies whatever was stored there
        // before this Start runs.
        characterSlot = DummyLooks.characterSlot;
        playerName = DummyLooks.playerName;
        playerHair = DummyLooks.playerHair;
        playerEyebrows = DummyLooks.playerEyebrows;
        playerEyes = DummyLooks.playerEyes;
        playerMouth = DummyLooks.playerMouth;
        playerHairColor = DummyLooks.playerHairColor;
        playerEyebrowColor = DummyLooks.playerEyebrowColor;
        playerEyeColor = DummyLooks.playerEyeColor;
        playerSkinColor = DummyLooks.playerSkinColor;

        // Face sprites and colors go on their own renderers, and the skin color goes on every
        // renderer in bodyParts.
        hair.sprite = playerHair;
        eyebrows.sprite = playerEyebrows;
        eyes.sprite = playerEyes;
        mouth.sprite = playerMouth;

        hair.color = playerHairColor;
        eyebrows.color = playerEyebrowColor;
        eyes.color = playerEyeColor;
        foreach (SpriteRenderer bodyPart in bodyParts)
        {
            bodyPart.color = playerSkinColor;
        }

        UpdateItems();
    }

    public void UpdateItems()
    {
        // With no weapon equipped, the weapon and bow renderers keep whatever they last showed.
        if (Inventory.instance.equippedWeapon != null)
        {
            // Melee and Magic are handled alike: one sprite goes on the weapon renderer, and the
            // three bow renderers are disabled and cleared so an earlier bow doesn't stay visible.
            if (Inventory.instance.equippedWeapon.itemSubtype == "Melee")
            {
                weapon.sprite = Inventory.instance.equippedWeapon.itemSprite;

                bowLimb1.enabled = false;
                bowLimb2.enabled = false;
                bowRiser.enabled = false;

                bowLimb1.sprite = null;
                bowLimb2.sprite = null;
                bowRiser.sprite = null;
            }
            else if (Inventory.instance.equippedWeapon.itemSubtype == "Range")
            {
                // A ranged weapon is drawn from three parts, with both limbs sharing one sprite,
                // and the single weapon sprite is cleared; any subtype other than these three
                // changes nothing.
                bowLimb1.sprite = Inventory.instance.equippedWeapon.bowLimb;
                bowLimb2.sprite = Inventory.instance.equippedWeapon.bowLimb;
                bowRiser.sprite = Inventory.instance.equippedWeapon.bowRiser;

                bowLimb1.enabled = true;
                bowLimb2.enabled = true;
                bowRiser.enabled = true;

                weapon.sprite = null;
            }
            else if (Inventory.instance.equippedWeapon.itemSubtype == "Magic")
            {
                weapon.sprite = Inventory.instance.equippedWeapon.itemSprite;

                bowLimb1.enabled = false;
                bowLimb2.enabled = false;
                bowRiser.enabled = false;

                bowLimb1.sprite = null;
                bowLimb2.sprite = null;
                bowRiser.sprite = null;
            }
        }

        if (Inventory.instance.equippedArmor != null)
        {
            // armorParts is read by fixed index: 0 to 5 are the arms, forearms and hands (left,
            // then right), 6 is both legs, 7 the pelvis, 8 both shins and 9 the torso, so an armor
            // item needs at least 10 entries.
            armL.sprite = Inventory.instance.equippedArmor.armorParts[0];
            armR.sprite = Inventory.instance.equippedArmor.armorParts[1];
            forearmL.sprite = Inventory.instance.equippedArmor.armorParts[2];
            forearmR.sprite = Inventory.instance.equippedArmor.armorParts[3];
            handL.sprite = Inventory.instance.equippedArmor.armorParts[4];
            handR.sprite = Inventory.instance.equippedArmor.armorParts[5];
            legL.sprite = Inventory.instance.equippedArmor.armorParts[6];
            legR.sprite = Inventory.instance.equippedArmor.armorParts[6];
            pelvis.sprite = Inventory.instance.equippedArmor.armorParts[7];
            shinL.sprite = Inventory.instance.equippedArmor.armorParts[8];
            shinR.sprite = Inventory.instance.equippedArmor.armorParts[8];
            torso.sprite = Inventory.instance.equippedArmor.armorParts[9];
        }
        else
        {
            // Without armor, each renderer falls back to its Inspector-assigned default clothing
            // sprite instead of keeping the last armor.
            armL.sprite = defaultArmL;
            armR.sprite = defaultArmR;
            forearmL.sprite = defaultForearmL;
            forearmR.sprite = defaultForearmR;
            handL.sprite = defaultHandL;
            handR.sprite = defaultHandR;
            legL.sprite = defaultLegL;
            legR.sprite = defaultLegR;
            pelvis.sprite = defaultPelvis;
            shinL.sprite = defaultShinL;
            shinR.sprite = defaultShinR;
            torso.sprite = defaultTorso;
        }

        if (Inventory.instance.equippedHelmet != null)
        {
            // The helmet sprite and mask come from the same item and are cleared together, so a
            // mask never remains without its helmet.
            helmet.sprite = Inventory.instance.equippedHelmet.helmetSprite;
            helmetMask.sprite = Inventory.instance.equippedHelmet.helmetMask;
        }
        else
        {
            helmet.sprite = null;
            helmetMask.sprite = null;
        }

        if (Inventory.instance.equippedCape != null)
        {
            cape.sprite = Inventory.instance.equippedCape.capeSprite;
        }
        else
        {
            // With no cape the renderer is simply cleared, since capes have no default sprite the
            // way armor does.
            cape.sprite = null;
        }
    }
}
