/*
 * Subscription settings; SpeedUpProduction shortens production times by the active subscription's
 * time_coef.
 */
using System;
using UnityEngine;

[Serializable]
public class SubscriptionConfiguration : BaseIdClass
{
    public int type;
    public int duration;
    public string stringId;
    public string name;
    public string description;
    public float time_coef;
    public float sc_coef;

    public static int SpeedUpProduction(int time)
    {
        UserSubscription activeSubscription = GameManager.instance.gameState.GetActiveSubscription();
        if (activeSubscription == null)
        {
            return time;
        }

        SubscriptionConfiguration subscription = GameConfiguration.subscriptions.dict[activeSubscription.subscriptionId];
        // Divides and rounds: 100 seconds with a coef of 2 gives 50; without an active
        // subscription the time is returned unchanged.
        return Mathf.RoundToInt(time / subscription.time_coef);
    }
}
