using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One of the four panels "Canvas/Character Panel N" on the selection screen. Shows the character
/// saved in its slot, or the empty-slot panel.
/// </summary>
public class CharacterSlot : MonoBehaviour
{
    [Header("Slot Index")]
    public int slotIndex;

    [Header("Panels")]
    public GameObject characterPanel;
    public GameObject noCharacterPanel;

    [Header("Character Information")]
    public Text charNameText;
    public Text charLevelText;

    [Header("Face Sprite Renderers")]
    public SpriteRenderer hair;
    public SpriteRenderer eyebrows;
    public SpriteRenderer eyes;
    public SpriteRenderer mouth;

    [Header("Skin Sprite Renderers")]
    public SpriteRenderer[] bodyParts;

    [Header("Weapon Renderers")]
    public SpriteRenderer weaponRenderer;
    public SpriteRenderer bowLimb1;
    public SpriteRenderer bowLimb2;
    public SpriteRenderer bowRiser;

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

    private string charName;
    private Color skinColor;

    /// <summary>
    /// Arguments are the row's fields as strings, null for an empty field. Colours are indices into
    /// GameManager's palettes; an item id of "0" (or null) means none, and the renderer keeps its
    /// sprite.
    /// </summary>
    public void LoadCharFromDB(string _name, string _hair, string _eyebrows, string _eyes, string _mouth, string _hairColor, string _eyebrowColor, string _eyeColor, string _skinColor, string _level, string _weaponID, string _armorID, string _helmetID, string _capeID)
    {
        characterPanel.SetActive(true);
        noCharacterPanel.SetActive(false);

        charName = _name;
        charNameText.text = _name;
        charLevelText.text = "Lvl " + _level;

        hair.sprite = Resources.Load<Sprite>("Hair/" + _hair);
        eyebrows.sprite = Resources.Load<Sprite>("Eyebrows/" + _eyebrows);
        eyes.sprite = Resources.Load<Sprite>("Eyes/" + _eyes);
        mouth.sprite = Resources.Load<Sprite>("Mouth/" + _mouth);

        hair.color = GameManager.fColors[Convert.ToInt32(_hairColor)];
        eyebrows.color = GameManager.fColors[Convert.ToInt32(_eyebrowColor)];
        eyes.color = GameManager.fColors[Convert.ToInt32(_eyeColor)];

        skinColor = GameManager.skinColors[Convert.ToInt32(_skinColor)];
        foreach (SpriteRenderer bodyPart in bodyParts)
        {
            bodyPart.color = skinColor;
        }

        if (Convert.ToInt32(_weaponID) != 0)
        {
            Item weapon = Resources.Load<Item>("Items/" + Convert.ToInt32(_weaponID));
            if (weapon.itemSubtype == "Range")
            {
                bowLimb1.sprite = weapon.bowLimb;
                bowLimb2.sprite = weapon.bowLimb;
                bowRiser.sprite = weapon.bowRiser;
                weaponRenderer.sprite = null;
            }
            else
            {
                weaponRenderer.sprite = weapon.itemSprite;
                bowLimb1.sprite = null;
                bowLimb2.sprite = null;
                bowRiser.sprite = null;
            }
        }

        if (Convert.ToInt32(_armorID) != 0)
        {
            // Part order matches ImportLooks: 0/1 left/right arm, 2/3 left/right forearm, 9 torso.
            Item armor = Resources.Load<Item>("Items/" + Convert.ToInt32(_armorID));
            torsoArmor.sprite = armor.armorParts[9];
            armLArmor.sprite = armor.armorParts[0];
            forearmLArmor.sprite = armor.armorParts[2];
            armRArmor.sprite = armor.armorParts[1];
            forearmRArmor.sprite = armor.armorParts[3];
        }

        if (Convert.ToInt32(_helmetID) != 0)
        {
            Item helmet = Resources.Load<Item>("Items/" + Convert.ToInt32(_helmetID));
            helmetRenderer.sprite = helmet.helmetSprite;
            helmetMask.sprite = helmet.helmetMask;
        }

        if (Convert.ToInt32(_capeID) != 0)
        {
            Item cape = Resources.Load<Item>("Items/" + Convert.ToInt32(_capeID));
            capeRenderer.sprite = cape.capeSprite;
        }
    }

    public void ShowNoCharScreen()
    {
        characterPanel.SetActive(false);
        noCharacterPanel.SetActive(true);
    }

    /// <summary>
    /// The character panel's button. The look shown here goes to DummyLooks, which the next scenes'
    /// ImportLooks read; the rest of the character is loaded on the home screen.
    /// </summary>
    public void ChooseCharacter()
    {
        GameManager.currentCharacterSlot = slotIndex;

        DummyLooks.characterSlot = slotIndex;
        DummyLooks.playerName = charName;
        DummyLooks.playerHair = hair.sprite;
        DummyLooks.playerEyebrows = eyebrows.sprite;
        DummyLooks.playerEyes = eyes.sprite;
        DummyLooks.playerMouth = mouth.sprite;
        DummyLooks.playerHairColor = hair.color;
        DummyLooks.playerEyebrowColor = eyebrows.color;
        DummyLooks.playerEyeColor = eyes.color;
        DummyLooks.playerSkinColor = skinColor;

        AudioManager.instance.Play("Click1");
        StartCoroutine(Transition.TransitionClose("3. Home"));
    }

    public void DeleteCharacter()
    {
        AudioManager.instance.Play("Click1");
        UserAuthentication.instance.DBDeleteCharacter(slotIndex);
    }

    /// <summary>
    /// The empty panel's button: the creation screen makes the character for this slot.
    /// </summary>
    public void CreateCharacter()
    {
        GameManager.currentCharacterSlot = slotIndex;
        AudioManager.instance.Play("Click1");
        StartCoroutine(Transition.TransitionClose("2. CharacterCreation"));
    }
}
