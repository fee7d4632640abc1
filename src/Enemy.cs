/*
 * Drives one battle opponent. Start dresses its sprite renderers from the assigned items and
 * colours, loads rewards into the shared lootbox panel, and derives total health, attack powers
 * and defence from stats plus weapon and armor modifiers. Update mirrors health onto the Player's
 * enemy health bar, counts down attackCooldown and launches a melee, range or magic attack
 * coroutine by weapon subtype. The first hit in TakeDamage starts the ability loops and may
 * trigger the one-time potion. Death is guarded by PlayerStats.instance.isEnemyAlive, and
 * overlapping stuns share a counter that keeps canAttack false until the last one ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Enemy : MonoBehaviour
{
    /// <summary>
    /// The first Enemy to wake is stored here; a later one logs a message and leaves the stored one
    /// in place.
    /// </summary>
    public static Enemy instance;

    [Header("Custom Stats")]
    public float enemyMaxHealth;

    /// <summary>
    /// Health after weapon and armor health modifiers; set in Start and used as the cap in
    /// HealEnemy and as the denominator of the health bar fraction.
    /// </summary>
    public float enemyTotalHealth;
    /// <summary>
    /// Lowered by TakeDamage and raised by HealEnemy; reaching 0 makes Update call Die.
    /// </summary>
    public float enemyCurrentHealth;
    /// <summary>
    /// Rounded percentage of total health, recomputed every frame; for example, 30 of 120 gives 25.
    /// </summary>
    public int enemyPercentHealth;
    public int currentLevel;
    public int strength;
    public int dexterity;
    public int wisdom;
    public int meleeAttackPower;
    public int rangeAttackPower;
    public int magicAttackPower;
    public int defence;
    /// <summary>
    /// Defence plus armor.armorValue, which feeds the damage reduction in TakeDamage.
    /// </summary>
    public int totalDefence;

    [Header("Head Features and Colors")]
    public string enemyName;

    public Sprite hair;
    public Sprite eyebrows;
    public Sprite eyes;
    public Sprite mouth;

    public Color hairColor;
    public Color eyebrowColor;
    public Color eyeColor;
    public Color skinColor;

    [Header("Chat")]
    public GameObject enemyChatText;

    public string enemyChat;

    [Header("Enemy Index")]
    public int enemyIndex;

    [Header("Equipment")]
    public Item weapon;

    public Item armor;
    public Item potion;

    [Header("Cosmetics")]
    public Item helmet;

    public Item cape;

    [Header("Abilities")]
    public Ability ability1;

    public int ability1rank;
    /// <summary>
    /// Set when the matching ability loop starts, so later hits in TakeDamage do not start a second
    /// copy; nothing in this class resets it.
    /// </summary>
    public bool ability1CoroutineStarted;
    public Ability ability2;
    public int ability2rank;
    public bool ability2CoroutineStarted;
    public Ability ability3;
    public int ability3rank;
    public bool ability3CoroutineStarted;
    public Ability ability4;
    public int ability4rank;
    public bool ability4CoroutineStarted;

    /// <summary>
    /// Limits the potion to one use per enemy.
    /// </summary>
    public bool potionUsed;

    [Header("Rewards")]
    public int xpReward;

    public int dustReward;
    public int lootboxReward;
    /// <summary>
    /// When true, TakeDamage still runs but removes 0 health, and the damage text shows 0.
    /// </summary>
    public bool isImmune;

    [Header("Declarations")]
    public Animator anim;

    public Animator potionAnim;

    [Header("Weapon Renderers")]
    public SpriteRenderer meleeRenderer;

    public SpriteRenderer bowRendererLimb1;
    public SpriteRenderer bowRendererLimb2;
    public SpriteRenderer bowRendererRiser;

    [Header("Head Renderers")]
    public SpriteRenderer hairR;

    public SpriteRenderer eyebrowsR;
    public SpriteRenderer eyesR;
    public SpriteRenderer mouthR;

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

    [Header("Cosmetic Renderers")]
    public SpriteRenderer helmetRenderer;

    public SpriteMask helmetMask;
    public SpriteRenderer capeRenderer;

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
    /// Count of stuns still running; canAttack returns to true only when it falls back to 0.
    /// </summary>
    private int stuns;

    [Header("Status")]
    public float attackCooldown = 3f;
    /// <summary>
    /// When false, TakeDamage stops health at 1 instead of 0, so damage never brings on Die.
    /// </summary>
    public bool canDie = true;
    /// <summary>
    /// Cleared during stuns; it gates auto attacks, the start of ability loops and each ability's
    /// effect.
    /// </summary>
    public bool canAttack = true;

    private void Awake()
    {
        if (instance != null)
        {
            Debug.Log("More than one instance of Enemy found!");
            return;
        }

        instance = this;
    }

    private void Start()
    {
        // Every entry in bodyParts gets the skin colour, so the array must hold no null entries.
        for (int i = 0; i < bodyParts.Length; i++)
        {
            bodyParts[i].color = skinColor;
        }

        // A face sprite is replaced only when one is assigned, so a null keeps what the renderer
        // already shows; the colours below apply either way.
        if (hair != null)
        {
            hairR.sprite = hair;
        }

        if (eyebrows != null)
        {
            eyebrowsR.sprite = eyebrows;
        }

        if (eyes != null)
        {
            eyesR.sprite = eyes;
        }

        if (mouth != null)
        {
            mouthR.sprite = mouth;
        }

        hairR.color = hairColor;
        eyebrowsR.color = eyebrowColor;
        eyesR.color = eyeColor;

        // A Range weapon is drawn as a bow from its limb and riser sprites, and every other
        // subtype as a single melee sprite; the unused renderers are cleared so only one weapon
        // shows.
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

        // armorParts needs at least ten sprites. Both legs share index 6 and both shins share
        // index 8, so only arms, forearms and hands take separate left and right entries.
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

        if (helmet != null)
        {
            helmetRenderer.sprite = helmet.helmetSprite;
            helmetMask.sprite = helmet.helmetMask;
        }

        if (cape != null)
        {
            capeRenderer.sprite = cape.capeSprite;
        }

        // The lootbox panel is found by its hierarchy path and stays hidden until SpawnLootbox
        // shows it at death.
        lootbox = GameObject.Find("Canvas/Lootbox Parent");
        lootbox.SetActive(false);

        // In PvP, rewards come from level bands and replace the inspector values. For example,
        // level 7 falls in the 5 to 9 band and gives 210 experience, 105 dust and no lootboxes.
        // Outside PvP the assigned rewards are used unchanged.
        if (BattleManager.isPvP)
        {
            if (currentLevel < 5)
            {
                xpReward = 25 * currentLevel;
                dustReward = 15 * currentLevel;
            }
            else if (currentLevel >= 5 && currentLevel < 10)
            {
                xpReward = 30 * currentLevel;
                dustReward = 15 * currentLevel;
            }
            else if (currentLevel >= 10 && currentLevel < 15)
            {
                xpReward = 40 * currentLevel;
                dustReward = 15 * currentLevel;
            }
            else
            {
                xpReward = 50 * currentLevel;
                dustReward = 15 * currentLevel;
            }

            lootboxReward = 0;
        }

        // The lootbox gets the rewards now, so changes to these fields after Start do not reach
        // it.
        lootbox.GetComponent<Lootbox>().experienceAmount = xpReward;
        lootbox.GetComponent<Lootbox>().dustAmount = dustReward;
        lootbox.GetComponent<Lootbox>().lootboxAmount = lootboxReward;

        // The chat line is written into a text object found by path under the main camera.
        enemyChatText = GameObject.Find("Main Camera/Canvas 2/EnemyChat/Text");
        enemyChatText.GetComponent<Text>().text = enemyChat;

        anim.Play("Alert");

        // Attack powers start at twice the matching stat; for example, strength 10 gives melee 20.
        meleeAttackPower = strength * 2;
        rangeAttackPower = dexterity * 2;
        magicAttackPower = wisdom * 2;

        if (weapon != null)
        {
            if (weapon.itemSubtype == "Melee")
            {
                meleeAttackPower = strength * 2;
            }
            else
            {
                meleeAttackPower = strength * 2;
            }

            if (weapon.itemSubtype == "Range")
            {
                rangeAttackPower = dexterity * 2;
            }
            else
            {
                rangeAttackPower = dexterity * 2;
            }

            if (weapon.itemSubtype == "Magic")
            {
                magicAttackPower = wisdom * 2;
            }
            else
            {
                magicAttackPower = wisdom * 2;
            }

            // Total health and attack powers add the weapon's modifiers. With strength 10 and a
            // meleePowerMod of 5, melee becomes 25 before armor.
            enemyTotalHealth = enemyMaxHealth + weapon.healthMod;
            meleeAttackPower = meleeAttackPower + weapon.meleePowerMod;
            rangeAttackPower = rangeAttackPower + weapon.rangePowerMod;
            magicAttackPower = magicAttackPower + weapon.magicPowerMod;
        }
        else
        {
            enemyTotalHealth = enemyMaxHealth;
            meleeAttackPower = strength * 2;
            rangeAttackPower = dexterity * 2;
            magicAttackPower = wisdom * 2;
        }


        // Armor adds to defence and stacks its modifiers on top of the weapon's, so a further
        // meleePowerMod of 3 would give 28.
        if (armor != null)
        {
            totalDefence = defence + armor.armorValue;
            enemyTotalHealth = enemyTotalHealth + armor.healthMod;
            meleeAttackPower = meleeAttackPower + armor.meleePowerMod;
            rangeAttackPower = rangeAttackPower + armor.rangePowerMod;
            magicAttackPower = magicAttackPower + armor.magicPowerMod;
        }
        else
        {
            totalDefence = defence;
        }

        // The enemy starts each battle at full total health.
        enemyCurrentHealth = enemyTotalHealth;
    }

    // Update is called once per frame
    void Update()
    {
        // The bar eases toward the health fraction instead of jumping; at 60 frames per second it
        // closes about a sixth of the remaining gap each frame.
        Player.instance.enemyHealthbar.fillAmount = Mathf.Lerp(Player.instance.enemyHealthbar.fillAmount, enemyCurrentHealth / enemyTotalHealth, Time.deltaTime * 10);
        Player.instance.enemyHealthText.text = enemyCurrentHealth.ToString();
        enemyPercentHealth = (int)Mathf.Round(100 * enemyCurrentHealth / enemyTotalHealth);

        // Die clears isEnemyAlive, so the death sequence runs once even though health stays at 0
        // on later frames.
        if (enemyCurrentHealth <= 0)
        {
            Player.instance.enemyHealthbar.fillAmount = 0;

            if (PlayerStats.instance.isEnemyAlive)
            {
                Die();
            }
        }

        // The countdown stops once it is below zero. The attack therefore fires on the first frame
        // where both sides are alive and canAttack is true, such as right after a stun ends.
        if (attackCooldown >= 0)
        {
            attackCooldown -= Time.deltaTime;
        }

        if (attackCooldown <= 0)
        {
            if (PlayerStats.instance.isAlive && PlayerStats.instance.isEnemyAlive && canAttack)
            {
                // Any subtype other than Melee or Range is treated as magic. Each attack resets
                // the cooldown to attackSpeed plus 0.2 seconds; for example, 1.5 gives 1.7.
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
    }

    /// <summary>
    /// Shows the rewards, plays the death animation and marks the enemy dead, which stops further
    /// auto attacks and ability effects. It also disables the pause button and plays the player's
    /// victory pose.
    /// </summary>
    public void Die()
    {
        SpawnLootbox();
        StartCoroutine(DeathAnimation());

        PlayerStats.instance.isEnemyAlive = false;
        PauseMenu.instance.pauseButton.interactable = false;
        Player.instance.anim.Play("VictoryPose");
    }

    /// <summary>
    /// The half-second wait lets the death clip play before the object is removed; destroying the
    /// object also ends its running coroutines.
    /// </summary>
    public IEnumerator DeathAnimation()
    {
        anim.Play("EnemyDie");
        yield return new WaitForSeconds(0.5f);
        Destroy(gameObject);
    }

    public void SpawnLootbox()
    {
        lootbox.SetActive(true);
    }

    /// <summary>
    /// Normal damage is reduced to amount squared over amount plus defence, then truncated. For
    /// example, 50 damage against 50 defence gives 50 × 0.5 = 25, and against 0 defence the full
    /// 50. True damage skips defence.
    /// </summary>
    public void TakeDamage(float _amount, bool isTrueDamage)
    {
        int damageReduction;

        if (!isTrueDamage)
        {
            float reductionMultiplier = _amount / (_amount + totalDefence);
            float adjustedDamage = _amount * reductionMultiplier;
            damageReduction = (int)adjustedDamage;
        }
        else
        {
            damageReduction = (int)_amount;
        }

        // Health changes only while the enemy is alive; the ability, potion and damage text steps
        // below still run otherwise.
        if (PlayerStats.instance.isEnemyAlive)
        {
            //If the damage reduction is equal to 0, do 1 damage instead
            if (damageReduction <= 0)
            {
                damageReduction = 1;
            }

            // Immunity is applied after the minimum of 1, so an immune enemy takes exactly 0.
            if (isImmune)
            {
                damageReduction = 0;
            }

            enemyCurrentHealth -= damageReduction;

            // Health is clamped at 0, or held at 1 when canDie is false.
            if (enemyCurrentHealth <= 0 && canDie == true)
            {
                enemyCurrentHealth = 0;
            }
            else if (enemyCurrentHealth <= 0 && canDie == false)
            {
                enemyCurrentHealth = 1;
            }
        }

        // The first hit taken while canAttack is true starts each assigned ability loop once.
        if (ability1 != null && !ability1CoroutineStarted && canAttack)
        {
            StartCoroutine(Ability1());
            ability1CoroutineStarted = true;
        }

        if (ability2 != null && !ability2CoroutineStarted && canAttack)
        {
            StartCoroutine(Ability2());
            ability2CoroutineStarted = true;
        }

        if (ability3 != null && !ability3CoroutineStarted && canAttack)
        {
            StartCoroutine(Ability3());
            ability3CoroutineStarted = true;
        }

        if (ability4 != null && !ability4CoroutineStarted && canAttack)
        {
            StartCoroutine(Ability4());
            ability4CoroutineStarted = true;
        }

        // The potion triggers at 50 health or below as an absolute value, not a percentage, and at
        // most once.
        if (potionUsed == false && enemyCurrentHealth <= 50 && potion != null)
        {
            UsePotion();
        }

        // The floating number is placed 220 units above the object tagged Enemy and shows the
        // post-reduction figure.
        GameObject dmgText = Instantiate(dmgPrefab);
        dmgText.transform.position = GameObject.FindGameObjectWithTag("Enemy").transform.position + new Vector3(0, 220f, 0);
        dmgText.transform.GetComponent<DmgText>().SetDamageText(damageReduction);
    }

    /// <summary>
    /// Health is capped at total health, but the green text shows the full requested amount. For
    /// example, a 40 heal at 100 of 120 shows 40 while adding 20.
    /// </summary>
    public void HealEnemy(float _amount)
    {
        enemyCurrentHealth += _amount;

        if (enemyCurrentHealth > enemyTotalHealth)
        {
            enemyCurrentHealth = enemyTotalHealth;
        }

        GameObject dmgText = Instantiate(dmgPrefab);
        dmgText.transform.position = GameObject.FindGameObjectWithTag("Enemy").transform.position + new Vector3(0, 220f, 0);
        dmgText.transform.GetComponent<DmgText>().SetDamageText(_amount);
        dmgText.transform.GetComponentInChildren<Text>().color = Color.green;
    }

    /// <summary>
    /// Repeats every baseCooldown plus 0.5 seconds while the player lives. During a stun it waits
    /// for canAttack before acting, and the effect fires only if both sides are still alive.
    /// </summary>
    public IEnumerator Ability1()
    {
        while (PlayerStats.instance.isAlive)
        {
            yield return new WaitForSeconds(ability1.baseCooldown);

            if (!canAttack)
            {
                yield return new WaitUntil(() => canAttack == true);
            }
            if (PlayerStats.instance.isAlive && PlayerStats.instance.isEnemyAlive)
            {
                ability1.skill.EnemyEffect();

                // Animation names other than cast, shoot and swing apply the effect without
                // setting a trigger.
                switch (ability1.animation)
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

            yield return new WaitForSeconds(0.5f);
        }
        yield return null;
    }

    public IEnumerator Ability2()
    {
        // Unlike Ability1, this loop also ends if canAttack is false when the condition is
        // checked; a stun that starts during the cooldown is waited out instead.
        while (PlayerStats.instance.isAlive && canAttack)
        {
            yield return new WaitForSeconds(ability2.baseCooldown);

            if (!canAttack)
            {
                yield return new WaitUntil(() => canAttack == true);
            }

            if (PlayerStats.instance.isAlive && PlayerStats.instance.isEnemyAlive)
            {
                ability2.skill.EnemyEffect();

                switch (ability2.animation)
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

            yield return new WaitForSeconds(0.5f);
        }
        yield return null;
    }

    public IEnumerator Ability3()
    {
        // Same loop as Ability2, for the third ability slot.
        while (PlayerStats.instance.isAlive && canAttack)
        {
            yield return new WaitForSeconds(ability3.baseCooldown);

            if (!canAttack)
            {
                yield return new WaitUntil(() => canAttack == true);
            }
            if (PlayerStats.instance.isAlive && PlayerStats.instance.isEnemyAlive)
            {
                ability3.skill.EnemyEffect();

                switch (ability3.animation)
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
            yield return new WaitForSeconds(0.5f);
        }
        yield return null;
    }

    public IEnumerator Ability4()
    {
        // Same loop as Ability2, for the fourth ability slot.
        while (PlayerStats.instance.isAlive && canAttack)
        {
            yield return new WaitForSeconds(ability4.baseCooldown);

            if (!canAttack)
            {
                yield return new WaitUntil(() => canAttack == true);
            }
            if (PlayerStats.instance.isAlive && PlayerStats.instance.isEnemyAlive)
            {
                ability4.skill.EnemyEffect();

                switch (ability4.animation)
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
            yield return new WaitForSeconds(0.5f);
        }
        yield return null;
    }

    /// <summary>
    /// Heals by restorationPower through HealEnemy, so the heal is capped and shown, then marks the
    /// potion as spent.
    /// </summary>
    public void UsePotion()
    {
        if (potion != null)
        {
            HealEnemy(potion.restorationPower);
            AudioManager.instance.Play("SmallHeal");
            potionUsed = true;
            potionAnim.Play("PotionUse");
        }
    }

    /// <summary>
    /// Each auto attack sets its animation trigger and applies its effect 0.3 seconds later.
    /// </summary>
    public IEnumerator Melee1HAttack()
    {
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

    /// <summary>
    /// Each call starts its own stun, which adds to the shared count.
    /// </summary>
    public void StunEnemy(float _duration)
    {
        StartCoroutine(StunEnemyCoroutine(_duration));
    }

    /// <summary>
    /// The duration is written to the spawned stun. Overlapping stuns end when the last one
    /// finishes.
    /// </summary>
    public IEnumerator StunEnemyCoroutine(float _duration)
    {
        stuns++;
        canAttack = false;
        // The stun object appears at the fixed world position (420, 60) and receives the duration.
        GameObject stun = Instantiate(stunPrefab, new Vector2(420, 60), Quaternion.identity);

        AudioManager.instance.Play("Stun");

        stun.GetComponent<Stun>().duration = _duration;
        yield return new WaitForSeconds(_duration);
        // For example, a 2 s stun at time 0 and a 3 s stun at time 1 raise the count to 2. It
        // drops to 1 at time 2 and to 0 at time 4, when attacks resume.
        if (--stuns == 0)
        {
            canAttack = true;
        }
    }
}
