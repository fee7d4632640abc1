/*
 * Base class for abilities: the player's side calls Effect and the enemy's side calls EnemyEffect;
 * both do nothing unless a subclass overrides them.
 */
using UnityEngine;

public class Skill : MonoBehaviour
{
    public Sprite icon;
    public string name = "New Skill";

    public virtual void Effect()
    {

    }

    public virtual void EnemyEffect()
    {

    }
}
