using UnityEngine;

/// <summary>
/// The character's lasting stats. Lives on the kept PlayerStats object, so the stage and the battle
/// read the same values as the home screen.
/// </summary>
public class Stats : MonoBehaviour
{
    public static Stats instance;

    [Header("Level")]
    public int currentLevel;
    public int currentExperience;

    [Header("Attributes")]
    public float maxHealth;
    public int defence;
    public int strength;
    public int dexterity;
    public int wisdom;

    [Header("Points")]
    public int statPoints;
    public int skillPoints;

    /// <summary>
    /// Index of the first stage not yet beaten; one star count per stage of the map (three).
    /// </summary>
    [Header("Map")]
    public int progress;
    public int[] mapStars = new int[3];
    public int totalMapStars;

    void Awake()
    {
        if (instance != null)
        {
            Debug.Log("More than one instance of Stats found!");
            return;
        }

        instance = this;
    }
}
