/*
 * Star pickup that replaces the base collect and miss handling: each outcome fires the base
 * notification, then its own static event, then DestroyBonus. The created and destroyed events
 * bracket its life, so listeners can count the stars in play.
 */
using UnityEngine;

public class BonusStar : Bonus
{
    public static event System.Action<BonusStar> EventStarCollected;
    public static event System.Action<BonusStar> EventStarNotCollected;
    public static event System.Action<BonusStar> EventStarCreated;
    public static event System.Action<BonusStar> EventStarDestroyed;

    public int Points;

    protected override void Start()
    {
        base.Start();
        if (Player.singleton)
        {
            // A star that spawns within about 0.71 units of player one (squared distance below
            // 0.5) keeps its collider off for 0.3 seconds, so it is not picked up the moment it
            // appears.
            if ((Player.singleton.Position - m_COTransform.position).sqrMagnitude < 0.5f)
            {
                GetComponent<Collider>().enabled = false;
                Invoke("DelayedActivate", 0.3f);
            }
        }

        if (EventStarCreated != null)
            EventStarCreated.Invoke(this);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (EventStarDestroyed != null)
            EventStarDestroyed.Invoke(this);
    }

    protected override void EvCollected(Player player)
    {
        FireEventonCollectedEvent();

        if (EventStarCollected != null)
            EventStarCollected.Invoke(this);

        DestroyBonus();
    }


    protected override void EvNotCollected()
    {
        FireEventNotCollected();

        if (EventStarNotCollected != null)
            EventStarNotCollected.Invoke(this);

        DestroyBonus();
    }

    public override bool isPrimaryWeapon()
    {
        return false;
    }

    void DelayedActivate()
    {
        GetComponent<Collider>().enabled = true;
    }
}
