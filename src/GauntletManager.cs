/*
 * Builds the gauntlet arena and switches its music. On Start, the two static indices pick one
 * far-background prefab and one terrain prefab, and both are instantiated once. Other code can set
 * these static fields before the scene starts, and they keep their values across scene loads. An
 * index outside its array throws, so no terrain is spawned.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GauntletManager : MonoBehaviour
{

    [Header("Map Model")]
    public GameObject[] farBackgroundPrefabs;
    public GameObject[] terrainPrefabs;

    GameObject currentFarBackground;
    GameObject currentTerrain;

    /// <summary>
    /// Static, so every instance of this component and any caller share one value per field.
    /// </summary>
    public static int farBackgroundIndex;
    public static int terrainIndex;
    public static int currentLevelPrice;

    // Start is called before the first frame update
    void Start()
    {

        currentFarBackground = farBackgroundPrefabs[farBackgroundIndex];
        currentTerrain = terrainPrefabs[terrainIndex];

        // Instantiate far background gameObject
        Instantiate(currentFarBackground);

        // Instantiate terrain gameObject
        Instantiate(currentTerrain);

        // The background track is stopped first so it does not overlap the fight track.
        AudioManager.instance.StopBackgroundMusic();
        AudioManager.instance.PlayRandomFightMusic();
    }
}
