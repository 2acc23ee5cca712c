using GoogleMobileAds.Api;
using System;
using UnityEngine;

public sealed class MonoPInvokeCallbackAttribute : System.Attribute
{
    public MonoPInvokeCallbackAttribute(System.Type type) { }
}

public class AdManager : MonoBehaviour
{
    public static AdManager Instance;
    private string appId;
    private string rewardId;
    public RewardBasedVideoAd RewardBasedVideo;
    public bool RewardedEnd;
    public bool IsRequesting;
    private int requestAdNum;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        InitAd();
        IsRequesting = true;
        RequestRewardBasedVideo();
    }

    void InitAd()
    {
        #if UNITY_ANDROID 
        appId  = "YOUR_ADMOB_APP_ID";
        rewardId = "YOUR_ADMOB_REWARDED_AD_UNIT_ID";
        #else 
        appId  = "";
        rewardId = "YOUR_ADMOB_REWARDED_AD_UNIT_ID";
        #endif

        MobileAds.Initialize(appId);
        RewardBasedVideo = RewardBasedVideoAd.Instance;
        RewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        RewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        RewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        RewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        RewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        RewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        RewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
    }

    public void TestAdBtnClick()
    {
        if (RewardBasedVideo.IsLoaded())
        {
            RewardBasedVideo.Show();
        }
        else
        {
            print("Rewarded ad is loading");
        }
    }

    public void RequestRewardBasedVideo()
    {
        AdRequest request = new AdRequest.Builder().Build();
        RewardBasedVideo.LoadAd(request, rewardId);
    }

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        RewardedEnd = false;
        print("HandleRewardBasedVideoLoaded event received");
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
        requestAdNum += 1;
        if (requestAdNum > 5)
        {
            IsRequesting = false;
            requestAdNum = 0;
            print("Request times over 5 num.");
        }
        else
        {
            RequestRewardBasedVideo();
        }
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        IsRequesting = false;
        print("HandleRewardBasedVideoOpened event received");
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoStarted event received");
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoClosed event received");
        requestAdNum = 0;
        RequestRewardBasedVideo();
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        print("HandleRewardBasedVideoRewarded event received for " + amount.ToString() + " " + type);
        RewardedEnd = true;
        print("ad engding with: " + RewardedEnd);
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoLeftApplication event received");
    }

}
