// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api, AdMob), which can't be had here: an interstitial
// loads at once and closes as soon as it is shown. AdFailedToLoadEventArgs is the game's own, in src/GoogleMobileAds/Api.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded, OnAdClosed;
#pragma warning disable CS0067 // never fails to load
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
#pragma warning restore CS0067

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            Console.WriteLine("[ads] interstitial " + adUnitId + " shown");
            loaded = false;
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() { loaded = false; }
    }
}
