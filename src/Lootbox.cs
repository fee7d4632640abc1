/*
 * Handles a click on the reward chest after a fight. A fight at or past the stored progress grants
 * the configured lootboxes and advances progress. A repeat outside PvP shows the already-looted
 * notice, and a repeat in PvP rolls for one bonus lootbox. Every click then grants dust and
 * experience, fills the reward texts, opens the reward panel and destroys the chest.
 */
using UnityEngine;
using UnityEngine.UI;

public class Lootbox : MonoBehaviour
{
    public int lootboxAmount;
    public int dustAmount;
    public int experienceAmount;

    public Text lootboxText;
    public Text dustText;
    public Text expText;

    public GameObject lootNumber, lootAlreadyLooted, betterLuckNextTime;

    public void OnMouseDown()
    {
        // For example, enemyIndex 3 with progress 3 grants the reward and sets progress to 4, so a
        // later win against index 3 falls through to the branches below.
        if(Enemy.instance.enemyIndex >= Stats.instance.progress)
        {
            Stats.instance.progress = Enemy.instance.enemyIndex + 1;
            Loot.AddLootbox(lootboxAmount);

            lootNumber.SetActive(true);
            lootboxText.text = "+" + lootboxAmount;


            lootAlreadyLooted.SetActive(false);
            betterLuckNextTime.SetActive(false);
        }
        else if(!BattleManager.isPvP)
        {
            lootNumber.SetActive(false);
            betterLuckNextTime.SetActive(false);
            lootAlreadyLooted.SetActive(true);
        }
        else
        {
            System.Random rnd = new System.Random();
            // Next(1, 100) returns 1 to 99, so 90 to 99 win: 10 of 99 outcomes.
            int randomNumber = rnd.Next(1, 100);

            if (randomNumber >= 90)
            {
                Enemy.instance.lootboxReward = 1;
                Loot.AddLootbox(1);

                lootNumber.SetActive(true);
                lootboxText.text = "+1";


                lootAlreadyLooted.SetActive(false);
                betterLuckNextTime.SetActive(false);


            }
            else
            {
                lootNumber.SetActive(false);
                lootAlreadyLooted.SetActive(false);
                betterLuckNextTime.SetActive(true);

            }

        }

        PauseMenu.instance.rewardPanel.SetActive(true);

        Loot.AddDust(dustAmount);
        Stats.instance.currentExperience += experienceAmount;

        dustText.text = "+" + dustAmount;
        expText.text = "XP + " + experienceAmount;

        // Destroy takes effect at the end of the frame, so the sound and log below still run.
        Destroy(gameObject);

        AudioManager.instance.Play("Craft");
        Debug.Log("Lootbox clicked.");
    }
}
