/// <summary>
/// The look as the server stores it: sprite names and indices into GameManager's palettes. The
/// creation screen fills it and sends it.
/// </summary>
public static class CurrentPlayerAppearance
{
    public static string playerName;

    public static string playerHair;
    public static string playerEyebrows;
    public static string playerEyes;
    public static string playerMouth;

    public static int playerHairColor;
    public static int playerEyebrowColor;
    public static int playerEyeColor;
    public static int playerSkinColor;
}
