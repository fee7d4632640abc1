/*
 * Asset menu entry for ability data: identifying number, name, description, linked skill, base
 * cooldown, price, animation and requirement text.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Ability", menuName = "Ability")]
public class Ability : ScriptableObject
{

    public int ID;
    /// <summary>
    /// The new modifier hides the inherited Object.name, so this field is separate from the asset's
    /// own name.
    /// </summary>
    new public string name;
    public string description;
    public Skill skill;
    public float baseCooldown;
    public int price;
    public string animation;
    public string requirement;

}
