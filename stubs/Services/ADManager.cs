// Stand-in for the ad network: a request loads an ad when the device is online, showing uses the
// loaded ad up, and a shown rewarded video grants its reward.
using System;
using UnityEngine;

public static class ADManager
{
    public enum ADType
    {
        Interstitial,
        RewardedVideo
    }

    public enum RewardType
    {
        Coin,
        Boost
    }

    public static event Action<ADType, bool> AdRecieveRequestCompleted;
    public static event Action<RewardType> RewardRequested;
    public static event Action AdDeclined;

    // One flag per ADType: whether an ad of that type is loaded.
    private static bool[] _loaded = new bool[2];

    public static bool IsAdAvailable(ADType type)
    {
        return _loaded[(int)type];
    }

    public static void RequestAD(ADType type)
    {
        bool success = Application.internetReachability != NetworkReachability.NotReachable;
        if (success)
            _loaded[(int)type] = true;
        Debug.Log(string.Format("ADManager: {0} request {1}", type, success ? "loaded" : "failed (offline)"));
        if (AdRecieveRequestCompleted != null)
            AdRecieveRequestCompleted(type, success);
    }

    /// <summary>
    /// Requests an ad of this type and returns true when none is loaded; returns false when one is.
    /// </summary>
    public static bool RequestAdIfNeed(ADType type)
    {
        if (IsAdAvailable(type))
            return false;
        RequestAD(type);
        return true;
    }

    public static void ShowAD(ADType type)
    {
        if (UseUp(type))
            Debug.Log(string.Format("ADManager: {0} shown", type));
    }

    public static void ShowAD(RewardType reward)
    {
        if (UseUp(ADType.RewardedVideo))
        {
            Debug.Log(string.Format("ADManager: RewardedVideo shown, reward {0}", reward));
            if (RewardRequested != null)
                RewardRequested(reward);
        }
        else if (AdDeclined != null)
        {
            AdDeclined();
        }
    }

    private static bool UseUp(ADType type)
    {
        bool loaded = _loaded[(int)type];
        _loaded[(int)type] = false;
        if (!loaded)
            Debug.Log(string.Format("ADManager: no {0} loaded", type));
        return loaded;
    }
}
