using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MainSceneTests
{
    const string Paint = "click ActionSelector _SetActiveAction_ 2";

    static string Line(string screen, string prefix) => screen.Split('\n').Last(l => l.StartsWith(prefix));

    static string[] Names(string screen) => Regex.Matches(screen, "productNameText: (.*)").Select(m => m.Groups[1].Value).ToArray();

    static string[] Wears(string screen) => Regex.Match(screen, "wears: ([^;]*);").Groups[1].Value.Split(", ", StringSplitOptions.RemoveEmptyEntries).OrderBy(n => n).ToArray();

    static ProductObject Item(string name) => Object.FindObjectsOfType<ProductObject>().First(p => p.prod != null && p.prod.name == name);

    // A later launch: saved data first, then the start.
    static Session Saved(Action save)
    {
        var s = new Session(start: false);
        Application.persistentDataPath = s.Data;
        save();
        s.Start();
        return s;
    }

    // On the first launch only, the other-game window opens after 3 s; its back button returns to gameplay.
    [Fact]
    public void FirstLaunchWindowOpensOnceAndGoesBack()
    {
        using (var s = new Session())
        {
            Assert.Equal("windows: WindowGameplay", Line(s.Do("wait 2.5", "screen"), "windows:"));
            Assert.Equal("windows: WindowGameplay, WindowAnotherGame", Line(s.Do("wait 1", "screen"), "windows:"));
            Assert.Equal("windows: WindowGameplay", Line(s.Do("click WindowAnotherGame _BackToGameplay_", "screen"), "windows:"));
            s.Start();
            Assert.Equal("windows: WindowGameplay", Line(s.Do("wait 4", "screen"), "windows:"));
        }
    }

    // Taps on the head, belly and a hand click and play that part; a swipe scrubs a push and springs back, a downward one not sideways.
    [Fact]
    public void TapsPlayPartsAndSwipeSpringsBack()
    {
        using (var s = new Session())
        {
            string head = s.Do("wait 2", "tap Head", "screen");
            Assert.Contains("[sound] touchMouseClip", head);
            Assert.Contains("[sound] touchEyesClips", head);
            Assert.Contains("bear: Head;", head);
            string belly = s.Do("wait 1.1", "tap Puzo", "screen");
            Assert.Matches(@"\[sound\] (touchPuzoShortClips|touchPuzoLongClips|fartPhraseClip)", belly);
            Assert.Contains("bear: Puzo;", belly);
            Assert.Contains("bear: HandLeft;", s.Do("wait 1.1", "tap HandLeft", "screen"));

            string side = Regex.Match(s.Do("wait 1.1", "mouse down 360 640", "mouse drag 480 640", "screen"), "bear: Push(Left|Right);").Groups[1].Value;
            Assert.NotEqual("", side);
            Assert.True(ModelController.Instance.animat.freezeTime);
            string back = s.Do("mouse up 480 640", "screen");
            Assert.Contains("[sound] jellyBack", back);
            Assert.Contains("bear: PushBack" + side + ";", back);
            // A tap after a swipe is a tap again, not a spring-back.
            string tap = s.Do("wait 2", "tap Head", "screen");
            Assert.True(!tap.Contains("jellyBack") && tap.Contains("bear: Head;"));
            Assert.Contains("bear: PushUp;", s.Do("wait 2", "mouse down 360 640", "mouse drag 360 520", "screen"));
            Assert.DoesNotMatch("PushBack(Left|Right)", s.Do("mouse up 360 520", "screen"));
        }
    }

    // A speaking mouth cycles talking textures for the clip's length, then returns; locked eyes return.
    [Fact]
    public void TalkingMouthCyclesThenReturnsAndEyesReturn()
    {
        using (var s = new Session())
        {
            Material mouth = ModelController.Instance.bearMesh.materials[1], eyes = ModelController.Instance.bearMesh.materials[2];
            // The greeting speaks at 1 s; a head tap meanwhile locks the eyes but can't speak over it.
            string tap = s.Do("wait 1.1", "tap Head");
            Assert.True(tap.Contains("[sound] touchMouseClip") && !tap.Contains("touchEyesClips"));
            Texture locked = eyes.GetTexture("_MainTex");
            Assert.NotNull(locked);
            var talking = Enumerable.Range(0, 5).Select(i => { s.Do("wait 0.05"); return mouth.GetTexture("_MainTex"); }).Distinct().ToList();
            Assert.True(EmotionController.Instance.lockMouth);
            Assert.True(talking.Count >= 2);
            Assert.NotEqual(locked, eyes.GetTexture("_MainTex"));

            s.Do("wait 0.5");
            Texture after = mouth.GetTexture("_MainTex");
            Assert.False(EmotionController.Instance.lockMouth);
            Assert.DoesNotContain(after, talking);
            s.Do("wait 0.3");
            Assert.Same(after, mouth.GetTexture("_MainTex"));
        }
    }

    static void AssertMeter(ValuesController values, int i, float value)
    {
        Assert.InRange(values.values[i], value - 2, value + 2);
        Assert.Equal(1 - values.values[i] / 100, values.circleFills[i].fillAmount, 3);
        Assert.Same(values.colorSprites[value < 25 ? 2 : value < 60 ? 1 : 0], values.colorCircles[i].sprite);
    }

    // On the very first run the meters are partly empty; AddPoints refills one; fill and colour follow.
    [Fact]
    public void FirstRunMetersPartlyEmptyAndPointsRefill()
    {
        using (var s = new Session())
        {
            var values = Object.FindObjectOfType<ValuesController>();
            float[] before = values.values.ToArray();
            Assert.All(before, v => Assert.InRange(v, 0, 84));
            s.Do("click ValuesController AddPoints Hand 3600", "wait 0.1");
            AssertMeter(values, 0, 100);
            for (int i = 1; i < 4; i++) Assert.InRange(values.values[i], before[i] - 1, before[i]);
        }
    }

    // Meters drain from saved time stamps (under 5 reads empty); after a long absence points refill from empty.
    [Fact]
    public void MetersDrainFromSavedStamps()
    {
        int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        int[] stamps = { now - 3500, now - 1500, now - 2000, now - 100000 };
        using (var s = Saved(() => { PlayerPrefs.SetInt("Already", 1); for (int i = 0; i < 4; i++) PlayerPrefs.SetInt("Timestamp" + i, stamps[i]); }))
        {
            var values = Object.FindObjectOfType<ValuesController>();
            s.Do("wait 0.1");
            float[] expected = { 0, 50, 16.7f, 0 };
            for (int i = 0; i < 4; i++) AssertMeter(values, i, expected[i]);
            s.Do("click ValuesController AddPoints Weapon 2000", "wait 0.1");
            AssertMeter(values, 3, 50);
        }
    }

    // Each mode shows its page, window and colliders; every third switch shows an interstitial first.
    [Fact]
    public void ModesSwitchPagesAndEveryThirdShowsAd()
    {
        using (var s = new Session())
        {
            var selector = Object.FindObjectOfType<ActionSelector>();
            GameObject[] pages = selector.actionsObjects;
            s.Do("click ActionSelector _SetActiveAction_ 1");
            Assert.True(pages[0].activeSelf);
            string clothes = s.Do("wait 1.5", "screen");
            Assert.Contains("[ads] interstitial", clothes);
            Assert.Contains("WindowClothes", Line(clothes, "windows:"));
            Assert.True(!pages[0].activeSelf && pages[1].activeSelf);

            Assert.DoesNotContain("[ads]", s.Do("click ActionSelector _SetActiveAction_ 3"));
            Assert.True(pages[3].activeSelf && selector.bearCollider.enabled && !selector.bearMeshCollider.enabled);
            Assert.DoesNotContain("WindowClothes", Line(s.Screen(), "windows:"));
            s.Do(Paint, "wait 0.5");
            Assert.True(pages[2].activeSelf && !selector.bearCollider.enabled && selector.bearMeshCollider.enabled);
            Assert.Equal(selector.cameraPosBrush.position, selector.camera3D.transform.position);

            s.Do("click ActionSelector _SetActiveAction_ 0");
            Assert.False(pages[0].activeSelf);
            Assert.Contains("[ads] interstitial", s.Do("wait 1.5"));
            Assert.True(pages[0].activeSelf && !pages[2].activeSelf && !selector.bearMeshCollider.enabled);
        }
    }

    // The bear wears exactly the applied cloth of each type; unapply takes it off; the next start wears them again.
    [Fact]
    public void BearWearsAppliedClothOfEachType()
    {
        using (var s = new Session())
        {
            s.Do("click ActionSelector _SetActiveAction_ 1", "wait 1.5", "click ProductObject@Шапка _Apply_");
            Assert.Equal(new[] { "Шапка" }, Wears(s.Screen()));
            Assert.Equal(new[] { "Кепка", "Очки" }, Wears(s.Do("click ProductObject@Кепка _Apply_", "click ProductObject@Очки _Apply_", "screen")));
            Assert.Equal(new[] { "Очки" }, Wears(s.Do("click ProductObject@Кепка _Unapply_", "screen")));
            s.Do("click ProductObject@Футболка _Apply_");
            s.Start();
            Assert.Equal(new[] { "Очки", "Футболка" }, Wears(s.Screen()));
        }
    }

    // Shops list by level then price, exclusives only once owned; buying takes the price and gives the item.
    [Fact]
    public void ShopListsByLevelThenPriceAndBuyGivesItem()
    {
        using (var s = new Session())
        {
            SaveManager.BuyProduct(ProductType.Color, "Зелёный");
            string brushes = s.Do("click WindowGameplay _ADMIN_Coins_", Paint, "wait 1.5", "click PainterPage _OpenBrushes_", "screen");
            Assert.Equal(new[] { "Свой текст", "Звезда", "Молния", "Череп" }, Names(brushes));
            Assert.Contains("coinsCount: 950", s.Do("click ProductObject@Звезда _Buy_", "screen"));
            Assert.True(SaveManager.IsProductBought(ProductType.Brush, "Звезда"));

            string colours = s.Do("click WindowBrushes _BackToGameplay_", "click PainterPage _OpenColors_", "screen");
            Assert.Equal(new[] { "Коричневый", "Зелёный", "Белый", "Розовый" }, Names(colours));
        }
    }

    // Too low a level or too few coins refuse the item with their message; the lock follows the HUD's level.
    [Fact]
    public void ShopRefusesWithoutLevelOrCoins()
    {
        using (var s = Saved(() => SaveManager.levelPoints = 225))
        {
            string screen = s.Do(Paint, "wait 1.5", "click PainterPage _OpenBrushes_", "screen");
            Assert.Contains("levelText: 2", screen);
            Assert.Contains("levelNeededText: УРОВЕНЬ 3", screen);
            s.Do("click ProductObject@Череп _LevelLock_");
            Assert.Equal("Нужно достигнуть 3 уровня", s.Dialog);

            s.Do("click WindowDialog _OK_", "click ProductObject@Звезда _Buy_");
            Assert.Equal("Недостаточно монет.", s.Dialog);
            Assert.Equal(0, SaveManager.coinsCount);
            Assert.False(SaveManager.IsProductBought(ProductType.Brush, "Звезда"));
        }
    }

    // The rewarded video gives an ad item and starts the shared 30 s cooldown with its timer text.
    [Fact]
    public void AdVideoGivesItemAndStartsCooldown()
    {
        using (var s = new Session())
        {
            s.Do("click WindowGameplay _ADMIN_Points_", "click WindowGameplay _ADMIN_Points_", "click WindowDialog _OK_", Paint, "wait 1.5", "click PainterPage _OpenBrushes_", "wait 0.1");
            Assert.True(Item("Молния").adsWatch.activeSelf);
            Assert.Contains("[ads] video rewardedVideo: Finished", s.Do("click ProductObject@Молния _ShowAds_"));
            Assert.Equal("Добавлен продукт: Молния", s.Dialog);
            Assert.True(SaveManager.IsProductBought(ProductType.Brush, "Молния"));

            // The cooldown is shared: the colours' ad item waits, showing the time left.
            Assert.Matches("timerText: 0:2[89]", s.Do("click WindowDialog _OK_", "click WindowBrushes _BackToGameplay_", "click PainterPage _OpenColors_", "wait 1", "screen"));
            Assert.False(Item("Розовый").adsWatch.activeSelf);
            s.Do("wait 29.5");
            Assert.True(Item("Розовый").adsWatch.activeSelf);
            Assert.Equal("", Item("Розовый").timerText.text);
        }
    }

    // With no video ready an ad item is sold for coins.
    [Fact]
    public void AdItemSoldForCoinsWithoutVideo()
    {
        using (var s = new Session())
        {
            UnityEngine.Advertisements.Advertisement.isInitialized = false;
            s.Do("click WindowGameplay _ADMIN_Coins_", Paint, "wait 1.5", "click PainterPage _OpenBrushes_", "wait 0.1");
            Assert.True(Item("Молния").buttonBuy.activeSelf && !Item("Молния").adsWatch.activeSelf);
            Assert.DoesNotContain("[ads]", s.Do("click ProductObject@Молния _Buy_"));
            Assert.Equal(920, SaveManager.coinsCount);
            Assert.True(SaveManager.IsProductBought(ProductType.Brush, "Молния"));
        }
    }

    // Applying a colour colours the bear's body.
    [Fact]
    public void AppliedColourColoursBear()
    {
        using (var s = new Session())
        {
            s.Do("click WindowGameplay _ADMIN_Coins_", Paint, "wait 1.5", "click PainterPage _OpenColors_", "click ProductObject@Белый _Buy_", "click ProductObject@Белый _Apply_");
            Material body = ModelController.Instance.bearMesh.materials[0];
            Assert.Equal(Color.white, body.color);
            Assert.Equal(900, SaveManager.coinsCount);
            s.Do("click PainterPage _OpenColors_", "click ProductObject@Коричневый _Buy_", "click ProductObject@Коричневый _Apply_");
            Assert.Equal(new Color(0.55f, 0.35f, 0.2f), body.color);
        }
    }

    // The FPS readout, the brush-mode label (the painter takes the mode) and size slider, and a SuperButton pressed.
    [Fact]
    public void SmallPartsShowAndClick()
    {
        using (var s = new Session())
        {
            Assert.DoesNotContain("label:", s.Screen());
            Assert.Matches(@"label: [\d.]+ ms \(\d+ fps\)", s.Do("set FPS showFps true", "wait 0.5", "screen"));

            Assert.Contains("guiTextMode: <b>Mode:</b><color=orange>PAINT</color>", s.Do(Paint, "wait 1.5", "click GUIManager SetBrushMode 1", "screen"));
            Assert.Contains("guiTextMode: <b>Mode:</b><color=purple>DECAL</color>", s.Do("click GUIManager SetBrushMode 0", "screen"));
            Assert.Contains("mode = DECAL", s.Do("inspect TexturePainter mode"));
            var gui = s.Get<GUIManager>();
            gui.sizeSlider.value = 2;
            s.Do("click GUIManager UpdateSizeSlider");
            Assert.Equal(Vector3.one * 2, gui.painter.brushCursor.transform.localScale);

            var button = s.Get<SuperButton>();
            Vector3 size = button.transform.localScale;
            Assert.Contains("[sound] clickClip", s.Do("click SuperButton OnPointerDown"));
            Assert.Equal(size * 0.95f, button.transform.localScale);
            s.Do("click SuperButton OnPointerUp");
            Assert.Equal(size, button.transform.localScale);
        }
    }

    // With ads removed the third switch runs at once, with no interstitial.
    [Fact]
    public void AdsRemovedSwitchStillWorks()
    {
        using (var s = Saved(() => SaveManager.adsRemoved = true))
        {
            s.Do("click ActionSelector _SetActiveAction_ 1");
            Assert.True(Object.FindObjectOfType<ActionSelector>().actionsObjects[1].activeSelf);
            Assert.DoesNotContain("[ads]", s.Do("wait 1.5"));
        }
    }
}
