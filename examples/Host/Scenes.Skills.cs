// The skill prefabs that the abilities name ("Skills/<name>"), registered for Resources.Load.
public static partial class Scenes
{
    static void RegisterSkills() { }
}
