// "Gauntlet" scene builder.
public static partial class Scenes
{
    static void BuildGauntlet() { }
}
