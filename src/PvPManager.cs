/*
 * Runs the arena screen. It keeps the count of fights left, turns time spent away into regenerated
 * fights, passes the chosen opponent's stat strings to BattleManager before loading the battle
 * scene, and fills the match history, rank badge and leaderboard texts. It also runs the ad bonus:
 * each completed ad from AdManager raises adsWatchedProgress, three of them unlock a claim of five
 * fights, and the claim starts a three-hour cooldown saved to PlayerPrefs under keys prefixed with
 * GameManager.currentCharacterSlot. Timer.instance holds the running countdown, and currentTimer
 * and totalSecondsBetweenSessions are not assigned in this class, so they must be filled in before
 * SetFightsLeftInfo runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PvPManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; AdManager and other scripts reach this manager through it.
    /// </summary>
    public static PvPManager instance;

    [Header("Fights Left Info")]
    public double totalSecondsBetweenSessions;
    public double totalSecondsSinceLastFightIncrement;
    public int fightsLeft;
    public Text fightsLeftText;
    /// <summary>
    /// Seconds left until the next fight regenerates, read as 0 to 3600; Update displays it, and
    /// SetFightsLeftInfo and SetSecondsUntilFullFights read it.
    /// </summary>
    public int currentTimer;
    public Text currentTimerText;
    public int secondsUntilFullFights;

    [Header("Opponent DB StringArrays")]
    public string[] option1StringArray;
    public string[] option2StringArray;
    public string[] option3StringArray;
    public string[] option4StringArray;

    [Header("FightOption Declarations")]
    public FightOption option1;
    public FightOption option2;
    public FightOption option3;
    public FightOption option4;

    [Header("Arena Stats")]
    public int totalWins;
    public int totalLoses;
    public Text totalWinsText;
    public Text totalLosesText;
    public Text rankText;

    [Header("Badges")]
    public Image badgeRenderer;
    public Sprite rank1;
    public Sprite rank2;
    public Sprite rank3;
    public Sprite rank4;
    public Sprite rank5;
    public Sprite rank6;
    public Sprite rank7;

    [Header("Match History Info")]
    public string fight1OpponentName;
    /// <summary>
    /// An opponent name of "0" marks an empty history slot; an outcome of "Victory" picks the green
    /// box and any other outcome picks red.
    /// </summary>
    public string fight2OpponentName;
    public string fight3OpponentName;
    public string fight4OpponentName;
    public string fight5OpponentName;
    public string fight6OpponentName;
    public string fight1Outcome;
    public string fight2Outcome;
    public string fight3Outcome;
    public string fight4Outcome;
    public string fight5Outcome;
    public string fight6Outcome;
    public Text fight1Text;
    public Text fight2Text;
    public Text fight3Text;
    public Text fight4Text;
    public Text fight5Text;
    public Text fight6Text;
    public Text outcome1Text;
    public Text outcome2Text;
    public Text outcome3Text;
    public Text outcome4Text;
    public Text outcome5Text;
    public Text outcome6Text;
    public Image outcome1Box;
    public Image outcome2Box;
    public Image outcome3Box;
    public Image outcome4Box;
    public Image outcome5Box;
    public Image outcome6Box;
    public Sprite greenSprite;
    public Sprite redSprite;
    public Sprite brownSprite;

    [Header("Leaderboards")]
    public string[] leaderboardsData;
    public Text top1Name;
    public Text top2Name;
    public Text top3Name;
    public Text top4Name;
    public Text top5Name;
    public Text top6Name;
    public Text top1Wins;
    public Text top2Wins;
    public Text top3Wins;
    public Text top4Wins;
    public Text top5Wins;
    public Text top6Wins;
    public Text rich1Name;
    public Text rich2Name;
    public Text rich3Name;
    public Text rich4Name;
    public Text rich5Name;
    public Text rich6Name;
    public Text rich1Crystals;
    public Text rich2Crystals;
    public Text rich3Crystals;
    public Text rich4Crystals;
    public Text rich5Crystals;
    public Text rich6Crystals;

    [Header("Video Ad Info")]
    public Button watchAdButton;
    public Text watchAdButtonText;
    /// <summary>
    /// Seconds left before the ad bonus is available again; Update counts it down and SaveAdTimers
    /// persists it.
    /// </summary>
    public float adCooldown;
    public bool adInCooldown;
    /// <summary>
    /// Ads completed toward the next claim, from 0 to 3; ClaimAdFights resets it to 0.
    /// </summary>
    public int adsWatchedProgress;
    public Image adProgress;
    public Text adProgressText;

    private void Awake()
    {
        if (instance != null)
        {
            // A second instance only logs and returns: it is not destroyed, and instance keeps
            // pointing at the first one.
            Debug.Log("More than one instance of PvPManager found!");
            return;
        }

        instance = this;
    }

    void Update()
    {
        fightsLeftText.text = "Fights left: " + fightsLeft;
        TimeSpan t = TimeSpan.FromSeconds(currentTimer);
        // Seconds are split into minutes and seconds without padding; for example, 125 shows "Next
        // in: 2:5".
        currentTimerText.text = "Next in: " + t.Minutes + ":" + t.Seconds;

        if (adCooldown > 0f)
        {
            // Unscaled time keeps the cooldown running even while Time.timeScale is 0.
            // adInCooldown is worked out again from adCooldown every frame, so setting adCooldown
            // alone starts or ends the cooldown.
            adCooldown -= Time.unscaledDeltaTime;
            adInCooldown = true;
        }
        else
        {
            adInCooldown = false;
        }

        if (adInCooldown)
        {
            // The button states are checked in order: a cooldown disables it, fewer than three ads
            // offers another ad, and three ads offers the claim, which ShowRewardedAd sends to
            // ClaimAdFights.
            TimeSpan time = TimeSpan.FromSeconds(adCooldown);
            watchAdButtonText.text = "Fight bonus in\n<color=green>" + time.Hours + ":" + time.Minutes + ":" + time.Seconds + "</color>";
            watchAdButton.interactable = false;
        }
        else if (adsWatchedProgress < 3)
        {
            watchAdButtonText.text = "Watch ad for\n<color=green>+5 fights</color>";
            watchAdButton.interactable = true;
        }
        else
        {
            watchAdButtonText.text = "<color=green>Claim fights!</color>";
            watchAdButton.interactable = true;
        }
    }

    public void AdsWatchedIncrement()
    {
        adsWatchedProgress++;
        // Dividing by 3f gives a fractional fill; for example, 2 ads gives about 0.667, where
        // integer division would give 0.
        adProgress.fillAmount = adsWatchedProgress / 3f;
        adProgressText.text = adsWatchedProgress + "/3";
        // Saved at once, so a completed ad is kept even if the game closes before the claim.
        SaveAdTimers();
    }

    public void ShowRewardedAd()
    {
        if (adsWatchedProgress < 3)
        {
            AdManager.instance.ShowRewardBasedAd();
        }
        else
        {
            ClaimAdFights();
        }
    }

    public void ClaimAdFights()
    {
        // Five separate calls let each one pass through the cap of 10 in FightsLeftIncrement; for
        // example, 8 fights left ends at 10, not 13.
        FightsLeftIncrement();
        FightsLeftIncrement();
        FightsLeftIncrement();
        FightsLeftIncrement();
        FightsLeftIncrement();
        adCooldown = 10800; //3 hour cooldown (3 hours * 3600)
        adsWatchedProgress = 0;
        // The time stamp written by SaveAdTimers lets LoadAdTimers take away the time spent
        // offline from this cooldown.
        SaveAdTimers();
        AudioManager.instance.Play("Craft");
    }

    public void SaveAdTimers()
    {
        DateTime dt = System.DateTime.Now;
        // Local time, written as six numbers joined by dots in the order LoadAdTimers splits and
        // parses them back.
        string playerCurrentDateTime = dt.Year + "." + dt.Month + "." + dt.Day + "." + dt.Hour + "." + dt.Minute + "." + dt.Second;
        PlayerPrefs.SetString(GameManager.currentCharacterSlot + "datetime", playerCurrentDateTime);
        PlayerPrefs.SetFloat(GameManager.currentCharacterSlot + "adtimer", adCooldown);
        PlayerPrefs.SetInt(GameManager.currentCharacterSlot + "adprogress", adsWatchedProgress);
    }

    public void LoadAdTimers()
    {
        // With no saved time stamp, adCooldown keeps its current value.
        if (PlayerPrefs.HasKey(GameManager.currentCharacterSlot + "datetime"))
        {
            string playerSavedDateTime = PlayerPrefs.GetString(GameManager.currentCharacterSlot + "datetime");

            string[] playerSavedDateTimeArray = playerSavedDateTime.Split('.');

            DateTime playerSavedTimeToLoad = new DateTime(Convert.ToInt32(playerSavedDateTimeArray[0]), Convert.ToInt32(playerSavedDateTimeArray[1]), Convert.ToInt32(playerSavedDateTimeArray[2]), Convert.ToInt32(playerSavedDateTimeArray[3]), Convert.ToInt32(playerSavedDateTimeArray[4]), Convert.ToInt32(playerSavedDateTimeArray[5]));

            TimeSpan playerPlaytimeDifference = System.DateTime.Now.Subtract(playerSavedTimeToLoad);

            // Being away for three hours or more ends the cooldown, since ClaimAdFights never sets
            // more than 10800 seconds. Otherwise the saved cooldown loses the seconds spent away
            // and is clamped at 0; for example, 7200 saved and 1800 seconds away leaves 5400.
            if (playerPlaytimeDifference.TotalSeconds >= 10800) //3 hour cooldown (3 hours * 3600)
            {
                adCooldown = 0;
            }
            else if (PlayerPrefs.HasKey(GameManager.currentCharacterSlot + "adtimer"))
            {
                float tempAdCooldown = PlayerPrefs.GetFloat(GameManager.currentCharacterSlot + "adtimer") - (float)playerPlaytimeDifference.TotalSeconds;
                if (tempAdCooldown < 0)
                {
                    adCooldown = 0;
                }
                else
                {
                    adCooldown = tempAdCooldown;
                }
            }
            else
            {
                adCooldown = 0;
            }
        }

        if (PlayerPrefs.HasKey(GameManager.currentCharacterSlot + "adprogress"))
        {
            // The progress bar and its label are restored along with the count.
            adsWatchedProgress = PlayerPrefs.GetInt(GameManager.currentCharacterSlot + "adprogress");
            adProgress.fillAmount = adsWatchedProgress / 3f;
            adProgressText.text = adsWatchedProgress + "/3";
        }
        else
        {
            adsWatchedProgress = 0;
            adProgress.fillAmount = 0f;
            adProgressText.text = "0/3";
        }

        Debug.Log("adCooldown: " + adCooldown);
        Debug.Log("pp adprogress: " + adsWatchedProgress);
    }

    public void StartPvP(int _optionIndex)
    {
        // A fight needs both a fight left and an equipped weapon; the branches below report a
        // missing fight first, then a missing weapon.
        if (fightsLeft > 0 && Inventory.instance.equippedWeapon != null)
        {
            fightsLeft = fightsLeft - 1;

            // Starting from 6 fights leaves 5, and the countdown is then reset to a full hour.
            if (fightsLeft == 5)
            {
                Timer.instance.currentTimerFloat = 3600f;
            }

            fightsLeftText.text = "Fights left: " + fightsLeft;

            BattleManager.isPvP = true;
            // Only indices 1 to 4 choose an opponent; any other value leaves pvpEnemyStats as it
            // was.
            switch (_optionIndex)
            {
                case 1:
                    BattleManager.pvpEnemyStats = option1StringArray;
                    break;
                case 2:
                    BattleManager.pvpEnemyStats = option2StringArray;
                    break;
                case 3:
                    BattleManager.pvpEnemyStats = option3StringArray;
                    break;
                case 4:
                    BattleManager.pvpEnemyStats = option4StringArray;
                    break;
            }

            // Saves through UserAuthentication and then loads the scene named "5. Battle".
            UserAuthentication.instance.DBSaveAndChangeScene(GameManager.currentCharacterSlot, "5. Battle");
        }
        else if (fightsLeft <= 0)
        {
            HomeManager.instance.ShowErrorPanel("No more fights left.");
        }
        else if (Inventory.instance.equippedWeapon == null)
        {
            HomeManager.instance.ShowErrorPanel("You need a weapon before you can fight in the arena.");
        }

        // The click sound plays on every press, including the two error cases.
        AudioManager.instance.Play("Click1");
    }

    public void SetFightsLeftInfo()
    {
        // Seconds since the last regenerated fight: time away plus the part of the hour already
        // counted down. For example, 5000 seconds away with currentTimer at 1200 gives 5000 + 2400
        // = 7400.
        totalSecondsSinceLastFightIncrement = totalSecondsBetweenSessions + (3600 - currentTimer);

        // Regeneration applies only below 5 fights; a count raised above 5 by bonuses is left
        // alone.
        if (fightsLeft < 5)
        {
            if (totalSecondsSinceLastFightIncrement < 3600)
            {
                // Less than an hour has passed, so the countdown only drops by the time away; for
                // example, 1200 left and 500 away leaves 700.
                Timer.instance.currentTimerFloat = currentTimer - (int)totalSecondsBetweenSessions;
            }
            else if (totalSecondsSinceLastFightIncrement >= 3600 && totalSecondsSinceLastFightIncrement < 7200)
            {
                // Each whole hour passed adds one fight, and the new countdown is the time left to
                // the next whole hour. With 7400 seconds passed, two fights are added and the
                // timer becomes 10800 − 7400 = 3400.
                fightsLeft = fightsLeft + 1;
                Timer.instance.currentTimerFloat = 7200 - (int)totalSecondsSinceLastFightIncrement;
            }
            else if (totalSecondsSinceLastFightIncrement >= 7200 && totalSecondsSinceLastFightIncrement < 10800)
            {
                fightsLeft = fightsLeft + 2;
                Timer.instance.currentTimerFloat = 10800 - (int)totalSecondsSinceLastFightIncrement;
            }
            else if (totalSecondsSinceLastFightIncrement >= 10800 && totalSecondsSinceLastFightIncrement < 14400)
            {
                fightsLeft = fightsLeft + 3;
                Timer.instance.currentTimerFloat = 14400 - (int)totalSecondsSinceLastFightIncrement;
            }
            else if (totalSecondsSinceLastFightIncrement >= 14400 && totalSecondsSinceLastFightIncrement < 18000)
            {
                fightsLeft = fightsLeft + 4;
                Timer.instance.currentTimerFloat = 18000 - (int)totalSecondsSinceLastFightIncrement;
            }
            else if (totalSecondsSinceLastFightIncrement >= 18000)
            {
                // Five hours or more adds all five fights and sets the countdown to 0.
                fightsLeft = fightsLeft + 5;
                Timer.instance.currentTimerFloat = 0;
            }

            if (fightsLeft > 5)
            {
                // The band additions can overshoot; for example, 3 fights plus 4 gives 7, which is
                // cut to 5.
                fightsLeft = 5;
            }
        }

        // The history and rank are refreshed whether or not any fights were regenerated.
        UpdateMatchHistory();
    }

    public void UpdateMatchHistory()
    {
        //Set Fight1 MatchHistory
        if (fight1OpponentName != "0")
        {
            // The same pattern repeats for slots 1 to 6: a filled slot shows the name and outcome,
            // and a name of "0" clears both texts and shows the brown box.
            fight1Text.text = fight1OpponentName;
            outcome1Text.text = fight1Outcome;
            if (fight1Outcome == "Victory")
            {
                outcome1Box.sprite = greenSprite;
            }
            else
            {
                outcome1Box.sprite = redSprite;
            }
        }
        else
        {
            fight1Text.text = string.Empty;
            outcome1Text.text = string.Empty;
            outcome1Box.sprite = brownSprite;
        }

        //Set Fight2 MatchHistory
        if (fight2OpponentName != "0")
        {
            fight2Text.text = fight2OpponentName;
            outcome2Text.text = fight2Outcome;
            if (fight2Outcome == "Victory")
            {
                outcome2Box.sprite = greenSprite;
            }
            else
            {
                outcome2Box.sprite = redSprite;
            }
        }
        else
        {
            fight2Text.text = string.Empty;
            outcome2Text.text = string.Empty;
            outcome2Box.sprite = brownSprite;
        }

        //Set Fight3 MatchHistory
        if (fight3OpponentName != "0")
        {
            fight3Text.text = fight3OpponentName;
            outcome3Text.text = fight3Outcome;
            if (fight3Outcome == "Victory")
            {
                outcome3Box.sprite = greenSprite;
            }
            else
            {
                outcome3Box.sprite = redSprite;
            }
        }
        else
        {
            fight3Text.text = string.Empty;
            outcome3Text.text = string.Empty;
            outcome3Box.sprite = brownSprite;
        }

        //Set Fight4 MatchHistory
        if (fight4OpponentName != "0")
        {
            fight4Text.text = fight4OpponentName;
            outcome4Text.text = fight4Outcome;
            if (fight4Outcome == "Victory")
            {
                outcome4Box.sprite = greenSprite;
            }
            else
            {
                outcome4Box.sprite = redSprite;
            }
        }
        else
        {
            fight4Text.text = string.Empty;
            outcome4Text.text = string.Empty;
            outcome4Box.sprite = brownSprite;
        }

        //Set Fight5 MatchHistory
        if (fight5OpponentName != "0")
        {
            fight5Text.text = fight5OpponentName;
            outcome5Text.text = fight5Outcome;
            if (fight5Outcome == "Victory")
            {
                outcome5Box.sprite = greenSprite;
            }
            else
            {
                outcome5Box.sprite = redSprite;
            }
        }
        else
        {
            fight5Text.text = string.Empty;
            outcome5Text.text = string.Empty;
            outcome5Box.sprite = brownSprite;
        }

        //Set Fight6 MatchHistory
        if (fight6OpponentName != "0")
        {
            fight6Text.text = fight6OpponentName;
            outcome6Text.text = fight6Outcome;
            if (fight6Outcome == "Victory")
            {
                outcome6Box.sprite = greenSprite;
            }
            else
            {
                outcome6Box.sprite = redSprite;
            }
        }
        else
        {
            fight6Text.text = string.Empty;
            outcome6Text.text = string.Empty;
            outcome6Box.sprite = brownSprite;
        }

        //Set Wins and Losses
        totalWinsText.text = totalWins.ToString();
        totalLosesText.text = totalLoses.ToString();

        //Set Rank;
        if (totalWins < 10)
        {
            // Rank bands step up by totalWins: 10, 25, 50, 100, 150 and 200 start a new rank. For
            // example, 60 wins gives "Brute", and 200 or more gives "Warlord".
            rankText.text = "Rookie";
            badgeRenderer.sprite = rank1;
        }
        else if (totalWins >= 10 && totalWins < 25)
        {
            rankText.text = "Scout";
            badgeRenderer.sprite = rank2;
        }
        else if (totalWins >= 25 && totalWins < 50)
        {
            rankText.text = "Grunt";
            badgeRenderer.sprite = rank3;
        }
        else if (totalWins >= 50 && totalWins < 100)
        {
            rankText.text = "Brute";
            badgeRenderer.sprite = rank4;
        }
        else if (totalWins >= 100 && totalWins < 150)
        {
            rankText.text = "General";
            badgeRenderer.sprite = rank5;
        }
        else if (totalWins >= 150 && totalWins < 200)
        {
            rankText.text = "Champion";
            badgeRenderer.sprite = rank6;
        }
        else
        {
            rankText.text = "Warlord";
            badgeRenderer.sprite = rank7;
        }
    }

    public void UpdateLeaderboards()
    {
        //[0]Name|[1]Wins|[2]Name|[3]Wins|[4]Name|[5]Wins|[6]Name|[7]Wins|[8]Name|[9]Wins|[10]Name|[11]Wins
        //[12]Name|[13]Crystals|[14]Name|[15]Crystals|[16]Name|[17]Crystals|[18]Name|[19]Crystals|[20]Name|[21]Crystals|[22]Name|[23]Crystals

        top1Name.text = leaderboardsData[0];
        // Fixed indices from 0 to 23 are read, so an array with fewer than 24 entries throws
        // IndexOutOfRangeException.
        top1Wins.text = leaderboardsData[1] + " Wins";
        top2Name.text = leaderboardsData[2];
        top2Wins.text = leaderboardsData[3] + " Wins";
        top3Name.text = leaderboardsData[4];
        top3Wins.text = leaderboardsData[5] + " Wins";
        top4Name.text = leaderboardsData[6];
        top4Wins.text = leaderboardsData[7] + " Wins";
        top5Name.text = leaderboardsData[8];
        top5Wins.text = leaderboardsData[9] + " Wins";
        top6Name.text = leaderboardsData[10];
        top6Wins.text = leaderboardsData[11] + " Wins";
        rich1Name.text = leaderboardsData[12];
        rich1Crystals.text = leaderboardsData[13];
        rich2Name.text = leaderboardsData[14];
        rich2Crystals.text = leaderboardsData[15];
        rich3Name.text = leaderboardsData[16];
        rich3Crystals.text = leaderboardsData[17];
        rich4Name.text = leaderboardsData[18];
        rich4Crystals.text = leaderboardsData[19];
        rich5Name.text = leaderboardsData[20];
        rich5Crystals.text = leaderboardsData[21];
        rich6Name.text = leaderboardsData[22];
        rich6Crystals.text = leaderboardsData[23];
    }

    public void UpdateFightOptions()
    {
        // Each FightOption refreshes itself; this method only passes the call on to all four.
        option1.UpdateDummy();
        option2.UpdateDummy();
        option3.UpdateDummy();
        option4.UpdateDummy();
    }

    public void SetSecondsUntilFullFights()
    {
        int timerCalc;
        int hourCalc;

        // A timer of exactly 3600 means no partial hour is under way. Each fight below 4 then adds
        // a full hour; for example, 2 fights with 1500 seconds on the timer gives 1500 + 2 × 3600
        // = 8700.
        if (currentTimer == 3600)
        {
            timerCalc = 0;
        }
        else
        {
            timerCalc = currentTimer;
        }

        if (fightsLeft >= 4)
        {
            hourCalc = 0;
        }
        else
        {
            hourCalc = 4 - fightsLeft;
        }

        secondsUntilFullFights = timerCalc + (hourCalc * 3600);
    }

    public void TimerDecrementBy5()
    {
        // Takes 300 seconds (5 minutes) off the shared countdown, and TimerDecrementBy1 takes 60;
        // neither sets a lower bound.
        Timer.instance.currentTimerFloat = Timer.instance.currentTimerFloat - 300;
    }

    public void TimerDecrementBy1()
    {
        Timer.instance.currentTimerFloat = Timer.instance.currentTimerFloat - 60;
    }

    public void FightsLeftIncrement()
    {
        // Manual increments stop at 10, above the cap of 5 that SetFightsLeftInfo applies to
        // regenerated fights.
        if (fightsLeft < 10)
        {
            fightsLeft = fightsLeft + 1;
        }
    }

    public void FightsLeftDecrement()
    {
        // Stops at 0.
        if (fightsLeft > 0)
        {
            fightsLeft = fightsLeft - 1;
        }
    }
}
