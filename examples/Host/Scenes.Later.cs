public static partial class Scenes
{
    static void BuildHome() { }
    static void BuildGauntlet() { }
    static void BuildBattle() { }
}
