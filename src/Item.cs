using UnityEngine;

/// <summary>
/// Base of the things on the road that a bike can touch (Bomb). It decides whether a hit counts:
/// a running impulse or a shield takes the player's hit.
/// </summary>
public abstract class Item : MonoBehaviour
{
    public GameObject model;

    public virtual void Enable()
    {
        gameObject.SetActive(true);
        if (model != null)
        {
            model.SetActive(true);
        }
    }

    public abstract void ItemGet(Controller controller);

    /// <summary>
    /// True when the hit counts. A running impulse takes it; otherwise a shield takes it and is
    /// spent.
    /// </summary>
    public bool HitObstaclePlayer(Controller controller)
    {
        if (controller.IsImpulseActive())
        {
            return false;
        }
        if (controller.IsShieldActive())
        {
            controller.BreakShield();
            return false;
        }
        return true;
    }

    public void HitObstacleEnemyF(ControllerEnemyFollow enemy)
    {
        enemy.Crash();
    }

    public void HitObstacleEnemyR(ControllerEnemyRandom enemy)
    {
        // The push itself is the item's own (Bomb adds the force).
        enemy.Crash();
    }
}
