/*
 * Redeems promo codes. A fixed admin code toggles chat admin mode locally. Any other non-empty
 * code is lowercased and sent with the player's nickname to checkPromo.php under
 * WWWHelper.GameURL. The reply decides the outcome: notFound and used are rejections, while a
 * reply starting with get carries a reward key. That key is applied and then stored in PlayerPrefs
 * as USED, so it can't be reused on this device.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class WindowPromoCode : GUIWindow
{
    public GameObject checkButton;
    public GameObject checkingButton;
    public GameObject[] pages;

    public InputField input;

    public Text statusText;

    public void CheckPromoCode()
    {
        if(input.text == string.Empty)
        {
            Windows.GetWindow<WindowDialog>().OpenInfo("Введите промо-код!");
        }
        else if (input.text == "<ADMIN_CODE>" && !SaveManager.chatAdmin)
        {
            // The same code turns admin mode on when it is off and off when it is on, and the
            // input is cleared either way.
            Windows.GetWindow<WindowDialog>().OpenInfo("Admin mode on");
            Windows.GetWindow<WindowChat>().adminButtons.SetActive(true);
            SaveManager.chatAdmin = true;
            input.text = string.Empty;
        }
        else if (input.text == "<ADMIN_CODE>")
        {
            SaveManager.chatAdmin = false;
            Windows.GetWindow<WindowDialog>().OpenInfo("Admin mode off");
            Windows.GetWindow<WindowChat>().adminButtons.SetActive(false);
            input.text = string.Empty;
        }
        else
        {
            StartCoroutine(ICheckPromoCode());
        }
    }

    public void _ChangePage_(int pageIndex)
    {
        for (int i = 0; i < pages.Length; i++)
        {
            // Shows only the page at pageIndex; an index outside the array hides every page.
            pages[i].SetActive(i == pageIndex);
        }
    }

    IEnumerator ICheckPromoCode()
    {
	    // Players who aren't authenticated are sent under a fixed fallback nickname.
	    string nick = Social.localUser.authenticated ? Social.localUser.userName : "anonimus";

        WWW w = new WWW(string.Format(WWWHelper.GameURL + "PromoCodes/checkPromo.php?promoCode={0}&nickName={1}", WWW.EscapeURL(input.text.ToLower()), WWW.EscapeURL(nick)));
        // The check button stays hidden while the request is pending, so the same code can't be
        // submitted again until a reply arrives.
        checkButton.SetActive(false);
        checkingButton.SetActive(true);
        yield return w;
        checkButton.SetActive(true);
        checkingButton.SetActive(false);

        if(w.error != null)
        {
            statusText.text = "Ошибка проверки кода";
        }
        else
        {
            if(w.text == "notFound")
            {
                statusText.text = "Промо-код \"" + input.text + "\" не существует или уже был использован.";
            }
            else if (w.text.StartsWith("used"))
            {
                // This prefix test is case-sensitive, unlike the get test below.
                statusText.text = "Промо-код \"" + input.text + "\" уже был использован.";
            }
            else if (w.text.ToLower().StartsWith("get"))
            {
                // The reward key is everything after the first three characters, in its original
                // casing. Example: getcoins_500 gives coins_500.
                string str = w.text.Substring(3);

                // Message and ad-removal keys may be applied again; every other key is refused
                // once this device has marked it USED.
                if(PlayerPrefs.GetString(str) == "USED" && !str.StartsWith("mssg_") && !str.StartsWith("adsRemove"))
                {
                    statusText.text = "Промо-код \"" + input.text + "\" уже был использован на этом устройстве.";
                }
                else
                {
                    if (str.StartsWith("coins_"))
                    {
                        // A non-numeric suffix makes int.Parse throw, which ends the coroutine
                        // before the key is marked USED.
                        int coins = int.Parse(str.Substring("coins_".Length));
                        SaveManager.coinsCount += coins;

                        Windows.GetWindow<WindowDialog>().OpenInfo("Добавлено " + coins + " монет.");
                        SoundManager.Instance.Coin();
                    }
                    else if (str.StartsWith("points_"))
                    {
                        int points = int.Parse(str.Substring("points_".Length));
                        SaveManager.levelPoints += points;

                        Windows.GetWindow<WindowDialog>().OpenInfo("Добавлено " + points + " очков опыта.");
                        Time.timeScale = 1f;
                    }
                    else if (str.StartsWith("adsRemove"))
                    {
                        Windows.GetWindow<WindowDialog>().OpenInfo("Реклама удалена!");

                        SaveManager.adsRemoved = true;
                    }
                    else if (str.StartsWith("chtmdr"))
                    {
                        Windows.GetWindow<WindowDialog>().OpenInfo("Модер!");

                        SaveManager.adsRemoved = true;
                        SaveManager.moderMode = true;
                    }
                    else if (str.StartsWith("mssg_"))
                    {
                        var mssgText = str.Substring("mssg_".Length);

                        Windows.GetWindow<WindowDialog>().OpenInfo(mssgText);
                    }
                    else if (str.StartsWith("brush_"))
                    {
                        var itemName = str.Substring("brush_".Length);

                        SaveManager.BuyProduct(ProductType.Brush, itemName);

                        Windows.GetWindow<WindowDialog>().OpenInfo("Добавлена татуировка: \n" + itemName);
                        Windows.GetWindow<WindowBrushes>().InitProducts();
                    }
                    else if (str.StartsWith("color_"))
                    {
                        var itemName = str.Substring("color_".Length);

                        SaveManager.BuyProduct(ProductType.Color, itemName);

                        Windows.GetWindow<WindowDialog>().OpenInfo("Добавлен цвет: \n" + itemName);
                        Windows.GetWindow<WindowColors>().InitProducts();
                    }
                    else if (str.StartsWith("weapon_"))
                    {
                        var itemName = str.Substring("weapon_".Length);

                        SaveManager.BuyProduct(ProductType.Weapon, itemName);

                        Windows.GetWindow<WindowDialog>().OpenInfo("Добавлено оружие: \n" + itemName);
                        Windows.GetWindow<WindowWeapon>().InitProducts();
                    }
                    else
                    {
                        // An unrecognised key still falls through to the lines below, so it is
                        // marked USED and the input is cleared.
                        Windows.GetWindow<WindowDialog>().OpenInfo("Ошибка промо-кода. Попробуйте обновить версию игры.");
                    }

                    input.text = string.Empty;
                    // The key is stored, not the typed code, so two codes that grant the same key
                    // count as one on this device.
                    PlayerPrefs.SetString(str, "USED");
                }
           }
        }
    }

    public void _BackToSettings_()
    {
        Windows.GetWindow<WindowSettings>().Open();
        Close();
    }
}
