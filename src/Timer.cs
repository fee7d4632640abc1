using UnityEngine;

/// <summary>
/// Counts the seconds to the next free arena fight into PvPManager.currentTimer. Its object is kept
/// across scenes (the home screen's PvPManager stays the one that PlayerData saves from) and is
/// destroyed on the way back to character selection.
/// </summary>
public class Timer : MonoBehaviour
{
    public static Timer instance;

    public float currentTimerFloat = 3600f;

    void Awake()
    {
        if (instance != null)
        {
            Debug.Log("More than one instance of Timer found!");
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Below five fights the hour counts down, on unscaled time like the ad cooldown, so pausing or
    /// slow motion does not stretch it; at zero one fight is added and the hour starts again. At
    /// five or more the timer waits at a full hour.
    /// </summary>
    void Update()
    {
        if (PvPManager.instance.fightsLeft < 5)
        {
            currentTimerFloat -= Time.unscaledDeltaTime;

            if (currentTimerFloat <= 0)
            {
                PvPManager.instance.FightsLeftIncrement();
                currentTimerFloat = 3600f;
            }
        }
        else
        {
            currentTimerFloat = 3600f;
        }

        PvPManager.instance.currentTimer = (int)currentTimerFloat;
    }
}
