/*
 * Drives the player's side of a battle. Start copies up to four equipped abilities and the potion
 * into the skill slots and icons, and shows the player's motto as chat text. Update advances each
 * slot's cooldown timer, enables a button only once the timer passes the ability's base cooldown
 * and its weapon requirement is met, and eases the health bar. The UseAbility methods fire an
 * effect and reset the timer; DoDamage forwards hits to Enemy.instance; Die, the stun coroutine
 * and SlowMo change PlayerStats.instance.canAttack and the time scale. Shared state lives in
 * PlayerStats.instance, EquippedAbilities and Inventory.instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    public static Player instance;

    [Header("Basic")]
    public Image healthBar;

    public Text healthText;
    public Image enemyHealthbar;
    public Text enemyHealthText;

    public Animator anim;
    public Animator potionAnim;

    [Header("Chat")]
    public GameObject playerChatText;

    public string playerChat;

    [Header("Skill 1")]
    public Ability skill1;

    /// <summary>
    /// Seconds since this skill was last used. It starts at 0, so every equipped skill begins the
    /// battle on full cooldown.
    /// </summary>
    private float skill1CurrentCooldown;
    public Image skill1icon;

    [Header("Skill 2")]
    public Ability skill2;

    private float skill2CurrentCooldown;
    public Image skill2icon;

    [Header("Skill 3")]
    public Ability skill3;

    private float skill3CurrentCooldown;
    public Image skill3icon;

    [Header("Skill 4")]
    public Ability skill4;

    private float skill4CurrentCooldown;
    public Image skill4icon;

    [Header("Potion")]
    public Image potionIcon;

    [Header("Buttons")]
    public Button skill1Button;

    public Button skill2Button;
    public Button skill3Button;
    public Button skill4Button;
    public Button potionButton;

    [Header("Button CD Images")]
    public Image skill1CooldownImage;

    public Image skill2CooldownImage;
    public Image skill3CooldownImage;
    public Image skill4CooldownImage;
    public Image potionCooldownImage;

    [Header("Mask")]
    public GameObject mask;

    [Header("Stun Stuffs")]
    public GameObject stunPrefab;
    /// <summary>
    /// Number of stuns currently active on the player.
    /// </summary>
    private int stuns;

    void Awake()
    {
        // A second instance logs a message and leaves the first one as the static reference.
        if (instance != null)
        {
            Debug.Log("More than one instance of Player found!");
            return;
        }

        instance = this;
    }

    void Start()
    {
        // Set directly once so the bar starts at the current ratio; Update then eases it from
        // there.
        healthBar.fillAmount = PlayerStats.instance.currentHealth / PlayerStats.instance.totalHealth;

        if (EquippedAbilities.equippedAbility1 != null)
        {
            skill1 = EquippedAbilities.equippedAbility1;
            skill1icon.sprite = skill1.skill.icon;
        }
        else
        {
            // An empty slot leaves the skill null, which keeps its button disabled in Update.
            skill1 = null;
        }

        if (EquippedAbilities.equippedAbility2 != null)
        {
            skill2 = EquippedAbilities.equippedAbility2;
            skill2icon.sprite = skill2.skill.icon;
        }
        else
        {
            skill2 = null;
        }

        if (EquippedAbilities.equippedAbility3 != null)
        {
            skill3 = EquippedAbilities.equippedAbility3;
            skill3icon.sprite = skill3.skill.icon;
        }
        else
        {
            skill3 = null;
        }

        if (EquippedAbilities.equippedAbility4 != null)
        {
            skill4 = EquippedAbilities.equippedAbility4;
            skill4icon.sprite = skill4.skill.icon;
        }
        else
        {
            skill4 = null;
        }

        if (EquippedAbilities.equippedPotion != null)
        {
            potionIcon.sprite = EquippedAbilities.equippedPotion.icon;
        }
        else
        {
            // Unlike the skill slots, this clears the Image reference itself rather than its
            // sprite.
            potionIcon = null;
        }

        // The player's chat line is the motto stored in PlayerStats.
        playerChat = PlayerStats.instance.motto;
        playerChatText = GameObject.Find("Main Camera/Canvas 2/PlayerChat/Text");
        playerChatText.GetComponent<Text>().text = playerChat;
    }

    void Update()
    {
        // && binds tighter than ||, so this reads as: the slot is filled and either its
        // requirement is "no" or it equals the equipped weapon's subtype. For example, a "Range"
        // skill is usable only with a ranged weapon. When the requirement is not "no", the
        // equipped weapon must exist.
        if (skill1 != null && skill1.requirement == "no" || skill1 != null && skill1.requirement == Inventory.instance.equippedWeapon.itemSubtype)
        {
            // Check if skill is on cooldown
            if (skill1CurrentCooldown <= skill1.baseCooldown)
            {
                // The timer grows only while it is at or below baseCooldown, so it stops just past
                // that value and the button turns on the next frame.
                skill1CurrentCooldown += Time.deltaTime;
                skill1Button.interactable = false;
            }
            else
            {
                skill1Button.interactable = true;
            }

            // Update cooldown of skill
            skill1CooldownImage.fillAmount = 1 - skill1CurrentCooldown / skill1.baseCooldown;
        }
        else
        {
            // An empty slot, or one whose requirement fails, stays disabled and its timer pauses.
            skill1Button.interactable = false;
        }

        // Same gate and timer as slot 1, applied to slot 2.
        if (skill2 != null && skill2.requirement == "no" || skill2 != null && skill2.requirement == Inventory.instance.equippedWeapon.itemSubtype)
        {
            // Check if skill is on cooldown
            if (skill2CurrentCooldown <= skill2.baseCooldown)
            {
                skill2CurrentCooldown += Time.deltaTime;
                skill2Button.interactable = false;
            }
            else
            {
                skill2Button.interactable = true;
            }

            // Update cooldown of skill
            skill2CooldownImage.fillAmount = 1 - skill2CurrentCooldown / skill2.baseCooldown;
        }
        else
        {
            skill2Button.interactable = false;
        }

        // Same gate and timer as slot 1, applied to slot 3.
        if (skill3 != null && skill3.requirement == "no" || skill3 != null && skill3.requirement == Inventory.instance.equippedWeapon.itemSubtype)
        {
            // Check if skill is on cooldown
            if (skill3CurrentCooldown <= skill3.baseCooldown)
            {
                skill3CurrentCooldown += Time.deltaTime;
                skill3Button.interactable = false;
            }
            else
            {
                skill3Button.interactable = true;
            }

            // Update cooldown of skill
            skill3CooldownImage.fillAmount = 1 - skill3CurrentCooldown / skill3.baseCooldown;
        }
        else
        {
            skill3Button.interactable = false;
        }

        // Same gate and timer as slot 1, applied to slot 4.
        if (skill4 != null && skill4.requirement == "no" || skill4 != null && skill4.requirement == Inventory.instance.equippedWeapon.itemSubtype)
        {
            // Check if skill is on cooldown
            if (skill4CurrentCooldown <= skill4.baseCooldown)
            {
                skill4CurrentCooldown += Time.deltaTime;
                skill4Button.interactable = false;
            }
            else
            {
                skill4Button.interactable = true;
            }

            // Update cooldown of skill
            skill4CooldownImage.fillAmount = 1 - skill4CurrentCooldown / skill4.baseCooldown;
        }
        else
        {
            skill4Button.interactable = false;
        }

        // Uses the same easing as the enemy bar, about 17 percent of the remaining gap per frame
        // at 60 fps.
        healthBar.fillAmount = Mathf.Lerp(healthBar.fillAmount,PlayerStats.instance.currentHealth / PlayerStats.instance.totalHealth, Time.deltaTime * 10.0f);
        healthText.text = PlayerStats.instance.currentHealth.ToString();
    }

    // Use skill 1
    public void UseAbility1()
    {
        // Fires only once the timer has passed baseCooldown and the player is not stunned, then
        // resets the timer to 0. An animation value other than the three listed plays no trigger.
        if (skill1 != null && skill1CurrentCooldown >= skill1.baseCooldown && PlayerStats.instance.canAttack)
        {
            skill1.skill.Effect();
            skill1CurrentCooldown = 0;

            switch (skill1.animation)
            {
                case "cast":
                    anim.SetTrigger("CastTrigger");
                    break;
                case "shoot":
                    anim.SetTrigger("PowerShootTrigger");
                    break;
                case "swing":
                    anim.SetTrigger("PowerSwingTrigger");
                    break;
            }
        }
    }

    // Use skill 2
    public void UseAbility2()
    {
        // Same flow as UseAbility1, for slot 2.
        if (skill2 != null && skill2CurrentCooldown >= skill2.baseCooldown && PlayerStats.instance.canAttack)
        {
            skill2.skill.Effect();
            skill2CurrentCooldown = 0;

            switch (skill2.animation)
            {
                case "cast":
                    anim.SetTrigger("CastTrigger");
                    break;
                case "shoot":
                    anim.SetTrigger("PowerShootTrigger");
                    break;
                case "swing":
                    anim.SetTrigger("PowerSwingTrigger");
                    break;
            }
        }
    }

    // Use skill 3
    public void UseAbility3()
    {
        // Same flow as UseAbility1, for slot 3.
        if (skill3 != null && skill3CurrentCooldown >= skill3.baseCooldown && PlayerStats.instance.canAttack)
        {
            skill3.skill.Effect();
            skill3CurrentCooldown = 0;

            switch (skill3.animation)
            {
                case "cast":
                    anim.SetTrigger("CastTrigger");
                    break;
                case "shoot":
                    anim.SetTrigger("PowerShootTrigger");
                    break;
                case "swing":
                    anim.SetTrigger("PowerSwingTrigger");
                    break;
            }
        }
    }

    // Use skill 4
    public void UseAbility4()
    {
        // Same flow as UseAbility1, for slot 4.
        if (skill4 != null && skill4CurrentCooldown >= skill4.baseCooldown && PlayerStats.instance.canAttack)
        {
            skill4.skill.Effect();
            skill4CurrentCooldown = 0;

            switch (skill4.animation)
            {
                case "cast":
                    anim.SetTrigger("CastTrigger");
                    break;
                case "shoot":
                    anim.SetTrigger("PowerShootTrigger");
                    break;
                case "swing":
                    anim.SetTrigger("PowerSwingTrigger");
                    break;
            }
        }
    }

    public void UsePotion()
    {
        // Heals by the potion's restorationPower, shows the cooldown overlay and disables the
        // button; this class never turns the button back on.
        if (EquippedAbilities.equippedPotion != null)
        {
            PlayerStats.instance.HealPlayer(EquippedAbilities.equippedPotion.restorationPower);
            AudioManager.instance.Play("Potion");
            potionCooldownImage.enabled = true;
            potionButton.interactable = false;
            potionAnim.Play("PotionUse");
        }
    }

    // Do damage to enemy
    public void DoDamage(int _amount, bool _isTrueDamage)
    {
        // Damage goes to Enemy.instance, passing along whether it is true damage.
        Enemy.instance.TakeDamage(_amount, _isTrueDamage);
        Debug.Log("Player did " + _amount + " damage to Enemy.");
    }

    public void Die()
    {
        // Stops the enemy's attacks and, with canDie false, keeps the enemy from dying after the
        // player has fallen.
        Enemy.instance.canAttack = false;
        Enemy.instance.canDie = false;

        StartCoroutine(SlowMo());

        anim.Play("DieInBattle");

        PauseMenu.instance.ShowDeathMenu();

        mask.SetActive(true);
        
        Debug.Log("You died.");
    }

    // Player stunned
    public void StunPlayer(float _duration)
    {
        // Each call runs its own coroutine; overlapping stuns are counted.
        StartCoroutine(StunPlayerCoroutine(_duration));
    }

    // Player stunned coroutine
    public IEnumerator StunPlayerCoroutine(float _duration)
    {
        stuns++;
        PlayerStats.instance.canAttack = false;

        // The stun visual sits at (-420, 60), the mirror of the enemy's (420, 60).
        GameObject stun = Instantiate(stunPrefab, new Vector2(-420, 60), Quaternion.identity);
        AudioManager.instance.Play("Stun");
        stun.GetComponent<Stun>().duration = _duration;

        yield return new WaitForSeconds(_duration);
        // Overlapping stuns end when the last one does.
        if (--stuns == 0)
        {
            PlayerStats.instance.canAttack = true;
        }
    }

    public IEnumerator SlowMo()
    {
        // fixedDeltaTime is scaled along with timeScale so physics steps per real second stay the
        // same: 0.2 × 0.02 = 0.004.
        Time.timeScale = 0.2f;
        Time.fixedDeltaTime = Time.timeScale * 0.02f;

        // WaitForSeconds runs on scaled time, so 0.5 s at a time scale of 0.2 lasts 2.5 real
        // seconds.
        yield return new WaitForSeconds(0.5f);

        // Restores normal speed and a fixed step of 0.02 s.
        Time.timeScale = 1.0f;
        Time.fixedDeltaTime = 0.02f;
    }
}
