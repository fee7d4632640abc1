using UnityEngine.SceneManagement;

// The registry of the game's scenes: each is a builder that makes what the scene file would hold.
public static partial class Scenes
{
    public const string LogIn = "0. LogIn";
    public const string CharacterSelection = "1. CharacterSelection";
    public const string CharacterCreation = "2. CharacterCreation";
    public const string Home = "3. Home";
    public const string Gauntlet = "4. Gauntlet";
    public const string Battle = "5. Battle";

    public static void Register()
    {
        SceneManager.Register(LogIn, BuildLogIn);
        SceneManager.Register(CharacterSelection, BuildCharacterSelection);
        SceneManager.Register(CharacterCreation, BuildCharacterCreation);
        SceneManager.Register(Home, BuildHome);
        SceneManager.Register(Gauntlet, BuildGauntlet);
        SceneManager.Register(Battle, BuildBattle);
        RegisterSkills();
    }
}
