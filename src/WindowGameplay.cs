/*
 * Runs the gameplay HUD: it shows coins, experience and level, pays a coin reward on level-up, and
 * uses timers to prompt the player when idle, once for a rating, and periodically about the
 * community page. The level comes from SaveManager.levelPoints. Reaching level 2 costs 100 points,
 * and each following level costs 1.3 times the one before. The buttons switch windows and record
 * which pages were seen, which hides the tips.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class WindowGameplay : GUIWindow
{
    public AudioClip[] aloneClips;

    public AudioClip likeQuest;
    public AudioClip likeYes;
    public AudioClip likeNo;

    public AudioClip vkPageClip;

    public Text coinsText;
    public Text pointsText;
    public Text levelText;

    public GameObject leaderboardTip;
    public GameObject coinsTip;

    public GameObject adminButtons;

    public Image starFill;

    float rateTimer;
    float touchTimer;
    float vkTimer;

    public static WindowGameplay Instance;

    public int GetLevel
    {
        get
        {
            float levelPoinsToLevel = 100;
            int level = 1;
            
            float points = SaveManager.levelPoints;

            // Uses the same curve as UpdateLevelPoints, but caps the loop at 1000 steps instead of
            // 100.
            for (int i = 0; i < 1000; i++)
            {
                if (levelPoinsToLevel < points)
                {
                    points -= levelPoinsToLevel;
                    levelPoinsToLevel *= 1.3f;
                    level++;
                }
                else
                {
                    break;
                }
            }

            return level;
        }
    }

    void Start()
    {
        Instance = this;
        UpdateValues();
    }

    void OnEnable()
    {
        adminButtons.SetActive(SaveManager.chatAdmin);
    }

    public void UpdateValues()
    {
        UpdateLevelPoints();

        coinsText.text = SaveManager.coinsCount.ToString();
    }

    public void UpdateLevelPoints()
    {
        int level = 1;
        float levelPoinsToLevel = 100;

        float points = SaveManager.levelPoints;

        for (int i = 0; i < 100; i++)
        {
            if (levelPoinsToLevel < points)
            {
                points -= levelPoinsToLevel;
                levelPoinsToLevel *= 1.3f;
                level++;
            }
            else
            {
                break;
            }
        }

        // A prevLevel of 0 means nothing was stored yet, so the first evaluation records the level
        // without paying. A jump of several levels pays once at the new level's rate: going from 2
        // to 4 gives 400 coins.
        if (level > SaveManager.prevLevel && SaveManager.prevLevel > 0)
        {
            SoundManager.Instance.Congrat();
            var coins = level * 100;
            Windows.GetWindow<WindowDialog>().OpenInfo("Ураааа, Ты достиг " + level + " уровня! Держи " + coins + " монет за старания :)", () =>
            {
                Time.timeScale = 1f;
                SoundManager.Instance.MusicVolume();
            });

            // Time stays frozen until the dialog's close callback sets timeScale back to 1; the
            // deltaTime-based timers below stop meanwhile.
            Time.timeScale = 0;

            SaveManager.coinsCount += coins;
        }

        SaveManager.prevLevel = level;

        levelText.text = level.ToString();
        pointsText.text = ((int) SaveManager.levelPoints).ToString();
        // The fill is the leftover points divided by the next level's cost. Example: 250 points
        // spends 100 (level 2) and 130 (level 3), leaving 20 of 169, so the level is 3 and the
        // fill is about 0.12.
        starFill.fillAmount = 1f / levelPoinsToLevel * points;
    }

    void FixedUpdate()
    {
        coinsTip.SetActive(SaveManager.coinsCount > 50 && !SaveManager.coinsPageOpened);
        // The leaderboard tip waits while the coin tip is showing, so at most one tip is visible.
        leaderboardTip.SetActive(SaveManager.levelPoints > 50 && !SaveManager.leaderboardOpened && !coinsTip.activeSelf);
    }

    void Update()
    {
        TouchChecking();
        RateChecking();
        VkChecking();
    }

    void TouchChecking()
    {
        if(Input.GetMouseButton(0))
        {
            // Holding the button resets the idle timer before the timer is tested, so the voice
            // line needs 8 seconds without a press.
            touchTimer = 0f;
        }

        if(touchTimer > 8f)
        {
            if(FindObjectOfType<ActionSelector>().CurrentAction == ActionType.Hand)
            {
                EmotionController.Instance.Say(aloneClips[Random.Range(0, aloneClips.Length)]);
            }

            // The timer resets whether or not a line was spoken, so the check repeats every 8
            // seconds.
            touchTimer = 0f;
        }

        touchTimer += Time.deltaTime;
    }

    void RateChecking()
    {
        rateTimer += Time.deltaTime;

        if (rateTimer > 220f && !SaveManager.rated)
        {
            rateTimer = 0f;

            Action rateIt = () =>
            {
                SaveManager.rated = true;
                Windows.GetWindow<WindowSettings>()._Rate_();
                Windows.GetWindow<WindowDialog>().Close();
                Time.timeScale = 1f;
            };

            // Answering yes leads to a second question; only accepting that one opens the rating
            // page through WindowSettings.
            Action like = () =>
            {
                EmotionController.Instance.Say(likeYes);
                Windows.GetWindow<WindowDialog>().OpenQuestion("А хочешь поставить оценку, чтобы Валерке было приятно? :)", rateIt, () =>
                {
                    Time.timeScale = 1f;
                    EmotionController.Instance.Say(likeNo);
                });
            };


            // rated is set before the question opens, so the prompt appears at most once, whatever
            // the answer.
            SaveManager.rated = true;
            Windows.GetWindow<WindowDialog>().OpenQuestion("Валерке очень интересно, понравилась ли тебе эта игра?", like, () =>
            {
                Time.timeScale = 1f;
                EmotionController.Instance.Say(likeNo);
            });
            EmotionController.Instance.Say(likeQuest);
        }
    }

    void VkChecking()
    {
        vkTimer += Time.deltaTime;
        if (vkTimer > 300)
        {
            // With 200 coins or fewer the prompt is skipped, but the timer still resets, so the
            // next chance comes 300 seconds later.
            if(SaveManager.coinsCount > 200)
            {
                Windows.GetWindow<WindowDialog>().OpenQuestion("У нас есть группа вконтакте! Хочешь посетить?", () =>
               {
                   Windows.GetWindow<WindowSettings>()._OpenVkPage_();
               }, null);
                EmotionController.Instance.Say(vkPageClip);
            }

            vkTimer = 0f;
        }
    }

    #region Buttons

    public void _OpenSettings_()
    {
        Windows.GetWindow<WindowSettings>().Open();
        Windows.GetWindow<WindowGameplay>().Close();
        Close();
    }
    public void _OpenCoins_()
    {
        // Marking the page as seen stops FixedUpdate from showing the coin tip again.
        SaveManager.coinsPageOpened = true;
        Windows.GetWindow<CoinsWindow>().Open();
        Windows.GetWindow<WindowGameplay>().Close();
        Close();
    }

    public void _OpenChat_()
    {
        MainController.Instance.bearCollider.SetActive(false);
        Windows.GetWindow<WindowChat>().Open();
        Windows.GetWindow<WindowGameplay>().Close();
        Close();
    }

    public void _ShowPointsLeaderboard_()
    {
        // Marking the leaderboard as seen does the same for the leaderboard tip.
        SaveManager.leaderboardOpened = true;
        LeaderboardManager.Instance.ReportGameScore(-1);
        LeaderboardManager.Instance.TryShowLeaderboard(-1);
    }
    #endregion

    #region Admin

    public void _ADMIN_Coins_()
    {
        SaveManager.coinsCount += 1000;
        MainController.Instance.UpdateCoinsCount();
        UpdateValues();
    }
    public void _ADMIN_Points_()
    {
        // The change goes through UpdateValues, so crossing a threshold triggers the normal
        // level-up reward and pause.
        SaveManager.levelPoints += 99;
        UpdateValues();
    }
    public void _ADMIN_RemoveAll_()
    {
        // Clears every stored preference, then refreshes the HUD and coin display from the reset
        // values.
        PlayerPrefs.DeleteAll();
        UpdateValues();
        MainController.Instance.UpdateCoinsCount();
    }
    #endregion
}
