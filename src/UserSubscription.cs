/*
 * Bought subscription, active while finishTime in Helpers clock seconds is ahead.
 */
using System;

[Serializable]
public class UserSubscription
{
    public int subscriptionId;
    public int finishTime;
}
