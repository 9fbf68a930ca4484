// Stand-in for the mobile ad SDK bridge (Ad): loads at once and shows an ad that gives no
// reward unless a test asked for one with RewardNextAd.
using System;

public static class Ad
{
    private static bool rewardNextAd;

    public static Action<string> OnCallback;

    public static void LoadAd()
    {
        OnCallback?.Invoke("onAdLoaded");
    }

    public static void ShowAd()
    {
        bool rewarded = rewardNextAd;
        rewardNextAd = false;

        OnCallback?.Invoke("onStarted");
        if (rewarded)
        {
            OnCallback?.Invoke("onRewarded");
        }

        OnCallback?.Invoke("onClosed");
    }

    /// <summary>For tests only: the next ShowAd also answers "onRewarded".</summary>
    public static void RewardNextAd()
    {
        rewardNextAd = true;
    }
}
