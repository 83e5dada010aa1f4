using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class ServerTests
{
    // Types a promo code and checks it, as from the settings' promo window; returns the dialog's and the status text.
    static string Promo(Session s, string code)
    {
        s.Do("type WindowPromoCode input " + code, "click WindowPromoCode CheckPromoCode", "wait 0.1");
        return s.Get<WindowDialog>().dialogText.text + " | " + s.Get<WindowPromoCode>().statusText.text;
    }

    static void OpenPromo(Session s)
    {
        s.Do("click WindowGameplay _OpenSettings_", "click WindowPromoCode Open");
    }

    static string Chat(Session s) => s.Get<WindowChat>().chatText.text;

    // The textures saved at the first start are read from the data folder at the next start, with no server.
    [Fact]
    public void TexturesAreReusedFromDataFolderWithoutServer()
    {
        using (var s = new Session())
        {
            foreach (string texture in Scenes.BackgroundTextures) Assert.True(File.Exists(Path.Combine(s.Data, texture)));
            s.Server.Stop();
            s.Start();
            string screen = s.Do("click PainterPage _OpenBackgrounds_", "screen");
            Assert.Contains("productNameText: Парк", screen);
            Assert.Contains("productNameText: Пляж", screen);
            Assert.False(s.Get<WindowBackgrounds>().error.activeSelf);
            Assert.NotNull(TextureManager.Instance.GetTexture("beach_floor.png"));
        }
    }

    // A newer server version opens the update question with the what's-new text; an equal one does not.
    [Fact]
    public void NewerServerVersionAsksToUpdateWithWhatsNew()
    {
        using (var s = new Session(start: false))
        {
            File.WriteAllText(Path.Combine(s.Www, "currentVersion.txt"), "1.2.0");
            s.Start();
            string screen = s.Do("wait 0.5", "screen");
            Assert.Contains("dialogText: Доступна новая версия приложения (1.2.0). Новые фоны, промо-коды и исправления ошибок. Обновить?", screen);
            Assert.True(s.Get<WindowDialog>().yesBtn.activeSelf && s.Get<WindowDialog>().noBtn.activeSelf);
        }
        using (var s = new Session())
        {
            Assert.DoesNotContain("WindowDialog", s.Do("wait 0.5", "screen"));
        }
    }

    // The ads frequency is read from the server at the start; away from the first scene it is doubled.
    [Fact]
    public void AdsFrequencyIsReadFromServer()
    {
        using (var s = new Session(start: false))
        {
            File.WriteAllText(Path.Combine(s.Www, "Ads", "adsFreq.txt"), "45");
            s.Start();
            FieldInfo Field(string name) => typeof(AdsManager).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
            Assert.Equal(90f, (float)Field("freqTime").GetValue(AdsManager.Instance));
            Assert.Equal(45f, (float)Field("freqFromNet").GetValue(AdsManager.Instance));
        }
    }

    // Buying and applying "Парк" shows its room with the downloaded textures and hides the standard one.
    [Fact]
    public void ParkBackgroundShowsDownloadedTexturesAndHidesStandard()
    {
        using (var s = new Session())
        {
            s.Do("click WindowGameplay _ADMIN_Coins_", "click ActionSelector _SetActiveAction_ 2", "wait 1.5",
                "click PainterPage _OpenBackgrounds_", "click ProductObject@Парк _Buy_", "click ProductObject@Парк _Apply_");
            Assert.Contains("room: Парк", s.Screen());
            Assert.Equal(900, SaveManager.coinsCount);
            Product park = s.Get<WindowBackgrounds>().products.First(p => p.id == "park");
            Assert.Same(TextureManager.Instance.GetTexture("park_wall.png"), park.obj.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite.texture);
            Assert.Same(TextureManager.Instance.GetTexture("park_floor.png"), park.obj.transform.GetChild(0).GetComponent<MeshRenderer>().material.mainTexture);
            Assert.False(s.Get<WindowBackgrounds>().standardBack.activeSelf);
            // Reopened, the shop marks it as applied.
            s.Do("click PainterPage _OpenBackgrounds_");
            ProductObject item = Object.FindObjectsOfType<ProductObject>().First(o => o.prod.id == "park");
            Assert.True(item.buttonApplied.activeSelf);
            Assert.False(item.buttonApply.activeSelf);
        }
    }

    // With no textures (no server at the first start) the backgrounds shop shows its error object.
    [Fact]
    public void BackgroundShopShowsErrorWithoutTextures()
    {
        using (var s = new Session(server: false))
        {
            string screen = s.Do("click PainterPage _OpenBackgrounds_", "screen");
            Assert.True(s.Get<WindowBackgrounds>().error.activeSelf);
            Assert.DoesNotContain("Парк", screen);
        }
    }

    // The chat shows the messages with their colours; a signed-in user sends one message per 5 s; only a listed name is a moderator.
    [Fact]
    public void ChatShowsMessagesAndSendsOncePerFiveSeconds()
    {
        using (var s = new Session())
        {
            string moders = Path.Combine(s.Www, "Chat", "moderList.txt");
            File.WriteAllText(moders, "moder:Тестерша");
            s.Do("click WindowGameplay _OpenChat_", "wait 0.5");
            WindowChat chat = s.Get<WindowChat>();
            Assert.False(chat.moderButtons.activeSelf);
            File.WriteAllText(moders, "moder:Тестерша\nmoder:Тестер");
            s.Do("click WindowChat _BackToGameplay_", "click WindowGameplay _OpenChat_", "wait 0.5");
            Assert.True(chat.moderButtons.activeSelf);
            Assert.True(chat.inputObject.activeSelf);
            Assert.False(chat.errorObject.activeSelf);
            s.Do("type WindowChat input Привет всем", "click WindowChat _SendMessage_", "wait 0.2");
            Assert.Contains("<color=#333333FF>Тестер:</color> Привет всем", Chat(s));
            Assert.Equal("", chat.input.text);
            s.Do("type WindowChat input Ещё раз", "click WindowChat _SendMessage_", "wait 0.2");
            Assert.Equal("Можно отправлять только одно сообщение в 5 сек.", s.Dialog);
            Assert.DoesNotContain("Ещё раз", Chat(s));
            s.Do("click WindowDialog _OK_", "wait 5", "click WindowChat _SendMessage_", "wait 0.2");
            Assert.Contains("<color=#333333FF>Тестер:</color> Ещё раз", Chat(s));
        }
    }

    // The admin (set by the admin code) sees the online list, walks it, bans and unbans; a banned user can't send.
    [Fact]
    public void ChatAdminBansAndUnbansOnlineUser()
    {
        using (var s = new Session())
        {
            s.Do("click WindowGameplay _OpenChat_", "wait 0.5", "click WindowChat _BackToGameplay_");
            OpenPromo(s);
            Assert.StartsWith("Admin mode on", Promo(s, "<ADMIN_CODE>"));
            Assert.True(SaveManager.chatAdmin);
            Assert.Equal("", s.Get<WindowPromoCode>().input.text);
            s.Do("click WindowDialog _OK_", "click WindowGameplay _OpenChat_", "wait 1.5");
            WindowChat chat = s.Get<WindowChat>();
            Assert.True(chat.adminButtons.activeSelf);
            Assert.Equal("Онлайн: 1", chat.onlineText.text);
            s.Do("click WindowChat _GetUserFromList_ 1", "click WindowChat _BanCurrenUser_", "wait 1.5");
            Assert.Equal("Тестер", chat.currentUserText.text);
            Assert.Equal("Пользователь Тестер заблокирован!", s.Dialog);
            Assert.Contains("1. <color=#0067DFFF>Тестер</color><color=#B20000FF> (banned)</color>", chat.onlineUsersText.text);

            // Admin mode off: the banned user's message is refused.
            s.Do("click WindowChat _BackToGameplay_");
            OpenPromo(s);
            Assert.StartsWith("Admin mode off", Promo(s, "<ADMIN_CODE>"));
            Assert.False(SaveManager.chatAdmin);
            s.Do("click WindowDialog _OK_", "click WindowGameplay _OpenChat_", "wait 0.5",
                "type WindowChat input Меня слышно?", "click WindowChat _SendMessage_", "wait 0.2");
            Assert.Equal("Вы заблокированы в этом чате.", s.Dialog);
            Assert.DoesNotContain("Меня слышно?", Chat(s));

            // Back in admin mode: ban by name asks for one, then unbans.
            SaveManager.chatAdmin = true;
            s.Do("click WindowChat _BanUser_");
            Assert.Equal("Введите имя пользователя!", s.Dialog);
            s.Do("type WindowChat adminInput Тестер", "click WindowChat _BanUser_", "wait 0.2");
            Assert.Equal("Пользователь Тестер разблокирован!", s.Dialog);
        }
    }

    // The admin's (no 5 s limit) and support's messages, the admin message; clearing and disabling show at the next refresh.
    [Fact]
    public void ChatAdminSetsMessagesClearsAndDisables()
    {
        using (var s = new Session())
        {
            SaveManager.chatAdmin = true;
            s.Do("click WindowGameplay _OpenChat_", "wait 0.5",
                "type WindowChat adminInput Важно", "click WindowChat _SetAdminMessage_",
                "type WindowChat input Первое", "click WindowChat _SendMessage_", "wait 0.2",
                "type WindowChat input Второе", "click WindowChat _SendMessage_", "wait 0.2",
                "type WindowChat adminInput Чем помочь?", "click WindowChat _SendSupportMessage_", "wait 0.2");
            WindowChat chat = s.Get<WindowChat>();
            Assert.Contains("<color=#B20000FF>Администратор:</color> Первое", Chat(s));
            Assert.Contains("<color=#B20000FF>Администратор:</color> Второе", Chat(s));
            Assert.Contains("<i><color=#0067DFFF>Чем помочь?</color></i>", Chat(s));
            Assert.True(chat.adminObject.activeSelf);
            Assert.Equal("Важно", chat.adminText.text);

            s.Do("click WindowChat _ClearChat_", "wait 2.1");
            Assert.Equal("История очищена!", s.Dialog);
            Assert.DoesNotContain("Первое", Chat(s));

            s.Do("type WindowChat adminInput Чат закрыт", "click WindowChat _SetDisableMessage_", "wait 2.1");
            Assert.True(chat.errorObject.activeSelf);
            Assert.Equal("Чат закрыт", chat.errorText.text);
            Assert.False(chat.inputObject.activeSelf);
        }
    }

    // Each server code gives its reward once.
    [Fact]
    public void PromoCodesGiveTheirRewards()
    {
        using (var s = new Session())
        {
            OpenPromo(s);
            Assert.StartsWith("Добавлен цвет: \nЗелёный", Promo(s, "color"));
            Assert.True(SaveManager.IsProductBought(ProductType.Color, "Зелёный"));
            Assert.StartsWith("Добавлено 100 монет.", Promo(s, "coins100"));
            Assert.Equal("", s.Get<WindowPromoCode>().input.text);
            Assert.Equal(100, SaveManager.coinsCount);
            Assert.Contains("[sound] coinClip", s.Output);
            Assert.StartsWith("Добавлено 50 очков опыта.", Promo(s, "points50"));
            Assert.Equal(50f, SaveManager.levelPoints);
            Assert.StartsWith("Реклама удалена!", Promo(s, "noads"));
            Assert.True(SaveManager.adsRemoved);
            Assert.StartsWith("Привет от разработчиков!", Promo(s, "hello"));
            Assert.StartsWith("Добавлена татуировка: \nСердце", Promo(s, "brush"));
            Assert.True(SaveManager.IsProductBought(ProductType.Brush, "Сердце"));
            Assert.StartsWith("Добавлено оружие: \nДротики", Promo(s, "weapon"));
            Assert.True(SaveManager.IsProductBought(ProductType.Weapon, "Дротики"));
        }
    }

    // Empty, unknown, unreadable, used by another player and used on this device each show their text.
    [Fact]
    public void PromoCodeErrorsShowTheirTexts()
    {
        using (var s = new Session())
        {
            OpenPromo(s);
            Assert.StartsWith("Введите промо-код!", Promo(s, ""));
            Assert.EndsWith("Промо-код \"нет\" не существует или уже был использован.", Promo(s, "нет"));
            Assert.StartsWith("Ошибка промо-кода. Попробуйте обновить версию игры.", Promo(s, "broken"));

            // Another player on this device uses "once" (one player only) and "coins100".
            Local.signInName = "Другой";
            Promo(s, "once");
            Promo(s, "coins100");
            Assert.Equal(600, SaveManager.coinsCount);
            Local.signInName = "Тестер";
            Assert.EndsWith("Промо-код \"once\" уже был использован.", Promo(s, "once"));
            Assert.EndsWith("Промо-код \"coins100\" уже был использован на этом устройстве.", Promo(s, "coins100"));
            Assert.Equal(600, SaveManager.coinsCount);
        }
    }

    // With the server stopped the chat and the promo check show their errors.
    [Fact]
    public void WithoutServerChatAndPromoShowErrors()
    {
        using (var s = new Session())
        {
            s.Server.Stop();
            s.Do("click WindowGameplay _OpenChat_", "wait 0.5");
            WindowChat chat = s.Get<WindowChat>();
            Assert.True(chat.errorObject.activeSelf);
            Assert.Equal("Нет подключения к интернету.", chat.errorText.text);
            Assert.False(chat.sendButton.activeSelf);
            s.Do("click WindowChat _BackToGameplay_");
            OpenPromo(s);
            Assert.EndsWith("Ошибка проверки кода", Promo(s, "coins100"));
            Assert.Equal(0, SaveManager.coinsCount);
        }
    }
}
