/*
 * Runs the player's automatic attack loop. On start it caches the three attack effect components,
 * launches the repeating coroutine and plays the Alert animation. While both sides are alive and
 * PlayerStats allows attacking, the loop picks an attack by the equipped weapon's subtype, starts
 * that coroutine and waits the weapon's attackSpeed seconds. Each attack sets an animator trigger,
 * waits 0.3 seconds and then fires the matching effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutoAttack : MonoBehaviour
{

    public bool canAttack;
    public Animator anim;


    public Slash slash;
    public ArrowShoot arrowShoot;
    public MagicShoot magicShoot;

    private void Start()
    {
        slash = GetComponent<Slash>();
        arrowShoot = GetComponent<ArrowShoot>();
        magicShoot = GetComponent<MagicShoot>();

        StartCoroutine(Attack());


        if (Inventory.instance.equippedWeapon.itemSubtype == "Melee")
        {
            anim.Play("Alert");
        }
        else if (Inventory.instance.equippedWeapon.itemSubtype == "Range")
        {
            anim.Play("Alert");
        }
        else if (Inventory.instance.equippedWeapon.itemSubtype == "Magic")
        {
            anim.Play("Alert");
        }
    }

    public IEnumerator Attack()
    {
        

        // The loop ends as soon as either side dies. While attacking is off, the yield null below
        // makes it recheck once per frame.
        while (PlayerStats.instance.isAlive && PlayerStats.instance.isEnemyAlive)
        {
            if (PlayerStats.instance.canAttack)
            {
                if (Inventory.instance.equippedWeapon.itemSubtype == "Melee")
                {

                    StartCoroutine(Melee1HAttack());
                }
                else if (Inventory.instance.equippedWeapon.itemSubtype == "Range")
                {
                    StartCoroutine(RangeAttack());

                }
                else if (Inventory.instance.equippedWeapon.itemSubtype == "Magic")
                {
                    StartCoroutine(MagicAttack());
                }

                // attackSpeed is the delay between attacks: 1.5 means one attack every 1.5
                // seconds. A subtype matching none of the three strings still waits here.
                yield return new WaitForSeconds(Inventory.instance.equippedWeapon.attackSpeed);

            }

            yield return null;
        }

        yield return null;

    }

    public IEnumerator Melee1HAttack()
    {
        anim.SetTrigger("AttackTrigger");
        // The effect fires a fixed 0.3 seconds after the trigger, whatever the animation's length.
        yield return new WaitForSeconds(0.3f);
        slash.Effect();

    }

    public IEnumerator RangeAttack()
    {
        anim.SetTrigger("ShootTrigger");
        yield return new WaitForSeconds(0.3f);
        arrowShoot.Effect();

    }

    public IEnumerator MagicAttack()
    {
        anim.SetTrigger("MagicShootTrigger");

        yield return new WaitForSeconds(0.3f);
        magicShoot.Effect();

    }

}
