// Stand-in for the game's Android activity net.au.jn.jumpjump.ui.UnityPlayerActivity and its ad
// network (not their code). As the real side does, it answers readiness with a message to the object
// "SJAdManager" on a later frame. It shows no ads; it keeps what it was told so that a run can see it.
using System.Collections.Generic;
using UnityEngine;

public class AdsActivity
{
    public const string ClassName = "net.au.jn.jumpjump.ui.UnityPlayerActivity";

    /// <summary>A setting for tests: the ads are not ready.</summary>
    public static bool Ready { get; set; } = true;

    public bool BannerShown { get; private set; }
    public int InterstitialsShown { get; private set; }
    public List<string> RemoteKeys { get; } = new List<string>();

    static void Send(string method, bool value) => AndroidJavaClass.UnitySendMessage("SJAdManager", method, value ? "true" : "false");

    public bool isBannerReady() => Ready;

    public bool isInterstitialReady()
    {
        Send("InterstitialCalledBack", Ready);
        return Ready;
    }

    public bool isRewardReady(string type)
    {
        if (type == "continue") Send("rewardContinueCalledBack", Ready);
        else if (type == "shop") Send("rewardAddCoinCalledBack", Ready);
        return Ready;
    }

    public void showInterstitial()
    {
        if (Ready) InterstitialsShown++;
    }

    /// <summary>The player watches the video to the end, and the reward is reported.</summary>
    public void showReward(string key)
    {
        if (Ready) AndroidJavaClass.UnitySendMessage("SJAdManager", "rewardSuccess", key);
    }

    public void showBanner() => BannerShown = Ready;
    public void destroyBanner() => BannerShown = false;
    public void sendToRemoteAds(string key) => RemoteKeys.Add(key);
}
