// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api, AdMob), which can't be had
// here. An interstitial loads at once and closes as soon as it is shown.
// AdFailedToLoadEventArgs is the game's own copy in src/GoogleMobileAds/Api.
using System;

namespace GoogleMobileAds.Api
{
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

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            if (OnAdLoaded != null)
                OnAdLoaded(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
                return;
            Console.WriteLine("[ads] interstitial " + adUnitId + " shown");
            loaded = false;
            if (OnAdClosed != null)
                OnAdClosed(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            loaded = false;
        }
    }
}
