/*
 * Grades a finished battle by the player's remaining health into one, two or three stars, and
 * plays the matching star animation half a second later. For map battles it raises the stored star
 * count for the current enemy but never lowers it. For PvP battles it disables restart and writes
 * "Victory" or "Defeat" to BattleManager.pvpOutcome.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RewardPanel : MonoBehaviour
{
    public Animator rewardAnim;
    public Button restartButton;

    private void Start()
    {
        // Health left as a percentage: 50 or more earns three stars, 25 to 49 earns two, and under
        // 25 earns one.
        int rewardRemainingPercentHealth = (int)System.Math.Round((100 * PlayerStats.instance.currentHealth) / PlayerStats.instance.totalHealth);

        if(rewardRemainingPercentHealth >= 50)
        {
            StartCoroutine(PlayStarAnim("3Stars"));
            // Only map battles store stars, and only when the new grade beats the best so far, so
            // replaying never lowers a record.
            if (!BattleManager.isPvP && Stats.instance.mapStars[BattleManager.currentEnemyIndex] < 3)
            {
                Stats.instance.mapStars[BattleManager.currentEnemyIndex] = 3;
            }
        }
        else if (rewardRemainingPercentHealth >= 25 && rewardRemainingPercentHealth < 50)
        {
            StartCoroutine(PlayStarAnim("2Stars"));
            if (!BattleManager.isPvP && Stats.instance.mapStars[BattleManager.currentEnemyIndex] < 2)
            {
                Stats.instance.mapStars[BattleManager.currentEnemyIndex] = 2;
            }
        }
        else if (rewardRemainingPercentHealth < 25)
        {
            StartCoroutine(PlayStarAnim("1Star"));
            if (!BattleManager.isPvP && Stats.instance.mapStars[BattleManager.currentEnemyIndex] < 1)
            {
                Stats.instance.mapStars[BattleManager.currentEnemyIndex] = 1;
            }
        }

        if (BattleManager.isPvP)
        {
            restartButton.interactable = false;
            // The outcome depends only on whether health is above 0, not on the star grade.
            if (PlayerStats.instance.currentHealth > 0)
            {
                BattleManager.pvpOutcome = "Victory";
                Debug.Log(BattleManager.pvpEnemyStats[1]);
                Debug.Log(BattleManager.pvpOutcome);
            }
            else
            {
                BattleManager.pvpOutcome = "Defeat";
                Debug.Log(BattleManager.pvpEnemyStats[1]);
                Debug.Log(BattleManager.pvpOutcome);
            }
        }
        else
        {
            restartButton.interactable = true;
        }
    }

    public IEnumerator PlayStarAnim(string _stars)
    {
        // The half-second wait delays the star animation after the panel starts.
        yield return new WaitForSeconds(0.5f);
        rewardAnim.Play(_stars);
    }
}
