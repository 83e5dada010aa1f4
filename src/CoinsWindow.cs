/*
 * Grants coins in two ways: 100 for a fully watched rewarded video, and 300 once for the group
 * button, each followed by a dialog. A cooldown kept in Timers gates the video button. Update
 * shows the countdown and toggles the watch and unavailable buttons every frame, and a reward
 * resets the cooldown to 35 seconds.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class CoinsWindow : GUIWindow {

    [Header("Группа вк")]
    public GameObject buttonEnter;
    public GameObject buttonAlready;

    [Header("Реклама")]
    public GameObject adsWatch;
    public GameObject adsUnavilable;
    public Text timerText;

    float minutes = 0f;
    float seconds = 0f;
    /// <summary>
    /// Read through on each access rather than cached, so the window always sees the current value
    /// held in Timers.
    /// </summary>
    float adsTimer { get { return Timers.Instance.adsTimer; } }

    public void Start()
    {
        UpdateButtons();
    }

    void Update()
    {
        if(adsTimer > 0f)
        {
            timerText.text = Timers.Instance.TimerText;

        }

        // While the cooldown runs, both buttons are hidden. After it ends, exactly one shows,
        // depending on whether a video is ready.
        adsWatch.SetActive(AdsManager.Instance.videoReady && adsTimer <= 0f);
        adsUnavilable.SetActive(!AdsManager.Instance.videoReady && adsTimer <= 0f);
    }

    public void AddCoinsFromAds()
    {
        SaveManager.coinsCount += 100;
        MainController.Instance.UpdateCoinsCount();

        Windows.GetWindow<WindowDialog>().OpenInfo("Тебе начислено 100 дополнительных монет!");

        Timers.Instance.adsTimer = 35f;
        UpdateAdsButton();
    }

    public void AdsSkiped()
    {
        Windows.GetWindow<WindowDialog>().OpenInfo("Чтобы получить награду, нужно посмотреть видео полностью!");

        UpdateAdsButton();
    }

    public void AdsFailed()
    {
        Windows.GetWindow<WindowDialog>().OpenInfo("Ошибка загрузки видео!");

        UpdateAdsButton();
    }

    public void _ShowAdsForCoins_()
    {
        // The counter is raised and reported before the video plays, so it counts attempts rather
        // than completed views.
        SaveManager.coinsAdsWatched++;
        Analytics.CustomEvent("Ads", new Dictionary<string, object>
          {
            { "count", SaveManager.coinsAdsWatched.ToString()},
            { "nickname", Social.localUser.userName },
        });
        AdsManager.Instance.ShowUnityAdsVideo(() => AddCoinsFromAds());
    }

    void UpdateAdsButton()
    {
        if (adsTimer > 0f)
        {
            adsWatch.SetActive(false);
        }
        else
        {
            adsWatch.SetActive(AdsManager.Instance.videoReady);
            adsUnavilable.SetActive(!AdsManager.Instance.videoReady);
        }
    }

    void UpdateButtons() {
        buttonEnter.SetActive(!SaveManager.vkIn);
        buttonAlready.SetActive(SaveManager.vkIn);
    }

    public void _EnterVk_()
    {
        // The flag is set together with the 300-coin grant, and UpdateButtons then swaps this
        // button for the already-joined one.
        SaveManager.vkIn = true;
        Windows.GetWindow<WindowSettings>()._OpenVkPage_();
        Windows.GetWindow<WindowDialog>().OpenInfo("Добавлено 300 монет!");
        SaveManager.coinsCount += 300;

        Windows.GetWindow<WindowGameplay>().UpdateValues();
        UpdateButtons();
    }

    public void _BackToGameplay_()
    {
        Windows.GetWindow<WindowGameplay>().Open();
        Close();
    }
}
