/*
 * Keeps a running total per achievement id; an unseen id starts from zero, so the first increment
 * stores just count.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class AchievementCounter
{
    public Dictionary<int, int> counts = new Dictionary<int, int>();

    public void IncrementAchievement(int achievementId, int count)
    {
        int current;
        counts.TryGetValue(achievementId, out current);
        counts[achievementId] = current + count;
    }
}
