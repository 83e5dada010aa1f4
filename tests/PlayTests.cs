/*
 * Plays the game end to end through a Session, one per test in a using block, driven by text
 * commands: clicks on a named object's method, taps, mouse presses, waits, forced video results,
 * typing, and showing or hiding objects. Session.Do returns what those commands printed, so
 * sounds, opened addresses, sign-in, leaderboards and Android calls are checked by their printed
 * lines. Other checks read the open dialog's text, the screen dump, SaveManager's saved values and
 * the fields of live scene objects. The asserts assume that each new Session starts from empty
 * saved data, with no coins or points and level 1.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class PlayTests
{
    /// <summary>
    /// Paint and Weapons pick actions 2 and 3 through ActionSelector; Vk and Store are the lines
    /// that Application.OpenURL prints for the group page and the store page.
    /// </summary>
    const string Paint = "click ActionSelector _SetActiveAction_ 2", Vk = "[open url] https://vk.com/VK_GROUP_ID";
    /// <summary>
    /// Press and Release are a mouse down and up at the same point, 360,500, on the 720 by 1280
    /// screen.
    /// </summary>
    const string Store = "[open url] market://details?id=com.Company.ProductName", Press = "mouse down 360 500", Release = "mouse up 360 500";
    /// <summary>
    /// The admin buttons add fixed amounts: AddPoints gives 99 points each time (99, then 198 in
    /// the level test) and AddCoins gives 1000 coins (200 becomes 1200).
    /// </summary>
    const string Brushes = "click PainterPage _OpenBrushes_", AddCoins = "click WindowGameplay _ADMIN_Coins_", AddPoints = "click WindowGameplay _ADMIN_Points_";
    const string Ok = "click WindowDialog _OK_", Yes = "click WindowDialog _YES_", Weapons = "click ActionSelector _SetActiveAction_ 3";

    /// <summary>
    /// Writes a private float of the live WindowGameplay by reflection, so a test can set a timer
    /// just short of its limit instead of waiting minutes; a wrong field name makes GetField return
    /// null and the call throw.
    /// </summary>
    static void SetTimer(Session s, string field, float value)
    {
        typeof(WindowGameplay).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(s.Get<WindowGameplay>(), value);
    }

    /// <summary>
    /// The inspect command prints a line of the form "field = value", and trimming drops the line
    /// break so the asserts can compare exact text.
    /// </summary>
    static string Inspect(Session s, string what) => s.Do("inspect " + what).Trim();

    /// <summary>
    /// Gives the icon sprite's name and the projectile line, for example "Сюрикен,
    /// currentProjectile = Shuriken(Clone)"; just after a throw, nothing follows the equals sign.
    /// </summary>
    static string Weapon(Session s) => s.Get<WeaponPage>().currentWeaponIcon.sprite.name + ", " + Inspect(s, "WeaponPage currentProjectile");

    /// <summary>
    /// A tolerance of 0.01 is used because rotated vectors and Euler angles come out of float math
    /// and seldom match exactly.
    /// </summary>
    static bool Near(Vector3 a, Vector3 b) => (a - b).magnitude < 0.01f;

    // A brush on the cursor, moved by a press; apply stamps, saves the canvas, uses it up; clear after "yes".
    [Fact]
    public void BrushStampsSavesCanvasIsUsedUpAndClearEmpties()
    {
        using (var s = new Session())
        {
            var painter = Object.FindObjectOfType<TexturePainter>();
            // The coins are added first so that the star brush can be bought; applying it then
            // puts its sprite on the brush cursor.
            s.Do(Paint, "wait 1.5", Brushes, AddCoins, "click ProductObject@Звезда _Buy_", "click ProductObject@Звезда _Apply_");
            Assert.Equal("sprite = Звезда", Inspect(s, "SpriteRenderer@BrushCursor sprite"));
            Vector3 before = painter.brushCursor.transform.position;
            // A press and release with the brush on moves the cursor, so its position must differ
            // from the one it had before.
            s.Do(Press, Release);
            Assert.NotEqual(before, painter.brushCursor.transform.position);
            // The short wait lets the apply finish before the canvas file is looked for in the
            // session's data folder.
            s.Do("click PainterPage _Apply_", "wait 0.2");
            Assert.True(File.Exists(Path.Combine(s.Data, "CanvasTexture.png")));
            // The applied brush is counted once, the selection is emptied and the star is no
            // longer owned, so a bought brush is spent by one use.
            Assert.Equal((1, "", false), (SaveManager.BrushesCount, SaveManager.SelectedBrush, SaveManager.IsProductBought(ProductType.Brush, "Звезда")));
            s.Do("click PainterPage _Clear_");
            Assert.Equal("Вы уверены, что хотите удалить все татуировки?", s.Dialog);
            // Answering no keeps the count; only a yes clears it to 0 and sets the painter's
            // clearTexture on the canvas material.
            s.Do("click WindowDialog _NO_");
            Assert.Equal(1, SaveManager.BrushesCount);
            s.Do("click PainterPage _Clear_", Yes);
            Assert.Equal(0, SaveManager.BrushesCount);
            Assert.Same(painter.clearTexture, painter.canvasMesh.material.GetTexture("_MainTex"));
        }
    }

    // Size, rotate, mirror, turning the bear, unapply; rule: an exclusive brush is not used up.
    [Fact]
    public void CursorTransformsUnapplyAndExclusiveBrushStays()
    {
        using (var s = new Session())
        {
            // The heart is given through SaveManager directly, so no coins are needed to apply it.
            SaveManager.BuyProduct(ProductType.Brush, "Сердце");
            var painter = Object.FindObjectOfType<TexturePainter>();
            Transform cursor = painter.brushCursor.transform, bear = s.Get<PainterPage>().bearObject;
            s.Do(Paint, "wait 1.5", Brushes, "click ProductObject@Сердце _Apply_");
            Vector3 scale = cursor.localScale, bearUp = bear.rotation * Vector3.up, cursorUp = cursor.rotation * Vector3.up;
            // Two turns swing the bear by 180 degrees about the vertical: its up vector keeps y
            // while x and z change sign, and the cursor's up vector is reversed; the 0.4 s wait
            // lets the turn finish.
            s.Do("click PainterPage _Rotate_", "click PainterPage _Rotate_", "wait 0.4");
            Assert.True(Near(bear.rotation * Vector3.up, new Vector3(-bearUp.x, bearUp.y, -bearUp.z)) && Near(cursor.rotation * Vector3.up, -cursorUp));
            s.Do("click TexturePainter _ChangeSize_");
            Assert.Equal(scale * 1.5f, cursor.localScale);
            // One press makes the cursor 1.5 times larger and five more bring it back, so the
            // sizes go round in a cycle of six presses.
            s.Do(Enumerable.Repeat("click TexturePainter _ChangeSize_", 5).ToArray());
            Assert.Equal(scale, cursor.localScale);
            s.Do("click TexturePainter _Rotate_", "click TexturePainter _Mirror_");
            // After one rotate and one mirror the cursor must stand at (0, 180, 200); on a failure
            // the message shows the angles it had.
            Assert.True(Near(cursor.eulerAngles, new Vector3(0, 180, 200)), cursor.eulerAngles.ToString());
            s.Do("click PainterPage _UnApply_");
            // Unapplying takes the sprite off the cursor and empties the selected brush.
            Assert.Equal((null, ""), (painter.brushCursorRenderer.sprite as Sprite, SaveManager.SelectedBrush));
            s.Do(Brushes, "click ProductObject@Сердце _Apply_", Press, Release, "click PainterPage _Apply_");
            // Though the apply counts one brush, the heart stays owned, unlike the star in the
            // first test.
            Assert.Equal((1, true), (SaveManager.BrushesCount, SaveManager.IsProductBought(ProductType.Brush, "Сердце")));
        }
    }

    // Own-text window: fonts cycle, empty text ignored, the text goes on the cursor.
    [Fact]
    public void OwnTextBrushCyclesFontsAndPutsTextOnCursor()
    {
        using (var s = new Session())
        {
            var painter = Object.FindObjectOfType<TexturePainter>();
            var window = s.Get<WindowCustomBrush>();
            // The product's name holds a space, so it is quoted to stay one argument of the
            // command.
            s.Do(Paint, "wait 1.5", Brushes, AddCoins, "click \"ProductObject@Свой текст\" _Buy_", "click \"ProductObject@Свой текст\" _Apply_");
            Assert.True(window.gameObject.activeSelf);
            Font first = window.input.textComponent.font;
            // One font change gives a different font, and three bring back the first, so three
            // fonts are cycled.
            s.Do("click WindowCustomBrush _ChangeFont");
            Assert.NotSame(first, window.input.textComponent.font);
            // Setting an empty text leaves the window open and the cursor without a sprite.
            s.Do("click WindowCustomBrush _ChangeFont", "click WindowCustomBrush _ChangeFont", "click WindowCustomBrush _SetText_");
            Assert.Same(first, window.input.textComponent.font);
            Assert.Equal((true, null), (window.gameObject.activeSelf, painter.brushCursorRenderer.sprite as Sprite));
            // Typing fills the window's input field; setting that text closes the window and keeps
            // the font chosen for the text mesh.
            s.Do("type WindowCustomBrush input Привет", "click WindowCustomBrush _SetText_");
            Assert.Equal((false, first), (window.gameObject.activeSelf, window.tatooMesh.font));
            Assert.NotNull(painter.brushCursorRenderer.sprite);
            Assert.Contains("CursorText: Привет", s.Screen());
        }
    }

    // A thrown projectile hits, pushes, angers the bear, sticks, a new one comes, and the bear comes to rest, so each
    // later throw at the head, belly or a hand hits too; buying or applying darts switches.
    [Fact]
    public void ThrownProjectileHitsAndIsReplacedAndDartsSwitchWeapon()
    {
        using (var s = new Session())
        {
            // The wait lets the weapon page finish opening, and the shuriken is the weapon
            // selected from the start.
            s.Do(Weapons, "wait 2");
            Assert.Equal("Сюрикен, currentProjectile = Shuriken(Clone)", Weapon(s));
            Rigidbody bear = s.Get<WeaponPage>().bearCollider.GetComponent<Rigidbody>();
            Transform stuck = Object.FindObjectOfType<ActionSelector>().projectilePlace.transform;
            // A tap aimed at the bear throws; 0.15 s later the push sound has played, the bear
            // moves away along z, and the stuck copy under projectilePlace has no Projectile
            // component left.
            string said = s.Do("tap 360 400", "wait 0.15");
            Assert.Contains("[sound] pushClip", said);
            Assert.True(bear.velocity.z > 0);
            Assert.Null(stuck.GetChild(0).GetComponent<Projectile>());
            Assert.Equal("currentEyesType = Lock", Inspect(s, "EmotionController currentEyesType"));
            // While he speaks (a random draw) the mouth talks instead.
            bool speaks = said.Contains("[sound] longClips") || said.Contains("[sound] shortClips");
            string mouth = Inspect(s, "EmotionController currentMouth");
            // Exactly one of the two must hold: either he speaks, or the mouth shows Angry.
            Assert.True(speaks != (mouth == "currentMouth = Angry"), mouth);
            Assert.Equal("Сюрикен, currentProjectile =", Weapon(s));
            // The next projectile is missing right after the throw and is back 0.4 s later.
            s.Do("wait 0.4");
            Assert.Equal("Сюрикен, currentProjectile = Shuriken(Clone)", Weapon(s));
            // The points are the head and belly, each twice, and both hands; after each
            // second-long wait the bear must be at rest again, so every tap hits the same spots.
            foreach (string point in new[] { "360 640", "360 435", "219 474", "501 474", "360 640", "360 435" })
            {
                Assert.Contains("[sound] pushClip", s.Do("tap " + point, "wait 1"));
                Assert.Equal(Vector3.zero, bear.velocity);
                Assert.Equal("Сюрикен, currentProjectile = Shuriken(Clone)", Weapon(s));
            }
            // The first throw and the six that follow leave seven projectiles stuck.
            Assert.Equal(7, stuck.childCount);
            // The two AddPoints calls reach level 2, whose reward dialog Ok closes before the
            // weapon shop is opened.
            s.Do(AddCoins, AddPoints, AddPoints, Ok, "click WeaponPage _OpenWeaponShop_", "click ProductObject@Дротики _Buy_");
            string afterBuy = Weapon(s);
            Assert.True(SaveManager.IsProductBought(ProductType.Weapon, "Дротики"));
            s.Do("click ProductObject@Дротики _Apply_");
            Assert.Equal("Дротики, currentProjectile = Dart(Clone)", Weapon(s));
            // The weapon read right after the purchase is already the dart, so buying switches
            // weapons as applying does.
            Assert.Equal("Дротики, currentProjectile = Dart(Clone)", afterBuy);
        }
    }

    // Videos (skipped, failed, watched with its cooldown) and the group give their coins.
    [Fact]
    public void CoinsWindowVideoAndGroupGiveCoins()
    {
        using (var s = new Session())
        {
            var coins = s.Get<CoinsWindow>();
            // Each video command sets the result of the next show only; the third show gets
            // Finished by default and pays.
            s.Do("wait 1", "click WindowGameplay _OpenCoins_", "video skipped", "click CoinsWindow _ShowAdsForCoins_");
            Assert.Equal("Чтобы получить награду, нужно посмотреть видео полностью!", s.Dialog);
            s.Do(Ok, "video failed", "click CoinsWindow _ShowAdsForCoins_");
            // A skipped or failed video gives no coins, only a message in the dialog.
            Assert.Equal(("Ошибка загрузки видео!", 0), (s.Dialog, SaveManager.coinsCount));
            s.Do(Ok, "click CoinsWindow _ShowAdsForCoins_");
            Assert.Equal(("Тебе начислено 100 дополнительных монет!", 100), (s.Dialog, SaveManager.coinsCount));
            // A watched video starts a 35 s cooldown that shows as 0:35 and hides the watch
            // button; one second later the timer reads 0:34.
            Assert.Equal(("0:35", false), (coins.timerText.text, coins.adsWatch.activeSelf));
            s.Do(Ok, "wait 1");
            Assert.Equal("0:34", coins.timerText.text);
            // Joining the group adds 300 coins to the 100 from the video, swaps the join button
            // for the already-joined one, and opens the group page.
            string printed = s.Do("click CoinsWindow _EnterVk_");
            Assert.Equal(("Добавлено 300 монет!", 400), (s.Dialog, SaveManager.coinsCount));
            Assert.Equal((false, true), (coins.buttonEnter.activeSelf, coins.buttonAlready.activeSelf));
            Assert.Contains(Vk, printed);
        }
    }

    // Level, star and points; a new level pauses with its reward, once; admin erase.
    [Fact]
    public void NewLevelPausesAndRewardsOnceAndAdminErases()
    {
        using (var s = new Session())
        {
            var hud = s.Get<WindowGameplay>();
            // 99 points is still level 1 with no dialog; the second AddPoints makes 198, passes
            // level 2, plays the congratulation sound and pays 200 coins.
            s.Do(AddPoints);
            Assert.Equal(("99", "1", ""), (hud.pointsText.text, hud.levelText.text, s.Dialog));
            Assert.Contains("[sound] congratClip", s.Do(AddPoints));
            Assert.Equal("Ураааа, Ты достиг 2 уровня! Держи 200 монет за старания :)", s.Dialog);
            Assert.Equal(("198", "2", 200), (hud.pointsText.text, hud.levelText.text, SaveManager.coinsCount));
            // The star shows progress inside level 2: 198 - 100 = 98 points out of the 130 that
            // lie between the thresholds 100 and 230.
            Assert.Equal(98f / 130f, hud.starFill.fillAmount, 3);
            float time = Time.time;
            s.Do("wait 1");
            // The reward dialog sets timeScale to 0, so Time.time stays where it was during the
            // wait.
            Assert.Equal((0f, time), (Time.timeScale, Time.time));
            s.Do(Ok, AddCoins);
            // Ok restores full speed; 200 + 1000 = 1200 coins with no new dialog, so the level
            // reward is paid once.
            Assert.Equal((1f, 1200, ""), (Time.timeScale, SaveManager.coinsCount, s.Dialog));
            s.Do("click WindowGameplay _ADMIN_RemoveAll_");
            // The admin erase resets the HUD to 0 coins, 0 points and level 1.
            Assert.Equal(("0", "0", "1"), (hud.coinsText.text, hud.pointsText.text, hud.levelText.text));
        }
    }

    // Level 2 over 100 points, 3 over 230; the shop's level lock agrees with the HUD.
    [Fact]
    public void LevelThresholdsAgreeInHudAndShop()
    {
        using (var s = new Session())
        {
            var hud = s.Get<WindowGameplay>();
            // The thresholds are strict: 100 points stays at level 1, 101 reaches level 2 (200
            // coins), 230 stays at 2, and 231 reaches level 3, which adds 300 for 500 in all.
            foreach (var (points, level, coins) in new[] { (100f, "1", 0), (101f, "2", 200), (230f, "2", 200), (231f, "3", 500) })
            {
                SaveManager.levelPoints = points;
                // UpdateValues makes the HUD read the points that were set directly; Ok closes the
                // level-up dialog where one opens.
                s.Do("click WindowGameplay UpdateValues", Ok);
                Assert.Equal((level, coins), (hud.levelText.text, SaveManager.coinsCount));
                if (points != 230f) continue;
                s.Do(Brushes);
                // At 230 points the HUD shows level 2, so the level-3 skull brush must be locked;
                // the message reports the level the shop used.
                ProductObject skull = s.Get<WindowBrushes>().GetComponentsInChildren<ProductObject>().Single(p => p.prod.name == "Череп");
                Assert.True(skull.buttonLevelLock.activeSelf, "level 3 brush open at HUD level 2: shop level " + hud.GetLevel);
            }
        }
    }

    // The lonely clip after 8 quiet s, the rate chain after 220 s, the group question after 300 s.
    [Fact]
    public void PromptsComeOnTime()
    {
        using (var s = new Session())
        {
            // With 200 coins the group question does not come when its timer runs out, while 201
            // lets it come, as set further down.
            SaveManager.coinsCount = 200;
            // The tap at the screen's corner resets the quiet time: 6 s, a tap, then 4 s is too
            // short for the 8 s, and 5 s more makes 9.
            Assert.DoesNotContain("[sound] aloneClips", s.Do("wait 6", "tap 100 1200", "wait 4"));
            Assert.Contains("[sound] aloneClips", s.Do("wait 5"));
            // Setting the timer 0.1 s short of 220 lets a 0.2 s wait cross the limit.
            SetTimer(s, "rateTimer", 219.9f);
            Assert.Contains("[sound] likeQuest", s.Do("wait 0.2"));
            Assert.Equal("Валерке очень интересно, понравилась ли тебе эта игра?", s.Dialog);
            // A yes to the liking question leads to the rating question, and a yes there opens the
            // store page.
            Assert.Contains("[sound] likeYes", s.Do("wait 0.6", Yes));
            Assert.Equal("А хочешь поставить оценку, чтобы Валерке было приятно? :)", s.Dialog);
            Assert.Contains(Store, s.Do(Yes));
            SetTimer(s, "rateTimer", 219.9f);
            SetTimer(s, "vkTimer", 299.9f);
            s.Do("wait 0.6");
            // Neither prompt comes back: the rate chain was already answered, and 200 coins are
            // too few for the group question.
            Assert.Equal("", s.Dialog);
            SaveManager.coinsCount = 201;
            SetTimer(s, "vkTimer", 299.9f);
            Assert.Contains("[sound] vkPageClip", s.Do("wait 0.2"));
            Assert.Equal("У нас есть группа вконтакте! Хочешь посетить?", s.Dialog);
            Assert.Contains(Vk, s.Do(Yes));
        }
    }

    // Settings open the group and store pages; promo and own-text windows go back to them.
    [Fact]
    public void SettingsOpenAddressesAndWindowsGoBackToThem()
    {
        using (var s = new Session())
        {
            var settings = s.Get<WindowSettings>();
            s.Do("click WindowGameplay _OpenSettings_");
            Assert.Equal((true, false), (settings.gameObject.activeSelf, s.Get<WindowGameplay>().gameObject.activeSelf));
            Assert.Contains(Vk, s.Do("click WindowSettings _OpenVkPage_"));
            Assert.Contains(Store, s.Do("click WindowSettings _Rate_"));
            foreach (string window in new[] { "WindowPromoCode", "WindowCustomBrush" })
            {
                // Each window is opened while settings are shut; its back button must bring
                // settings back and remove the window from the screen dump.
                s.Do("click " + window + " Open", "click WindowSettings Close", "click " + window + " _BackToSettings_");
                Assert.True(settings.gameObject.activeSelf, window);
                Assert.DoesNotContain(window, s.Screen());
            }
        }
    }

    // Sign-in at the first start; the points button reports and shows the points board.
    [Fact]
    public void SignInAtStartAndPointsBoardShown()
    {
        using (var s = new Session())
        {
            // The Session signs in at start under the name Тестер, and the sign-in line is in the
            // start's output.
            Assert.Contains("[sign-in] Тестер", s.Output);
            string printed = s.Do(AddPoints, "click WindowGameplay _ShowPointsLeaderboard_");
            // The board lists the 99 points reported by the button; carriage returns are removed
            // so the match holds on any line ending.
            Assert.Contains("[leaderboard LEADERBOARD_POINTS_ID]\n  1. Тестер: 99", printed.Replace("\r", ""));
        }
    }

    // Camera sound, then a screenshot and the share intent; the up buttons come back.
    [Fact]
    public void ShareSavesScreenshotAndSendsIntent()
    {
        using (var s = new Session())
        {
            var share = Object.FindObjectOfType<NativeShare>();
            // Counts screenshots by their file names, which start with 20, in the session's data
            // folder.
            int Shots() => Directory.GetFiles(s.Data, "20*.png").Length;
            // Hiding upButtons stands for the hiding done before the shot; until the wait ends the
            // raycast blocker is shown and no file exists.
            Assert.Contains("[sound] cameraShot", s.Do("wait 1", "click NativeShare StartShare", "hide upButtons"));
            Assert.Equal((true, 0), (share.raycastBlocker.activeSelf, Shots()));
            string printed = s.Do("wait 1.2");
            Assert.Equal(1, Shots());
            // The share goes out as Android intent calls that print their arguments, the extra
            // text among them.
            Assert.Contains("putExtra(EXTRA_TEXT, #МедведьВалерка3D | Играю в \"Медведь Валерка 3D!\". Вот такой у меня Валерка :))", printed);
            Assert.Contains("currentActivity.startActivity(", printed);
            // After the share the up buttons are back and the blocker is gone, so the screen takes
            // input again.
            Assert.Equal((true, false), (share.upButtons.activeSelf, share.raycastBlocker.activeSelf));
        }
    }

    // The help button with the game page; help pauses time until OK.
    [Fact]
    public void HowToPlayPausesUntilOk()
    {
        using (var s = new Session())
        {
            var page = s.Get<GamePage>();
            // Showing the game page brings out the help button, whose dialog stops time until Ok;
            // hiding the page removes the button.
            s.Do("show GamePage", "click GamePage HowToPlay");
            Assert.Equal((true, 0f), (page.howToButton.activeSelf, Time.timeScale));
            Assert.Equal("Нажимай на экран, когда яблоко будет на прицеле.", s.Dialog);
            s.Do(Ok, "hide GamePage");
            Assert.Equal((false, 1f), (page.howToButton.activeSelf, Time.timeScale));
        }
    }
}
