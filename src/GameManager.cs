using UnityEngine;

/// <summary>
/// The chosen character's server row and slot, and the two palettes that the saved colour indices
/// point into.
/// </summary>
public static class GameManager
{
    public static string[] currentCharacterData;
    public static int currentCharacterSlot;

    // Hair, eyebrow and eye colours: indices 0 to 9.
    public static Color[] fColors = new Color[]
    {
        new Color(0.10f, 0.08f, 0.07f),     // black
        new Color(0.30f, 0.18f, 0.10f),     // dark brown
        new Color(0.55f, 0.35f, 0.18f),     // brown
        new Color(0.90f, 0.78f, 0.45f),     // blonde
        new Color(0.75f, 0.30f, 0.12f),     // ginger
        new Color(0.60f, 0.60f, 0.60f),     // grey
        new Color(0.95f, 0.95f, 0.95f),     // white
        new Color(0.20f, 0.40f, 0.80f),     // blue
        new Color(0.20f, 0.60f, 0.30f),     // green
        new Color(0.50f, 0.25f, 0.65f)      // purple
    };

    // Skin tones: indices 0 to 7.
    public static Color[] skinColors = new Color[]
    {
        new Color(1.00f, 0.87f, 0.77f),
        new Color(0.96f, 0.80f, 0.69f),
        new Color(0.92f, 0.73f, 0.58f),
        new Color(0.84f, 0.63f, 0.47f),
        new Color(0.72f, 0.52f, 0.37f),
        new Color(0.58f, 0.40f, 0.27f),
        new Color(0.45f, 0.30f, 0.20f),
        new Color(0.33f, 0.22f, 0.15f)
    };
}
