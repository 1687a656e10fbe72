// Stand-in for the game's outside services: the ad network (AdsHelpers), analytics (AnalyticsProcessor) and sound output (SoundPlayer).
using System;
using UnityEngine;

public static class AdsHelpers
{
    // Tests may set it to false: then no video is ready.
    public static bool videoReady = true;

    public static bool HasVideoToPlay(bool showAlert)
    {
        return videoReady;
    }

    public static void PlayVideo(Action onRewarded)
    {
        onRewarded();
    }

    public static void AfterReward()
    {
        Debug.Log("Ads: after reward");
    }
}

public static class AnalyticsProcessor
{
    public static void TrackLevelUp()
    {
        Debug.Log("Analytics: level up");
    }

    public static void TrackSuitcase(int crystals)
    {
        Debug.Log("Analytics: suitcase " + crystals);
    }
}

public class SoundPlayer
{
    public static SoundPlayer instance = new SoundPlayer();

    public void PlayFanfar()
    {
        Debug.Log("Sound: fanfare");
    }

    public void PlayTrashSound(int toolItemId)
    {
        Debug.Log("Sound: trash " + toolItemId);
    }

    public void PlayStarSound()
    {
        Debug.Log("Sound: star");
    }
}
