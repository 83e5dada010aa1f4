using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MiniGameTests
{
    // Opens a mini-game from the main scene (the first switch shows an interstitial); returns what the screen showed meanwhile.
    static string Open(Session s, int mode)
    {
        s.Do("click ActionSelector _SetActiveAction_ " + mode);
        return s.Do(Enumerable.Repeat(new[] { "wait 0.03", "screen" }, 50).SelectMany(a => a).ToArray());
    }

    // Waits frame by frame until the screen lists an item with one of the names; returns its screen point.
    static Vector2 WaitItem(Session s, params string[] names)
    {
        for (int i = 0; i < 90; i++)
        {
            foreach (Match m in Regex.Matches(s.Do("wait 0.03", "screen"), @"item: (\S+?)(\(Clone\))? at (-?\d+) (-?\d+)"))
            {
                if (names.Contains(m.Groups[1].Value)) return new Vector2(int.Parse(m.Groups[3].Value), int.Parse(m.Groups[4].Value));
            }
        }
        throw new Xunit.Sdk.XunitException("no item " + string.Join("/", names));
    }

    static bool GameOverShown(Session s) => s.Get<WindowGameOver>().gameObject.activeInHierarchy;

    static void WaitGameOver(Session s)
    {
        for (int i = 0; i < 30 && !GameOverShown(s); i++) s.Do("wait 0.2");
        Assert.True(GameOverShown(s));
    }

    static string Swipe(Session s, Vector2 at) => s.Do($"swipe {at.x} {at.y - 100} {at.x} {at.y + 300}");

    // A swipe slices a fruit into two bursting pieces with its sounds, the score and coins go up; a fallen fruit
    // ends the round with score and best kept and reported; back returns to "Main" with the coins.
    [Fact]
    public void SliceScoresThenFallenFruitEndsRoundWithBest()
    {
        using (var s = new Session())
        {
            string opening = Open(s, 4);
            Assert.Contains("process: Загрузка игры...", opening);
            Assert.Contains("-- screen: GameScene,", s.Screen());

            string cut = Swipe(s, WaitItem(s, "Яблоко", "Груша"));
            int score = TSD4ScoreModel.instance.slices;
            Assert.InRange(score, 1, 2);
            Assert.Equal(score, SaveManager.coinsCount);
            Assert.Contains("[sound] sliceSound", cut);
            Assert.Contains("[sound] clip", cut);
            Rigidbody[] pieces = Object.FindObjectsOfType<TSD4Fate>().Select(f => f.GetComponent<Rigidbody>()).ToArray();
            Assert.Equal(2, pieces.Length);
            Assert.True(pieces[0].velocity.x * pieces[1].velocity.x < 0);
            Assert.Contains("Score: Счёт: " + score, s.Screen());

            WaitGameOver(s);
            Assert.Contains($"scoreText: Ваш счет:{score}<size=\"41\"> / (Лучший:{score})</size>", s.Screen());
            Assert.Equal(score, SaveManager.GetGameScore(1));
            string board = s.Do("click WindowGameOver _OpenLeaderboard_");
            Assert.Contains("[leaderboard LEADERBOARD_GAME1_ID]\n  1. Тестер: " + score, board);

            s.Do("click WindowGameOver _BackToValerka_", "wait 0.5");
            string main = s.Screen();
            Assert.Contains("-- screen: Main,", main);
            Assert.Contains("coinsText: " + score, main);
        }
    }

    // Slicing "Валерка" ends the round at once; try again restarts the scene; a lower second score keeps the best.
    [Fact]
    public void SlicingValerkaEndsRoundAndLowerScoreKeepsBest()
    {
        using (var s = new Session())
        {
            Open(s, 4);
            Swipe(s, WaitItem(s, "Яблоко", "Груша"));
            int score = TSD4ScoreModel.instance.slices;
            Assert.True(score > 0);

            TSD4Spawner spawner = Object.FindObjectOfType<TSD4Spawner>();
            Object.Instantiate(spawner.valerkaPrefab, new Vector3(-1.5f, 0, 0), Quaternion.identity);
            s.Do("swipe 168 540 168 740");
            Assert.True(GameOverShown(s));
            Assert.False(spawner.enabled);
            Assert.Equal(score, SaveManager.GetGameScore(1));

            s.Do("click WindowGameOver _TryAgain_", "wait 0.1");
            string again = s.Screen();
            Assert.Contains("-- screen: GameScene,", again);
            Assert.Contains("Score: Счёт: 0", again);
            Assert.False(GameOverShown(s));

            WaitGameOver(s);
            Assert.Contains($"Ваш счет:0<size=\"41\"> / (Лучший:{score})", s.Screen());
            Assert.Equal(score, SaveManager.GetGameScore(1));
        }
    }

    // A drag down fills the power bar, release jumps, landing returns to idle; items fly across; an eatable one
    // gives its coins and a point, a bee ends the round with the best kept.
    [Fact]
    public void JumpEatsBerriesUntilBeeEndsRound()
    {
        using (var s = new Session())
        {
            Assert.Contains("process: Переходим на травку...", Open(s, 5));
            JumpSwiper swiper = Object.FindObjectOfType<JumpSwiper>();
            s.Do("mouse down 360 352", "mouse drag 360 300");
            Assert.True(swiper.powerFill.rectTransform.sizeDelta.x > 0);
            Assert.Contains("[sound] jumpClip", s.Do("mouse up 360 300", "wait 0.2"));
            Assert.Equal("Jump", swiper.jmc.animat.currentClip);
            Assert.True(swiper.rigid.transform.position.y > -2.2f);
            for (int i = 0; i < 45 && swiper.jumped; i++) s.Do("wait 0.03");
            Assert.False(swiper.jumped);
            Assert.Equal("Idle", swiper.jmc.animat.currentClip);

            WaitItem(s, "Малина", "Мёд", "Пчела");
            Transform fly = Object.FindObjectOfType<FlyItem>().transform;
            float x = fly.position.x;
            s.Do("wait 0.2");
            Assert.True(Mathf.Abs(fly.position.x - x) > 0.3f);

            ItemSpawner spawner = Object.FindObjectOfType<ItemSpawner>();
            Vector3 bear = swiper.rigid.transform.position;
            GameObject berry = Object.Instantiate(spawner.items[1].prefab, bear, Quaternion.identity);
            Assert.Contains("[sound] eatSounds", s.Do("wait 0.1"));
            Assert.Equal(3, SaveManager.coinsCount);
            Assert.Contains("scoreText: 1", s.Screen());
            Assert.True(berry == null);

            Object.Instantiate(spawner.items[2].prefab, bear, Quaternion.identity);
            s.Do("wait 0.1");
            Assert.True(GameOverShown(s));
            Assert.Contains("Ваш счет:1<size=\"41\"> / (Лучший:1)", s.Screen());
            Assert.Equal(1, SaveManager.GetGameScore(2));
        }
    }

    // After a bee, eatable items give nothing; a lower second round keeps the jump best.
    [Fact]
    public void JumpAfterBeeGivesNothingAndKeepsBest()
    {
        using (var s = new Session())
        {
            Open(s, 5);
            Vector3 bear = Object.FindObjectOfType<JumpSwiper>().rigid.transform.position;
            ItemSpawner spawner = Object.FindObjectOfType<ItemSpawner>();
            Object.Instantiate(spawner.items[0].prefab, bear, Quaternion.identity);
            s.Do("wait 0.1");
            Object.Instantiate(spawner.items[2].prefab, bear, Quaternion.identity);
            s.Do("wait 0.1");
            Assert.True(GameOverShown(s));
            Object.Instantiate(spawner.items[1].prefab, bear, Quaternion.identity);
            s.Do("wait 0.1");
            Assert.Equal(1, SaveManager.coinsCount);
            Assert.Equal(1, SaveManager.GetGameScore(2));

            s.Do("click WindowGameOver _TryAgain_", "wait 0.1");
            spawner = Object.FindObjectOfType<ItemSpawner>();
            Object.Instantiate(spawner.items[2].prefab, bear, Quaternion.identity);
            s.Do("wait 0.1");
            Assert.Contains("Ваш счет:0<size=\"41\"> / (Лучший:1)", s.Screen());
            Assert.Equal(1, SaveManager.GetGameScore(2));
        }
    }

    // Stars that reach the bear are collected with coins and the coin sound; one that passes by stays.
    [Fact]
    public void SpaceStarsReachingBearAreCollected()
    {
        using (var s = new Session())
        {
            Assert.Contains("process: Улетаем в космос...", Open(s, 6));
            string flight = s.Do("wait 3");
            Assert.Equal(2, Regex.Matches(flight, @"\[sound\] coinClip").Count);
            Assert.Equal(2, SaveManager.coinsCount);
            Assert.Single(Regex.Matches(s.Screen(), "item: Звезда"));
        }
    }
}
