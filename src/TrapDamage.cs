/*
 * Damages the player while they stay inside any collider tagged "Trap", and keeps a health bar and
 * label in sync with PlayerStats. A countdown in tickTime spaces the hits half a second apart. The
 * death path sets the controller's isAlive flag, which stops further damage, and it starts a short
 * slow-motion coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TrapDamage : MonoBehaviour
{

    public float tickTime;

    [Header("Health Bar")]
    public Image healthBar;
    public Text healthText;

    [Header("Mask")]
    public GameObject mask;

    // Update is called once per frame
    private void Update()
    {
        // The bar eases toward the health ratio each frame instead of jumping to it. Lerp by
        // deltaTime*10 closes about a sixth of the gap at 60 fps.
        healthBar.fillAmount = Mathf.Lerp(healthBar.fillAmount, PlayerStats.instance.currentHealth / PlayerStats.instance.totalHealth, Time.deltaTime * 10);
        healthText.text = PlayerStats.instance.currentHealth.ToString();

    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Trap" && PlayerStats.instance.isAlive == true)
        {

            tickTime -= Time.deltaTime;
            // Because leaving a trap resets tickTime to 0, the first stay after entering goes
            // negative at once, so the first hit comes immediately.
            if (tickTime <= 0)
            {

                // The cast applies to totalHealth before the division, so integer division gives
                // whole tenths: 100 gives 10 per tick and 95 gives 9.
                TakeDamage((int)PlayerStats.instance.totalHealth / 10);
                tickTime = .5f;

            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Trap")
        {
            tickTime = 0;
        }
    }


    public void TakeDamage(int _amount)
    {
        if (GauntletPlayerController.instance.isAlive == true)
        {
            PlayerStats.instance.TakeDamage(_amount,true);
            AudioManager.instance.Play("TrapHit");
            if (PlayerStats.instance.currentHealth <= 0)
            {
                Die();
            }
        }
            
        // Refreshes the label even when the player is dead, so it shows the last health value.
        healthText.text = PlayerStats.instance.currentHealth.ToString();

    }

    public void Die()
    {
        StartCoroutine(SlowMo());
        GauntletPlayerController.instance.isAlive = false;
        GauntletPlayerController.instance.anim.Play("Die");
        PauseMenu.instance.ShowDeathMenu();
        mask.SetActive(true);
        Debug.Log("You died.");
    }

    public IEnumerator SlowMo()
    {
        Time.timeScale = 0.2f;
        // Scales the physics step with time: 0.2 × 0.02 = 0.004 s. WaitForSeconds counts scaled
        // time, so the 0.5 s wait lasts about 2.5 real seconds.
        Time.fixedDeltaTime = Time.timeScale * 0.02f;
        yield return new WaitForSeconds(0.5f);
        Time.timeScale = 1f;
        Time.fixedDeltaTime = 0.02f;
    }
}
