using UnityEngine;

/// <summary>
/// The chosen character's look, set when it is chosen on the selection screen; ImportLooks puts it
/// on the home screen's dummy.
/// </summary>
public static class DummyLooks
{
    public static int characterSlot;
    public static string playerName;

    public static Sprite playerHair;
    public static Sprite playerEyebrows;
    public static Sprite playerEyes;
    public static Sprite playerMouth;

    public static Color playerHairColor;
    public static Color playerEyebrowColor;
    public static Color playerEyeColor;
    public static Color playerSkinColor;
}
