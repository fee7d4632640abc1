/*
 * Keeps one rewarded-video ad object from the Google Mobile Ads SDK for the whole game. Start
 * initializes the SDK, attaches every handler and requests the first ad. ShowRewardBasedAd plays
 * the ad only once it has loaded, and closing an ad requests the next one. Each completed view is
 * passed to PvPManager.instance.AdsWatchedIncrement, which counts progress toward the fight bonus.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake and kept across scene loads; PvPManager reaches ShowRewardBasedAd
    /// through it.
    /// </summary>
    public static AdManager instance;

    private RewardBasedVideoAd rewardBasedVideoAd;

    /// <summary>
    /// A duplicate is destroyed, so the ad's handlers are attached once.
    /// </summary>
    private void Awake()
    {
        if (instance != null)
        {
            Debug.Log("More than one instance of AdManager found!");
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {

        string appId = "YOUR_ADMOB_APP_ID";
        MobileAds.Initialize(appId);
        rewardBasedVideoAd = RewardBasedVideoAd.Instance;

        // Handlers are attached before the first LoadRewardBasedAd call, so the loaded or failed
        // event of that first request reaches them.
        rewardBasedVideoAd.OnAdClosed += HandleOnAdClosed;
        rewardBasedVideoAd.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        rewardBasedVideoAd.OnAdLeavingApplication += HandleOnAdLeavingApplication;
        rewardBasedVideoAd.OnAdLoaded += HandleOnAdLoaded;
        rewardBasedVideoAd.OnAdOpening += HandleOnAdOpening;
        rewardBasedVideoAd.OnAdRewarded += HandleOnAdRewarded;
        rewardBasedVideoAd.OnAdStarted += HandleOnAdStarted;

        LoadRewardBasedAd();
    }

    public void LoadRewardBasedAd()
    {
        string realAdId = "YOUR_REWARDED_AD_UNIT_ID";
        rewardBasedVideoAd.LoadAd(new AdRequest.Builder().Build(), realAdId);
    }

    public void ShowRewardBasedAd()
    {
        // When no ad is loaded the call only logs and starts no new request, so a later attempt
        // depends on the load begun in Start or after the last close.
        if (rewardBasedVideoAd.IsLoaded())
        {
            rewardBasedVideoAd.Show();
        }
        else
        {
            Debug.Log("Ad not loaded yet.");
        }
    }

    public void HandleOnAdLoaded(object sender, System.EventArgs args)
    {
        Debug.Log("Ad was loaded...");
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("Ad failed to load...");
    }

    public void HandleOnAdOpening(object sender, System.EventArgs args)
    {
        Debug.Log("Ad opening....");
    }

    public void HandleOnAdStarted(object sender, System.EventArgs args)
    {
        Debug.Log("Ad started...");
    }

    public void HandleOnAdClosed(object sender, System.EventArgs args)
    {
        Debug.Log("Ad closed...");
        // Requesting a new ad as soon as one closes lets the next ShowRewardBasedAd call find one
        // already loaded.
        LoadRewardBasedAd();
    }

    public void HandleOnAdRewarded(object sender, Reward args)
    {
        Debug.Log("User rewarded...");
        // Needs a PvPManager instance in the current scene, because the reward is counted there
        // and not here.
        PvPManager.instance.AdsWatchedIncrement();
    }

    public void HandleOnAdLeavingApplication(object sender, System.EventArgs args)
    {
        Debug.Log("Ad leaving application...");
    }
}
