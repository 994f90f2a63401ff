// Stand-in for the ad, in-app store and analytics services that AdsManager fronts in the game:
// it shows no ads, charges nothing and sends nothing; it records and prints each call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum RewardType { Cash, Gold }

public enum RewardVideoResults { Completed, Skipped, Failed }

public class AdsManager
{
    internal static AdsManager instance;

    public static AdsManager Instance { get { return instance ?? (instance = new AdsManager()); } }

    public event Action<RewardVideoResults, RewardType, int> OnRewardedVideoCallBack;
    public event Action<bool, string> OnItemPurchased;

    /// <summary>Every call asked of the stand-in, in order.</summary>
    public readonly List<string> calls = new List<string>();

    /// <summary>What a rewarded video reports: watched to the end unless a test sets another result.</summary>
    public RewardVideoResults videoResult = RewardVideoResults.Completed;

    /// <summary>Purchases answer unpaid; only a test's own call sets this.</summary>
    public bool purchasesPay;

    void Record(string call)
    {
        calls.Add(call);
        Engine.Log("ads " + call);
    }

    public void ShowBanner() { Record("ShowBanner"); }
    public void SetCanvas(GameObject canvas) { Record("SetCanvas " + canvas.name); }
    public void OnExitScreen() { Record("OnExitScreen"); }
    public void OnLoading() { Record("OnLoading"); }
    public void OnSettingsScreen() { Record("OnSettingsScreen"); }
    public void ShowRemoveAdsPopUp() { Record("ShowRemoveAdsPopUp"); }
    public void SetEvent(string name) { Record("SetEvent " + name); }

    public void SetEventWithParam(string name, Dictionary<string, object> parameters)
    {
        Record("SetEventWithParam " + name + " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
    }

    public void ShowUnityAds_RewardedVideo(RewardType type, int amount)
    {
        Record("ShowUnityAds_RewardedVideo " + type + " " + amount);
        OnRewardedVideoCallBack?.Invoke(videoResult, type, amount);
    }

    public void PurchaseProduct(string sku)
    {
        Record("PurchaseProduct " + sku);
        OnItemPurchased?.Invoke(purchasesPay, sku);
    }

    /// <summary>The stand-in's catalogue holds no products, so every sku gets the placeholder price.</summary>
    public string GetLocalizedPrice(string sku) { return "0.99"; }
}
