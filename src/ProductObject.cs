/*
 * Drives one shop entry in the UI. Init copies a Product into the labels and icon. UpdateButtons
 * then chooses among the buy, level-lock, apply, applied and ad controls from SaveManager purchase
 * and selection state. FixedUpdate keeps the ad control and countdown in step with the shared
 * Timers ad timer. The button handlers forward purchases to the window for the type, applying to
 * PainterPage, WeaponPage or SaveManager, and ad unlocks to AdsManager. On reward, GetFreeProduct
 * marks the item bought and restarts the timer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class ProductObject : MonoBehaviour {
    

    public ProductType productType;
    public Text productNameText;
    public Text priceText;
    public Text levelNeededText;
    public Text appliedText;
    public Text timerText;

    public Image productIcon;

    public GameObject buttonBuy;
    public GameObject buttonLevelLock;
    public GameObject buttonApply;
    public GameObject buttonApplied;
    public GameObject adsWatch;

    [HideInInspector]
	public Product prod;

    public void Init(Product product)
    {
        prod = product;
        productNameText.text = prod.name;
        priceText.text = prod.price.ToString();
        // Only background icons are moved to x -125 and resized to 125 by 125.
        if (productType == ProductType.Background)
        {
            productIcon.GetComponent<RectTransform>().anchoredPosition = new Vector2(-125f, 0f);
            productIcon.GetComponent<RectTransform>().sizeDelta = Vector2.one * 125f;
        }
        productIcon.sprite = prod.image;
        UpdateButtons();
    }

    bool timerPlus = false;
    void FixedUpdate()
    {
        // Runs every physics step, but only for ad-unlockable items that are not bought and whose
        // level is at most SaveManager.prevLevel. While the timer is above zero, the ad control
        // hides and the countdown shows. Once the timer reaches zero with no video ready, the buy
        // button takes the ad control's place.
        if (prod.forAds && !SaveManager.IsProductBought(productType, prod.name) && SaveManager.prevLevel >= prod.level)
        {
            timerPlus = Timers.Instance.adsTimer > 0;
            adsWatch.SetActive(!timerPlus);
            buttonBuy.SetActive(false);
            timerText.text = (Timers.Instance.adsTimer > 0) ? Timers.Instance.TimerText : string.Empty;
            if (Timers.Instance.adsTimer <= 0f && !AdsManager.Instance.videoReady)
            {
                adsWatch.SetActive(false);
                buttonBuy.SetActive(true);
            }
        }
    }

    void OnEnable()
    {
        UpdateButtons();
    }

    public virtual void UpdateButtons()
    {
        // Every control is hidden first, so types outside the four cases below, such as Clothes,
        // show none of them.
        buttonBuy.SetActive(false);
        buttonLevelLock.SetActive(false);
        buttonApply.SetActive(false);
        buttonApplied.SetActive(false);
        adsWatch.SetActive(false);

        switch (productType)
        {
            case ProductType.Brush:
            case ProductType.Weapon:
            case ProductType.Color:
            case ProductType.Background:
                if (SaveManager.IsProductBought(productType, prod.name))
                {
                    // The product counts as applied when the saved selection for its type equals
                    // its name (a background's id, which _Apply_ selects).
                    var condition = productType == ProductType.Brush ? SaveManager.SelectedBrush == prod.name :
                        productType == ProductType.Color ? SaveManager.SelectedColor == prod.name :
                        productType == ProductType.Background ? SaveManager.SelectedBackground == prod.id :
                        productType == ProductType.Weapon ? SaveManager.SelectedWeapon == prod.name : false;


                    buttonApply.SetActive(!condition);
                    buttonApplied.SetActive(condition);
                }
                else
                {
                    // The lock compares against the level from WindowGameplay, while FixedUpdate
                    // compares against SaveManager.prevLevel.
                    if (prod.level > Windows.GetWindow<WindowGameplay>().GetLevel)
                    {
                        buttonLevelLock.SetActive(true);
                        levelNeededText.text = "УРОВЕНЬ " + prod.level;
                    }
                    else
                    {
                        // With no video ready, an ad-unlockable item falls back to the buy button.
                        // With a video ready but the timer running, neither control shows until
                        // the timer runs out.
                        if (prod.forAds && AdsManager.Instance.videoReady)
                        {
                            adsWatch.SetActive(Timers.Instance.adsTimer <= 0f);
                            timerText.text = (Timers.Instance.adsTimer > 0) ? Timers.Instance.TimerText : string.Empty;
                        }
                        else
                            buttonBuy.SetActive(true);
                    }
                }
                break;
        }
    }

    public virtual void _Buy_()
    {
        if (productType == ProductType.Brush)
        {
            Windows.GetWindow<WindowBrushes>()._BuyProduct_(prod.name);
        }
        if (productType == ProductType.Color)
        {
            Windows.GetWindow<WindowColors>()._BuyProduct_(prod.name);
        }
        if (productType == ProductType.Weapon)
        {
            Windows.GetWindow<WindowWeapon>()._BuyProduct_(prod.name);
        }
        if (productType == ProductType.Background)
        {
            Windows.GetWindow<WindowBackgrounds>()._BuyProduct_(prod.name);
        }
    }

    public void GetFreeProduct()
    {
        SaveManager.BuyProduct(productType, prod.name);
        // Restarting the shared timer at 30 hides the ad control on every entry until the timer
        // runs down again.
        Timers.Instance.adsTimer = 30f;
        Windows.GetWindow<WindowDialog>().OpenInfo("Добавлен продукт: " + prod.name);
        UpdateButtons();
    }

    public virtual void _Apply_()
    {
        if (productType == ProductType.Clothes)
        {
            SaveManager.ApplyCloth(prod.clothType, prod.name);
            Windows.GetWindow<WindowClothes>().UpdateClothObjects();
            Windows.GetWindow<WindowClothes>().UpdateButtons();
        }

        if (productType == ProductType.Background)
        {
            // Backgrounds are selected by id, and brushes and colors by name, matching the keys
            // UpdateButtons compares.
            FindObjectOfType<PainterPage>().SelectBackground(prod.id);
        }

        if (productType == ProductType.Brush)
        {
            FindObjectOfType<PainterPage>().SelectBrush(prod.name);
        }
        if (productType == ProductType.Color)
        {
            FindObjectOfType<PainterPage>().SelectColor(prod.name);
        }
        if (productType == ProductType.Weapon)
        {
            SaveManager.SelectedWeapon = prod.name;
            Windows.GetWindow<WindowWeapon>().UpdateButtons();
            FindObjectOfType<WeaponPage>().UpdateCurrentWeapon();
        }
    }

    public virtual void _Unapply_()
    {
        if (productType == ProductType.Clothes)
        {
            SaveManager.ApplyCloth(prod.clothType, string.Empty);
            Windows.GetWindow<WindowClothes>().UpdateClothObjects();
            Windows.GetWindow<WindowClothes>().UpdateButtons();
        }
    }

    public virtual void _LevelLock_()
    {
        Windows.GetWindow<WindowDialog>().OpenInfo("Нужно достигнуть " + prod.level + " уровня");
    }

    /// <summary>
    /// Sends a Sale analytics event marked as bought by ads before the video plays. GetFreeProduct
    /// is handed over as the reward callback.
    /// </summary>
    public virtual void _ShowAds_()
    {
        string eventName = "Sale";
        Dictionary<string, object> eventDetails = new Dictionary<string, object>();
        eventDetails.Add("category", productType.ToString());
        eventDetails.Add("name", prod.name);
        eventDetails.Add("byAds", "true");

        Analytics.CustomEvent(eventName, eventDetails);
        AdsManager.Instance.ShowUnityAdsVideo(GetFreeProduct);
    }
}
