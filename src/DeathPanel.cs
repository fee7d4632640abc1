/*
 * When the end-of-battle panel starts, it disables restart in PvP and records a Victory or Defeat
 * string in BattleManager, based on the player's remaining health.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeathPanel : MonoBehaviour
{
    public Button restartButton;

    void Start()
    {
        if (BattleManager.isPvP)
        {
            restartButton.interactable = false;

            // Health is read once, when the panel starts, and any value of zero or below counts as
            // Defeat.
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
}
