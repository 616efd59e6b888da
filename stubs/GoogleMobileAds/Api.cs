// Stand-in for the Google Mobile Ads service, which is not here: its ads always load. An ad is loaded
// once LoadAd was called and is used up when shown; showing prints one line, as does a banner that
// hides. The rewarded video is always watched to its end.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class Reward : EventArgs
    {
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }

    public class BannerView
    {
        bool shown;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public void LoadAd(AdRequest request)
        {
            shown = true;
            Console.WriteLine("ad: banner shown");
        }

        public void Hide()
        {
            if (shown)
            {
                shown = false;
                Console.WriteLine("ad: banner hidden");
            }
        }
    }

    // An ad that is loaded once requested and used up when shown.
    public abstract class LoadedAd
    {
        bool loaded;

        public bool IsLoaded()
        {
            return loaded;
        }

        protected void Load()
        {
            loaded = true;
        }

        protected bool Use(string name)
        {
            if (!loaded)
            {
                return false;
            }
            loaded = false;
            Console.WriteLine("ad: " + name + " shown");
            return true;
        }
    }

    public class InterstitialAd : LoadedAd
    {
        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            Load();
        }

        public void Show()
        {
            Use("interstitial");
        }
    }

    public class RewardBasedVideoAd : LoadedAd
    {
        static RewardBasedVideoAd instance;

        public static RewardBasedVideoAd Instance { get { return instance ?? (instance = new RewardBasedVideoAd()); } }

        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdLeavingApplication;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Load();
        }

        public void Show()
        {
            if (Use("rewarded video"))
            {
                OnAdRewarded?.Invoke(this, new Reward());
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
