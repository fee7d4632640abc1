/// <summary>
/// The character's crystals ("dust") and lootboxes.
/// </summary>
public static class Loot
{
    public static int dustCount;
    public static int lootboxesCount;

    public static void AddDust(int _amount)
    {
        dustCount += _amount;
    }

    public static void AddLootbox(int _amount)
    {
        lootboxesCount += _amount;
    }

    /// <summary>
    /// Takes the amount only when there is enough, and says whether it did.
    /// </summary>
    public static bool RemoveDust(int _amount)
    {
        if (dustCount >= _amount)
        {
            dustCount -= _amount;
            return true;
        }

        return false;
    }
}
