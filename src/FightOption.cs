/*
 * Dresses a preview dummy for one of four PvP opponent choices, using a string array held by
 * PvPManager. UpdateDummy picks the array by optionIndex and reads fixed positions from it: name,
 * level, face sprite names loaded from Resources folders, color indexes into GameManager palettes,
 * and item ids for armor, helmet and cape, which are loaded as Item assets.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FightOption : MonoBehaviour
{
    [Header("Option Index")]
    public int optionIndex;

    [Header("Option Information")]
    public Text charNameText;
    public Text charLevelText;

    [Header("Dummy's Armor")] 
    public Item armor;

    [Header("Cosmetics")]
    public Item helmet;
    public Item cape;

    [Header("Face Sprite Renderers")] 
    public SpriteRenderer hair;
    public SpriteRenderer eyebrows;
    public SpriteRenderer eyes;
    public SpriteRenderer mouth;

    [Header("Skin Sprite Renderers")] 
    public SpriteRenderer[] bodyParts;

    [Header("Armor Sprite Renderers")]
    public SpriteRenderer torsoArmor;
    public SpriteRenderer armLArmor;
    public SpriteRenderer forearmLArmor;
    public SpriteRenderer armRArmor;
    public SpriteRenderer forearmRArmor;

    [Header("Cosmetic Renderers")] 
    public SpriteRenderer helmetRenderer;
    public SpriteMask helmetMask;
    public SpriteRenderer capeRenderer;

    [Header("Other")] 
    private string[] thisOptionInfo;

    public void UpdateDummy()
    {
        // optionIndex is expected to be 1 to 4; any other value leaves thisOptionInfo as an
        // earlier call set it, or null on the first call.
        switch (optionIndex)
        {
            case 1:
                thisOptionInfo = PvPManager.instance.option1StringArray;
                break;
            case 2:
                thisOptionInfo = PvPManager.instance.option2StringArray;
                break;
            case 3:
                thisOptionInfo = PvPManager.instance.option3StringArray;
                break;
            case 4:
                thisOptionInfo = PvPManager.instance.option4StringArray;
                break;
        }

        // Index 1 is the name and index 10 the level; indexes 2 to 5 name sprites under the Hair,
        // Eyebrows, Eyes and Mouth folders.
        charNameText.text = thisOptionInfo[1];
        charLevelText.text = "Lvl " + thisOptionInfo[10];
        hair.sprite = Resources.Load<Sprite>("Hair/" + thisOptionInfo[2]);
        eyebrows.sprite = Resources.Load<Sprite>("Eyebrows/" + thisOptionInfo[3]);
        eyes.sprite = Resources.Load<Sprite>("Eyes/" + thisOptionInfo[4]);
        mouth.sprite = Resources.Load<Sprite>("Mouth/" + thisOptionInfo[5]);

        // Indexes 6 to 8 are numeric indexes into GameManager.fColors; Convert.ToInt32 throws a
        // FormatException if an entry isn't a number.
        hair.color = GameManager.fColors[Convert.ToInt32(thisOptionInfo[6])];
        eyebrows.color = GameManager.fColors[Convert.ToInt32(thisOptionInfo[7])];
        eyes.color = GameManager.fColors[Convert.ToInt32(thisOptionInfo[8])];

        foreach (SpriteRenderer bodyPart in bodyParts)
        {
            // Index 9 picks a single skin color that is applied to every body part.
            bodyPart.color = GameManager.skinColors[Convert.ToInt32(thisOptionInfo[9])];
        }

        // Index 17 is the armor item id, with "0" meaning none; the id is used as the asset name,
        // so id 12 loads "Items/12".
        if (Convert.ToInt32(thisOptionInfo[17]) != 0) //Armor
        {
            armor = Resources.Load<Item>("Items/" + Convert.ToInt32(thisOptionInfo[17]));
        }

        // With "0", neither the armor field nor the armor renderers change, so they keep whatever
        // an earlier call or the Inspector set.
        if (thisOptionInfo[17] != "0")
        {
            // armorParts uses the same order as ImportLooks: 0 and 1 are the left and right upper
            // arms, 2 and 3 the left and right forearms, and 9 the torso.
            torsoArmor.sprite = armor.armorParts[9];
            armLArmor.sprite = armor.armorParts[0];
            forearmLArmor.sprite = armor.armorParts[2];
            armRArmor.sprite = armor.armorParts[1];
            forearmRArmor.sprite = armor.armorParts[3];
        }

        // Index 28 is the helmet id, handled the same way; the sprite and the mask both come from
        // the loaded helmet.
        if (Convert.ToInt32(thisOptionInfo[28]) != 0) //Helmet
        {
            helmet = Resources.Load<Item>("Items/" + Convert.ToInt32(thisOptionInfo[28]));
        }

        if (thisOptionInfo[28] != "0")
        {
            helmetRenderer.sprite = helmet.helmetSprite;
            helmetMask.sprite = helmet.helmetMask;
        }

        // Index 29 is the cape id, handled the same way.
        if (Convert.ToInt32(thisOptionInfo[29]) != 0) //Cape
        {
            cape = Resources.Load<Item>("Items/" + Convert.ToInt32(thisOptionInfo[29]));
        }

        if (thisOptionInfo[29] != "0")
        {
            capeRenderer.sprite = cape.capeSprite;
        }
    }
}
