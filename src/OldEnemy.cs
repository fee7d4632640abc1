/*
 * Runs one enemy in battle. Start paints the skin, weapon and armor sprites, hides the lootbox
 * after loading it with the rewards, writes both chat lines and fills the enemy's health. Update
 * then eases the enemy health bar held by Player.instance, counts down the auto-attack cooldown
 * and calls Die once health reaches zero. TakeDamage lowers health and starts up to two ability
 * loops by health phase: Ability1 while above 50 percent and Ability2 at or below it. Stuns raise
 * a counter and block attacks; when the last stun ends, any ability loop that stopped is started
 * again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

// Handles enemy stats and battle units
public class OldEnemy : MonoBehaviour
{
    public static OldEnemy instance;

    [Header("Custom Stats")]
    public float enemyTotalHealth;
    public float enemyCurrentHealth;
    /// <summary>
    /// Recomputed every Update as a rounded percentage. For example, 37 of 80 health gives
    /// round(46.25) = 46.
    /// </summary>
    public int enemyPercentHealth;

    public int enemyPower;
    public int enemyAbilityPower;

    [Header("Chat")]
    public GameObject playerChatText;
    public GameObject enemyChatText;
    public string playerChat;
    public string enemyChat;

    [Header("Enemy Index")]
    public int enemyIndex;

    [Header("Skin Color")]
    public Color32 skinColor;

    [Header("Equipment")]
    public Item weapon;
    public Item armor;

    [Header("Abilities")]
    public Ability ability1;
    /// <summary>
    /// Only ever set to true in this class, so TakeDamage starts each loop at most once.
    /// StunEnemyCoroutine combines it with ability1Running to restart a loop that has stopped.
    /// </summary>
    public bool ability1CoroutineStarted = false;
    public Ability ability2;
    public bool ability2CoroutineStarted = false;

    [Header("Rewards")]
    public int xpReward;
    public int dustReward;
    public int lootboxReward;

    /// <summary>
    /// Nothing in this class sets phase1 back to false, so once phase2 begins both ability loops
    /// can run at the same time.
    /// </summary>
    public bool phase1 = true;
    public bool phase2;
    public bool isImmune;

    [Header("Declaration")]
    public Animator anim;

    [Header("Weapon Renderers")]
    public SpriteRenderer meleeRenderer;
    public SpriteRenderer bowRendererLimb1;
    public SpriteRenderer bowRendererLimb2;
    public SpriteRenderer bowRendererRiser;

    [Header("Armor Renderers")]
    public SpriteRenderer armL;
    public SpriteRenderer armR;
    public SpriteRenderer forearmL;
    public SpriteRenderer forearmR;
    public SpriteRenderer handL;
    public SpriteRenderer handR;
    public SpriteRenderer legL;
    public SpriteRenderer legR;
    public SpriteRenderer pelvis;
    public SpriteRenderer shinL;
    public SpriteRenderer shinR;
    public SpriteRenderer torso;

    [Header("Skin Renderers")]
    public SpriteRenderer[] bodyParts;

    [Header("Auto Attack")]
    public Slash slash;
    public ArrowShoot arrowShoot;
    public MagicShoot magicShoot;

    [Header("Other Prefabs")]
    public GameObject dmgPrefab;
    public GameObject lootbox;

    [Header("Stun Stuffs")]
    public GameObject stunPrefab;
    /// <summary>
    /// Number of stuns currently active; attacks resume only when it drops back to zero.
    /// </summary>
    private int stuns;

    [Header("Stats")]
    public float attackCooldown = 3f;

    public bool canDie = true;
    public bool canAttack = true;
    /// <summary>
    /// True while the matching loop is running. When a stun ends, only loops whose flag is false
    /// are restarted, which prevents duplicate loops.
    /// </summary>
    private bool ability1Running, ability2Running;

    void Awake()
    {
        // A second instance logs a message and returns without replacing instance, so the first
        // enemy to wake stays the static reference.
        if (instance != null)
        {
            Debug.Log("More than one instance of OldEnemy found!");
            return;
        }

        instance = this;
    }

    void Start()
    {
        // Every renderer in bodyParts gets the same skin tint.
        for (int i = 0; i < bodyParts.Length; i++)
        {
            bodyParts[i].color = skinColor;
        }

        // weapon must be assigned before Start. "Range" shows the bow parts and clears the melee
        // sprite; every other subtype shows the melee sprite and clears the bow.
        if (weapon.itemSubtype == "Range")
        {
            bowRendererLimb1.sprite = weapon.bowLimb;
            bowRendererLimb2.sprite = weapon.bowLimb;
            bowRendererRiser.sprite = weapon.bowRiser;
            meleeRenderer.sprite = null;
        }
        else
        {
            meleeRenderer.sprite = weapon.itemSprite;
            bowRendererLimb1.sprite = null;
            bowRendererLimb2.sprite = null;
            bowRendererRiser.sprite = null;
        }

        // Armor is optional. Both legs share part [6] and both shins share part [8], so armorParts
        // needs at least ten entries.
        if (armor != null)
        {
            armL.sprite = armor.armorParts[0];
            armR.sprite = armor.armorParts[1];
            forearmL.sprite = armor.armorParts[2];
            forearmR.sprite = armor.armorParts[3];
            handL.sprite = armor.armorParts[4];
            handR.sprite = armor.armorParts[5];
            legL.sprite = armor.armorParts[6];
            legR.sprite = armor.armorParts[6];
            pelvis.sprite = armor.armorParts[7];
            shinL.sprite = armor.armorParts[8];
            shinR.sprite = armor.armorParts[8];
            torso.sprite = armor.armorParts[9];
        }

        // GameObject.Find returns only active objects, so the lootbox parent must be active when
        // Start runs. It is hidden here and shown again by SpawnLootbox.
        lootbox = GameObject.Find("Canvas/Lootbox Parent");
        lootbox.SetActive(false);
        lootbox.GetComponent<Lootbox>().experienceAmount = xpReward;
        lootbox.GetComponent<Lootbox>().dustAmount = dustReward;
        lootbox.GetComponent<Lootbox>().lootboxAmount = lootboxReward;

        playerChatText = GameObject.Find("Main Camera/Canvas 2/PlayerChat/Text");
        enemyChatText = GameObject.Find("Main Camera/Canvas 2/EnemyChat/Text");

        playerChatText.GetComponent<Text>().text = playerChat;
        enemyChatText.GetComponent<Text>().text = enemyChat;

        // Health is filled in Start rather than Awake, so a total set after spawning but before
        // the first frame still takes effect.
        enemyCurrentHealth = enemyTotalHealth;
        anim.Play("Alert");
    }

    void Update()
    {
        // Eases the bar toward the true ratio instead of jumping. At 60 fps the factor is 10/60,
        // so about 17 percent of the remaining gap closes each frame.
        Player.instance.enemyHealthbar.fillAmount = Mathf.Lerp(Player.instance.enemyHealthbar.fillAmount, enemyCurrentHealth / enemyTotalHealth, Time.deltaTime * 10.0f);
        Player.instance.enemyHealthText.text = enemyCurrentHealth.ToString();

        enemyPercentHealth = (int)(Mathf.Round(100.0f * enemyCurrentHealth / enemyTotalHealth));

        // Checked every frame, so Die is entered whenever health is at or below zero.
        if (enemyCurrentHealth <= 0)
        {
            Player.instance.enemyHealthbar.fillAmount = 0.0f;

            Die();
        }

        // The countdown runs only while the value is non-negative, so it settles just below zero
        // instead of drifting further down.
        if (attackCooldown >= 0.0f)
        {
            attackCooldown = attackCooldown - Time.deltaTime;
        }

        // An attack needs the cooldown expired, the player alive and the enemy not stunned.
        // "Melee" slashes, "Range" shoots an arrow, and any other subtype casts magic. The next
        // cooldown is attackSpeed + 0.2 s, so an attackSpeed of 1.5 waits 1.7 s.
        if (attackCooldown <= 0.0f && PlayerStats.instance.isAlive && canAttack)
        {
            if (weapon.itemSubtype == "Melee")
            {
                StartCoroutine(Melee1HAttack());
                attackCooldown = weapon.attackSpeed + 0.2f;
            }
            else if (weapon.itemSubtype == "Range")
            {
                StartCoroutine(RangeAttack());
                attackCooldown = weapon.attackSpeed + 0.2f;
            }
            else
            {
                StartCoroutine(MagicAttack());
                attackCooldown = weapon.attackSpeed + 0.2f;
            }
        }
    }

    // Dies
    public void Die()
    {
        // Shows the rewards, starts the death animation, marks the enemy dead in PlayerStats,
        // locks the pause button and plays the player's victory pose.
        SpawnLootbox();
        StartCoroutine(DeathAnimation());

        PlayerStats.instance.isEnemyAlive = false;

        PauseMenu.instance.pauseButton.interactable = false;

        Player.instance.anim.Play("VictoryPose");
    }

    // Play death anim then destroys enemy prefab
    public IEnumerator DeathAnimation()
    {
        // The object is destroyed 0.5 s after the death animation starts.
        anim.Play("EnemyDie");
        yield return new WaitForSeconds(0.5f);
        Destroy(gameObject);
    }

    public void SpawnLootbox()
    {
        lootbox.SetActive(true);
    }

    // Enemy take damage
    public void TakeDamage(float _amount)
    {
        // Immunity turns the hit into 0 but still runs the phase checks and shows a "0" damage
        // text.
        if (isImmune)
        {
            _amount = 0;
        }

        enemyCurrentHealth -= _amount;

        // When canDie is false, a lethal hit leaves the enemy at 1 health instead of 0.
        if (enemyCurrentHealth <= 0.0f && canDie)
        {
            enemyCurrentHealth = 0.0f;
        }
        else if (enemyCurrentHealth <= 0.0f && !canDie)
        {
            enemyCurrentHealth = 1.0f;
        }

        // These checks read enemyPercentHealth from the last Update, before this hit. A hit from
        // 60 to 40 percent still takes the first branch, and the second branch opens only on a
        // later hit.
        if (enemyPercentHealth > 50 && ability1 != null)
        {
            phase1 = true;

            if (!ability1CoroutineStarted && ability1 != null)
            {
                StartCoroutine(Ability1());
                ability1CoroutineStarted = true;
            }
        }

        if (enemyPercentHealth <= 50 && ability2 != null)
        {
            phase2 = true;

            if (!ability2CoroutineStarted && ability2 != null)
            {
                StartCoroutine(Ability2());
                ability2CoroutineStarted = true;
            }
        }

        var dmgText = Instantiate(dmgPrefab);
        // The text is placed 220 units above whichever object FindGameObjectWithTag returns for
        // the "Enemy" tag.
        dmgText.transform.position = GameObject.FindGameObjectWithTag("Enemy").transform.position + new Vector3(0,220,0);
        dmgText.transform.GetComponent<DmgText>().SetDamageText(_amount);
    }

    // Enemy heal
    public void HealEnemy(float _amount)
    {
        // Healing is capped at enemyTotalHealth, but the text still shows the full amount
        // requested.
        enemyCurrentHealth = enemyCurrentHealth + _amount;

        if (enemyCurrentHealth > enemyTotalHealth)
        {
            enemyCurrentHealth = enemyTotalHealth;
        }

        var dmgText = Instantiate(dmgPrefab);
        dmgText.transform.position = GameObject.FindGameObjectWithTag("Enemy").transform.position + new Vector3(0, 220, 0);
        dmgText.transform.GetComponent<DmgText>().SetDamageText(_amount);
        // Turned green after SetDamageText so heals look different from damage.
        dmgText.transform.GetComponentInChildren<Text>().color = Color.green;
    }

    // Enemy ability first coroutine
    public IEnumerator Ability1()
    {
        // Each cycle waits 0.5 s, applies the effect, then waits baseCooldown. A 4 s cooldown
        // therefore fires every 4.5 s. The conditions are checked only at the top of each cycle,
        // so a stun that starts during the 0.5 s wait does not cancel that cycle's effect.
        ability1Running = true;
        while (phase1 && PlayerStats.instance.isAlive && canAttack)
        {
            yield return new WaitForSeconds(0.5f);
            ability1.skill.EnemyEffect();
            anim.SetTrigger("CastTrigger");
            yield return new WaitForSeconds(ability1.baseCooldown);
        }
        // Cleared when the loop ends so the end of a stun can restart it.
        ability1Running = false;
        yield return null;
    }

    // Enemy ability second coroutine
    public IEnumerator Ability2()
    {
        // Same cycle as Ability1, gated by phase2 instead of phase1.
        ability2Running = true;
        while (phase2 && PlayerStats.instance.isAlive && canAttack)
        {
            yield return new WaitForSeconds(0.5f);
            ability2.skill.EnemyEffect();
            anim.SetTrigger("CastTrigger");
            yield return new WaitForSeconds(ability2.baseCooldown);
        }
        ability2Running = false;
        yield return null;
    }

    public IEnumerator Melee1HAttack()
    {
        // The effect applies 0.3 s after the trigger, with no further check for stuns or the
        // player's death.
        anim.SetTrigger("AttackTrigger");
        yield return new WaitForSeconds(0.3f);
        slash.EnemyEffect();
    }

    public IEnumerator RangeAttack()
    {
        anim.SetTrigger("ShootTrigger");
        yield return new WaitForSeconds(0.3f);
        arrowShoot.EnemyEffect();
    }

    public IEnumerator MagicAttack()
    {
        anim.SetTrigger("MagicShootTrigger");
        yield return new WaitForSeconds(0.3f);
        magicShoot.EnemyEffect();
    }

    // Enemy stunned
    public void StunEnemy(float _duration)
    {
        // Each call runs its own coroutine, so stuns can overlap and are tracked with the stuns
        // counter.
        StartCoroutine(StunEnemyCoroutine(_duration));
    }

    // Enemy stunned coroutine
    public IEnumerator StunEnemyCoroutine(float _duration)
    {
        // Counted before attacks are blocked, so a stun that ends earlier cannot unblock attacks
        // while this one is still running.
        stuns++;
        canAttack = false;

        // The stun visual is placed at a fixed screen position on the enemy's side, with this
        // stun's duration.
        GameObject stun = Instantiate(stunPrefab, new Vector2(420, 60), Quaternion.identity);
        stun.GetComponent<Stun>().duration = _duration;

        yield return new WaitForSeconds(_duration);

        // Overlapping stuns end when the last one does.
        if (--stuns > 0)
        {
            yield break;
        }
        canAttack = true;
        // Ability loops stop while attacks are blocked. A started loop that has ended is
        // restarted here; one still waiting out its cooldown goes on by itself.
        if (ability1CoroutineStarted && !ability1Running)
        {
            StartCoroutine(Ability1());
        }
        if (ability2CoroutineStarted && !ability2Running)
        {
            StartCoroutine(Ability2());
        }
    }
}
