using System;
using UnityEngine;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class AdsManager : MonoBehaviour
{
    private float freqTime = 60f;
    private float freqFromNet = -1f;
    private const string unityAdsGameId = "UNITY_ADS_GAME_ID";
    private const string admobInterstitalIdFirst = "ADMOB_INTERSTITIAL_ID_FIRST";
    private const string admobInterstitalIdTIme = "ADMOB_INTERSTITIAL_ID_TIME";
    private const string admobInterstitalIdGameOver = "ADMOB_INTERSTITIAL_ID_GAME_OVER";
    private bool intLoaded;

    InterstitialAd interstitial, interstitialFirst, interstitialGameOver;

    ShowOptions options;
    Action videoCallback;

    public bool unityAdsTestMode = false;
    public static AdsManager Instance;
    private float timer;

    public Image shadow;
    private bool adsShowing;

    private IEnumerator GetAdsFreq()
    {
        string plat = string.Empty;
#if UNITY_ANDROID
        plat = "Android";
#endif
        WWW adsFreqTxt = new WWW(string.Format(WWWHelper.GameURL + "Ads/adsFreq{0}.txt", plat));
        yield return adsFreqTxt;
        if (adsFreqTxt.error == null)
        {
            freqTime =int.Parse(adsFreqTxt.text);            
        }
        freqFromNet = freqTime;
    }

    void Awake()
    {
        if (Instance == null)
        {
            Debug.LogWarning("Awake");
            Instance = this;
            DontDestroyOnLoad(gameObject);
            SceneManager.sceneLoaded += OnSceneLoaded;
            if (!SaveManager.adsRemoved)
            {
                RequestInterstitialTime();
                RequestInterstitialGameOver();               
            }
            StartCoroutine(GetAdsFreq());
        }
        else
            Destroy(gameObject);
    }

    void Start()
    {
        Debug.LogWarning("Поддержка: " + Advertisement.isSupported);
        if (Advertisement.isSupported && !Advertisement.isInitialized)
            Advertisement.Initialize(unityAdsGameId);        
        options = new ShowOptions();
        options.resultCallback = UnityAds_HandleShowResult;
    }

    void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode)
    {
        if (AdsManager.Instance == this)
        {
            Debug.LogWarning("Changed");
            if (freqFromNet != -1)
                freqTime = scene.buildIndex == 0 ? freqFromNet : freqFromNet * 2;
        }  
    }

    public bool videoReady
    {
        get
        {
            return Advertisement.IsReady("rewardedVideo");
        }
    }

    public void ShowUnityAdsVideo(Action rewardCallback)
    {        
        videoCallback = rewardCallback;
        if (videoReady)
        {
            Debug.Log("Видео готово. Showing....");
            Advertisement.Show("rewardedVideo", options);
        }
        else
            Debug.LogError("Video is not ready! Adv support: " + Advertisement.isSupported + ". Adv inited : " + Advertisement.isInitialized);
    }

    public void RequestInterstitialFirst()
    {
        interstitialFirst = new InterstitialAd(admobInterstitalIdFirst);
        AdRequest request = new AdRequest.Builder().Build();
        interstitialFirst.LoadAd(request);
        interstitialFirst.OnAdLoaded += Interstitial_OnAdLoaded;
        interstitialFirst.OnAdClosed += InterstitialFirst_OnAdClosed;
    }

    void InterstitialFirst_OnAdClosed(object sender, EventArgs e)
    {
        interstitialFirst.Destroy();
    }

    void Interstitial_OnAdLoaded(object sender, EventArgs e)
    {
        Debug.LogWarning("First loaded. Show...");
        interstitialFirst.Show();
    }

    public void RequestInterstitialTime()
    {
        interstitial = new InterstitialAd(admobInterstitalIdTIme);
        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
        interstitial.OnAdClosed += Admob_HandleOnAdClosedInter;
    }

    public void RequestInterstitialGameOver()
    {
        interstitialGameOver = new InterstitialAd(admobInterstitalIdGameOver);
        AdRequest request = new AdRequest.Builder().Build();
        interstitialGameOver.LoadAd(request);
        interstitialGameOver.OnAdLoaded += InterstitialGameOver_OnAdLoaded;
        interstitialGameOver.OnAdFailedToLoad += InterstitialGameOver_OnAdFailedToLoad;
        interstitialGameOver.OnAdClosed += Admob_HandleOnAdClosedInterGameOver;
    }

    void InterstitialGameOver_OnAdLoaded(object sender, EventArgs e)
    {
        Debug.LogWarning("ADS LOADED GAME OVER");
    }

    void InterstitialGameOver_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        Debug.LogWarning("Ads failed: " + e.Message);
    }

    public void ShowAds_Action(Action action)
    {
        if (interstitial != null && interstitial.IsLoaded())
            StartCoroutine(IShowAds_Action(action, interstitial));
        else
            action.Invoke();
    }

    public void ShowAds_ActionGO(Action action)
    {
        if (interstitialGameOver != null && interstitialGameOver.IsLoaded())
            StartCoroutine(IShowAds_Action(action, interstitialGameOver));
        else
            action.Invoke();
    }

    IEnumerator IShowAds_Action(Action newAction, InterstitialAd inter)
    {
        shadow.raycastTarget = true;
        while (shadow.color.a < 1)
        {
            shadow.color += new Color(0, 0, 0, Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }

        if (!Application.isEditor)
        {
            adsShowing = true;
            inter.Show();
        }
        shadow.raycastTarget = false;
        while (adsShowing)
            yield return null;

        newAction.Invoke();

        while (shadow.color.a > 0)
        {
            shadow.color -= new Color(0, 0, 0, Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
    }

    public void ShowInterstitle()
    {
        if (interstitial.IsLoaded())
            interstitial.Show();
    }

    public void ShowInterstitleGameOver()
    {
        if (interstitialGameOver.IsLoaded())
            StartCoroutine(IShowAds_Action(new Action(() => { }), interstitialGameOver));
    }

    void Admob_HandleOnAdClosedInter(object sender, EventArgs e)
    {
        Debug.LogWarning("Closed ADS time");
        interstitial.Destroy();
        RequestInterstitialTime();
        adsShowing = false;
    }

    void Admob_HandleOnAdClosedInterGameOver(object sender, EventArgs e)
    {
        Debug.LogWarning("Closed ADS game over");
        interstitialGameOver.Destroy();
        RequestInterstitialGameOver();
        adsShowing = false;
    }

    void UnityAds_HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                videoCallback();
                LogUnityAds("Video completed. User rewarded rewarding");
                break;
            case ShowResult.Skipped:
                LogUnityAds("Video was skipped");
                Windows.GetWindow<CoinsWindow>().AdsSkiped();
                break;
            case ShowResult.Failed:
                LogUnityAds("Video failed to show.");
                Windows.GetWindow<CoinsWindow>().AdsFailed();
                break;
        }
    }

    private void LogUnityAds(string message)
    {
        Debug.Log(string.Format("\n\n\n-------------UNITY ADS-------------:\n{0}\n-------------------------\n\n\n", message));
    }
}
