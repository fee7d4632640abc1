using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The learned abilities and their ranks, on the kept PlayerStats object. Shows the equipped
/// abilities on the home screen.
/// </summary>
public class Skills : MonoBehaviour
{
    public static Skills instance;

    [Header("Learned")]
    public List<Ability> learnedAbilities = new List<Ability>();
    public List<int> abilityRanks = new List<int>();

    [Header("Home Screen")]
    public Image ability1Icon;
    public Image ability2Icon;
    public Image ability3Icon;
    public Image ability4Icon;
    public Text ability1RankText;
    public Text ability2RankText;
    public Text ability3RankText;
    public Text ability4RankText;

    void Awake()
    {
        if (instance != null)
        {
            Debug.Log("More than one instance of Skills found!");
            return;
        }

        instance = this;
    }

    public void UpdateEquippedAbilities()
    {
        ShowAbility(ability1Icon, ability1RankText, EquippedAbilities.equippedAbility1, EquippedAbilities.ability1rank);
        ShowAbility(ability2Icon, ability2RankText, EquippedAbilities.equippedAbility2, EquippedAbilities.ability2rank);
        ShowAbility(ability3Icon, ability3RankText, EquippedAbilities.equippedAbility3, EquippedAbilities.ability3rank);
        ShowAbility(ability4Icon, ability4RankText, EquippedAbilities.equippedAbility4, EquippedAbilities.ability4rank);
    }

    /// <summary>
    /// Shows the ability's skill icon and rank, or hides the icon when the slot is empty.
    /// </summary>
    void ShowAbility(Image _icon, Text _rankText, Ability _ability, int _rank)
    {
        if (_ability != null)
        {
            _icon.sprite = _ability.skill.icon;
            _icon.enabled = true;
            _rankText.text = "Rank " + _rank;
        }
        else
        {
            _icon.enabled = false;
            _rankText.text = string.Empty;
        }
    }
}
