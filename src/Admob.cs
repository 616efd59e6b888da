using GoogleMobileAds.Api;
using System;
using GoogleMobileAds;
using UnityEngine;

public class Admob : MonoBehaviour
{ // Advertisement
    [HideInInspector]
    public static BannerView Bannerview;
    [HideInInspector]
    public static InterstitialAd interstitial;
    [HideInInspector]
    public static RewardBasedVideoAd RewardVideo;
    public string AppID;
    public static string StaticBannerID;
    public static string StaticInterstitialID;
    public static string StaticRewardVideoID;
    // ID ADS
    public string BannerID;
    public string InterstitialID;
    public string RewardVideoID;

    private void Awake()
    {   //Admob
        // The static request methods below read the static ID copies, so these must be set before
        // the first ad requests.
        MobileAds.Initialize(AppID);
        StaticBannerID = BannerID;
        StaticInterstitialID = InterstitialID;
        StaticRewardVideoID = RewardVideoID;
        RequestRewardVideo();
RequestInterstitial();    }

    void Update()
    {
    }

    #region AD
    // Advertisement
    public static void RequestBanner()
    {   //Reklam banner ID
        // Every call builds a new BannerView and replaces the reference, so HideBanner only hides
        // the most recent one.
        Bannerview = new BannerView(StaticBannerID, AdSize.Banner, AdPosition.Bottom);
        //Reklam Talebi
        AdRequest request = new AdRequest.Builder().Build();
        Bannerview.LoadAd(request);
    }
    // AD Interstitial
    public static void RequestInterstitial()
    {   //Reklam interstitial ID
        interstitial = new InterstitialAd(StaticInterstitialID);
        //Reklam Talebi
        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
    }
    // Reklam Gosterme
    public static void ShowInterstitial()
    {
        if (interstitial != null && interstitial.IsLoaded())
        {
            interstitial.Show();
            // An interstitial is shown once, so a new one is requested right after showing and the
            // next call has one loading.
            RequestInterstitial();
        }
    }
    // Reklam Yoksetme
    public static void HideBanner()
    {
        if (Bannerview != null)
        {
            Bannerview.Hide();
        }
    }

    public static void RequestRewardVideo()
    {   //Reklam Reward ID
        // Instance is the library's single shared rewarded-video object; each request reuses it
        // instead of creating another.
        RewardVideo = RewardBasedVideoAd.Instance;
        //Reklam Talebi
        AdRequest request = new AdRequest.Builder().Build();
        RewardVideo.LoadAd(request, StaticRewardVideoID);
    } 
    // Show Reklam video Reward
    public static void ShowRewardVideo()
    {
        // Does nothing when no video has finished loading, and RewardVideo stays null until Awake
        // has requested one.
        if (RewardVideo.IsLoaded())
        {
            RewardVideo.Show();
        }
    }
    /// <summary>
    /// Leaving the app from the video grants the same unlock as a full watch, e.g. CarNumber 3 sets
    /// key "CarActive3" to 1.
    /// </summary>
    public static void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        PlayerPrefs.SetInt("CarActive" + ShopManager.CarNumber, 1);
    }
    public static void HandleRewardBasedVideoRewarded(object sender, Reward args)  //rewarded ödül
    {   //reklam izledik, arabayý aktif ettik ve arabayý satýn almanýn bir kýsmý                                                                             
        // Unlocks whichever car is selected in the shop when the reward arrives, not when the
        // video started.
        PlayerPrefs.SetInt("CarActive" + ShopManager.CarNumber, 1);
        RequestRewardVideo(); //Yeni Reklam hazýrlama
    }
    public static void HandleRewardBasedVideoClosed(object sender, EventArgs args) //rewarded reklam kapatýldý
    {
        // Each video's handlers, from the shop or the revive offer, run for that video alone.
        RewardVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
        RewardVideo.OnAdRewarded -= HandleRewardBasedVideoRewardedRevive;
        RewardVideo.OnAdLeavingApplication -= HandleRewardBasedVideoLeftApplication;
        RewardVideo.OnAdLeavingApplication -= HandleRewardBasedVideoLeftApplicationRevive;
        RewardVideo.OnAdClosed -= HandleRewardBasedVideoClosed;
        RequestRewardVideo(); //Yeni Reklam hazýrlama
    }
    /// <summary>
    /// Revive variant: the reward resumes the run instead of unlocking a car.
    /// </summary>
    public static void HandleRewardBasedVideoRewardedRevive(object sender, Reward args) //rewarded ödül
    {   //reklam izleyince oyun tekrar oynanýyor
        GameManager.Playing = true;
        RequestRewardVideo(); //Yeni Reklam hazýrlama
    }
    public static void HandleRewardBasedVideoLeftApplicationRevive(object sender, EventArgs args)
    {
        // Leaving the app during a revive video also resumes the run.
        GameManager.Playing = true;
    }
    #endregion
}
