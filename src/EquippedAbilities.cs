/// <summary>
/// The four abilities the player fights with, their ranks, and the potion.
/// </summary>
public static class EquippedAbilities
{
    public static Ability equippedAbility1;
    public static Ability equippedAbility2;
    public static Ability equippedAbility3;
    public static Ability equippedAbility4;

    public static int ability1rank;
    public static int ability2rank;
    public static int ability3rank;
    public static int ability4rank;

    public static Item equippedPotion;
}
