/*
 * Builds the battle scene in Awake, choosing a stage fight or a player-versus-player fight from
 * the static isPvP flag, which must be set before this component wakes. A stage fight copies the
 * background and terrain indices from GauntletManager and uses the terrain index to pick the enemy
 * prefab. A PvP fight picks one random index for both background and terrain, refills the player's
 * health, spawns the pvpEnemy prefab and fills its Enemy component from the string array
 * pvpEnemyStats. Both paths spawn the enemy at the same position and rename it, then fill the two
 * name labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleManager : MonoBehaviour
{
    [Header("Is PvP or PvE")]
    public static bool isPvP;

    public static string pvpOutcome;

    [Header("Names")]
    public Text playerNameText;

    public Text enemyNameText;

    [Header("Map Model")]
    public GameObject[] farBackgroundPrefabs;

    public GameObject[] terrainPrefabs;

    public GameObject[] enemyPrefabs;

    private GameObject currentFarBackground;
    private GameObject currentTerrain;
    private GameObject currentEnemy;

    // If PvP
    GameObject enemy;

    public GameObject pvpEnemy;

    /// <summary>
    /// Every entry is a string, and SetupPvPEnemy parses the numeric ones with Convert.ToInt32. It
    /// reads indices up to 29, so the array needs at least 30 entries or that method throws.
    /// </summary>
    public static string[] pvpEnemyStats;

    /*
    [0] = id,
    [1] = username
    [2] = hair
    [3] = eyebrows
    [4] = eye
    [5] = mouth
    [6] = hair color index
    [7] = eyebrow color index
    [8] = eye color index
    [9] = skin color index
    [10] = level
    [11] = total health
    [12] = defence
    [13] = strength
    [14] = dexterity
    [15] = wisdom
    [16] = weapon name
    [17] = armor name
    [18] = potion name
    [19] = ability 1 name
    [20] = ability 2 name
    [21] = ability 3 name
    [22] = ability 4 name
    [23] = ability 1 rank
    [24] = ability 2 rank
    [25] = ability 3 rank
    [26] = ability 4 rank
    [27] = motto
    [28] = helmet
    [29] = cape
    */

    public static int farBackgroundIndex;
    public static int terrainIndex;
    public static int currentEnemyIndex;
    public static int currentLevelPrice;

    void Awake()
    {
        // Pve fight
        if (isPvP == false)
        {
            // The enemy index is the stage's, read from the terrain index.
            farBackgroundIndex = GauntletManager.farBackgroundIndex;
            terrainIndex = GauntletManager.terrainIndex;
            currentEnemyIndex = GauntletManager.terrainIndex;

            // Each index must fall inside its prefab array. Because the enemy index equals the
            // terrain index, enemyPrefabs needs at least as many entries as terrainPrefabs can be
            // indexed into.
            currentFarBackground = farBackgroundPrefabs[farBackgroundIndex];
            currentTerrain = terrainPrefabs[terrainIndex];
            currentEnemy = enemyPrefabs[currentEnemyIndex];

            Instantiate(currentFarBackground);
            Instantiate(currentTerrain);

            // Renaming drops the "(Clone)" suffix Unity adds to instantiated objects, so the
            // spawned enemy is always called "Enemy".
            enemy = Instantiate(currentEnemy, new Vector3(420.0f, -60.0f), Quaternion.identity);
            enemy.transform.name = "Enemy";
        }
        // Pvp fight
        else
        {
            System.Random rnd = new System.Random();
            // Next(0, 3) excludes its upper bound, so index is 0, 1 or 2, and both prefab arrays
            // need at least three entries.
            int index = rnd.Next(0, 3);

            // A PvP fight always starts the player at full health, whatever health was left from
            // earlier fights.
            PlayerStats.instance.currentHealth = PlayerStats.instance.totalHealth;

            farBackgroundIndex = index;
            terrainIndex = index;

            currentFarBackground = farBackgroundPrefabs[farBackgroundIndex];
            currentTerrain = terrainPrefabs[terrainIndex];
            currentEnemy = pvpEnemy;

            Instantiate(currentFarBackground);
            Instantiate(currentTerrain);

            enemy = Instantiate(currentEnemy, new Vector3(420.0f, -60.0f), Quaternion.identity);
            enemy.transform.name = "Enemy";

            // Must run after the Instantiate above, because SetupPvPEnemy reads the enemy field
            // that line assigns.
            SetupPvPEnemy();

            AudioManager.instance.StopBackgroundMusic();
            AudioManager.instance.PlayRandomFightMusic();
        }

        // Entry [1] of the current character data is used as the player's name.
        playerNameText.text = GameManager.currentCharacterData[1];
        // Relies on Enemy.instance already being set when Instantiate returns. In PvP the name
        // comes from pvpEnemyStats[1] through SetupPvPEnemy.
        enemyNameText.text = Enemy.instance.enemyName;
    }

    // Setup pvp character data
    public void SetupPvPEnemy()
    {
        // Copies the parsed PvP stats onto the spawned Enemy component. A numeric entry that is
        // not a valid integer makes Convert.ToInt32 throw FormatException, and a null entry
        // converts to 0.
        Enemy script = enemy.GetComponent<Enemy>();

        // Set to -1 rather than a prefab index, since this enemy was not picked from enemyPrefabs.
        script.enemyIndex = -1;
        script.enemyName = pvpEnemyStats[1];
        script.enemyMaxHealth = System.Convert.ToInt32(pvpEnemyStats[11]);
        script.currentLevel = System.Convert.ToInt32(pvpEnemyStats[10]);
        script.strength = System.Convert.ToInt32(pvpEnemyStats[13]);
        script.dexterity = System.Convert.ToInt32(pvpEnemyStats[14]);
        script.wisdom = System.Convert.ToInt32(pvpEnemyStats[15]);
        script.defence = System.Convert.ToInt32(pvpEnemyStats[12]);

        // Face sprites
        script.hair = Resources.Load<Sprite>("Hair/" + pvpEnemyStats[2]);
        script.eyebrows = Resources.Load<Sprite>("Eyebrows/" + pvpEnemyStats[3]);
        script.eyes = Resources.Load<Sprite>("Eyes/" + pvpEnemyStats[4]);
        script.mouth = Resources.Load<Sprite>("Mouth/" + pvpEnemyStats[5]);

        // Face colors
        script.hairColor = GameManager.fColors[System.Convert.ToInt32(pvpEnemyStats[6])];
        script.eyebrowColor = GameManager.fColors[System.Convert.ToInt32(pvpEnemyStats[7])];
        script.eyeColor = GameManager.fColors[System.Convert.ToInt32(pvpEnemyStats[8])];
        script.skinColor = GameManager.skinColors[System.Convert.ToInt32(pvpEnemyStats[9])];

        // Equipment
        script.weapon = Resources.Load<Item>("Items/" + pvpEnemyStats[16]);
        script.armor = Resources.Load<Item>("Items/" + pvpEnemyStats[17]);
        script.potion = Resources.Load<Item>("Items/" + pvpEnemyStats[18]);

        // Abilities
        script.ability1 = Resources.Load<Ability>("Abilities/" + pvpEnemyStats[19]);
        // Each ability rank is paired with the ability at the matching offset: entries 19 to 22
        // give the names and 23 to 26 give the ranks.
        script.ability1rank = System.Convert.ToInt32(pvpEnemyStats[23]);

        script.ability2 = Resources.Load<Ability>("Abilities/" + pvpEnemyStats[20]);
        script.ability2rank = System.Convert.ToInt32(pvpEnemyStats[24]);

        script.ability3 = Resources.Load<Ability>("Abilities/" + pvpEnemyStats[21]);
        script.ability3rank = System.Convert.ToInt32(pvpEnemyStats[25]);

        script.ability4 = Resources.Load<Ability>("Abilities/" + pvpEnemyStats[22]);
        script.ability4rank = System.Convert.ToInt32(pvpEnemyStats[26]);

        // Chatting
        script.enemyChat = pvpEnemyStats[27];

        // More equipment
        script.helmet = Resources.Load<Item>("Items/" + pvpEnemyStats[28]);
        script.cape = Resources.Load<Item>("Items/" + pvpEnemyStats[29]);

        // No rewards
        script.xpReward = 0;
        script.dustReward = 0;
        script.lootboxReward = 0;
    }
}
