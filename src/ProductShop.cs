/*
 * Base shop window that lists products as rows under productsPlace and sells them for coins. Start
 * records the first row's height and builds the list. InitProducts sorts the products, rebuilds
 * the rows from a prefab loaded from Resources and resizes the content. _BuyProduct_ checks the
 * balance, logs an analytics sale and deducts the coins. It then calls the virtual AfterBuy hook,
 * which subclasses use to record the purchase, and finally refreshes the coin label and every
 * row's buttons.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System.Collections.Generic;


public class ProductShop : GUIWindow
{
    [Header("References")]
    public Text coinsCount;

    [Header("Products")]
    public ProductType productsType;
    public RectTransform productsPlace;
    [HideInInspector]
    public Product[] products;
    public GameObject error;

    List<ProductObject> productObjects;

    float startYPos;
    // Use this for initialization
    void Start()
    {
        // The first child's y is used as the top row position, so productsPlace must already have
        // a child before InitProducts runs.
        startYPos = productsPlace.GetChild(0).GetComponent<RectTransform>().anchoredPosition.y;
        InitProducts();
        UpdateCoinsCount();
    }

    public void UpdateCoinsCount()
    {
        coinsCount.text = SaveManager.coinsCount.ToString();
    }

    public void InitProducts()
    {
        // On a rebuild the old rows are destroyed and forgotten first, so rows are not doubled.
        if (productObjects != null)
        {

            foreach (ProductObject item in productObjects)
            {
                Destroy(item.gameObject);
            }

            productObjects.Clear();
        }


        // Sorting replaces the products array itself, so later lookups by name, and the
        // subclasses, see the sorted order.
        products = products.OrderBy(a => a.level).ThenBy(a => a.price).ToArray();

        productObjects = new List<ProductObject>();

        int belowCount = 0;
        GameObject productPrefab = Resources.Load("productPrefab") as GameObject;

        // The type is set on the loaded prefab, so every instance made from it receives this
        // shop's type.
        productPrefab.GetComponent<ProductObject>().productType = productsType;

        for (int i = 0; i < products.Length; i++)
        {
            if (productsType == ProductType.Background && TextureManager.Instance.GetTexture(products[i].id + "_wall.png") == null)
            {

                continue;
            }

            // Exclusive products are listed only once the player has bought them.
            if (products[i].exclusive && !SaveManager.IsProductBought(productsType, products[i].name))
            {
                continue;
            }

            GameObject newProduct = Instantiate(productPrefab, productsPlace.transform); // Always set obj.transform.parent to newParentObj.transform

            // Rows step down 220 units each; with a startYPos of -110 the third row (belowCount 2)
            // sits at -550.
            newProduct.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, startYPos - belowCount*220);
            newProduct.GetComponent<ProductObject>().Init(products[i]);
            productObjects.Add(newProduct.GetComponent<ProductObject>());
            belowCount++;
        }

        if(productsType == ProductType.Background)
        {
            error.SetActive(belowCount == 0);
        }

        // The content height is 230 per listed row plus 30, so four rows give 950.
        productsPlace.sizeDelta = new Vector2(productsPlace.sizeDelta.x, (belowCount * 230) + 30);


    }

    public void UpdateButtons()
    {
        foreach (ProductObject item in productObjects)
        {
            item.UpdateButtons();
        }
    }

    public void _BuyProduct_(string productName)
    {

        // First throws if no product has this name. A balance equal to the price is enough to buy.
        Product boughtProduct = products.First(a => a.name == productName);

        int price = products.First(a => a.name == productName).price;

        if (SaveManager.coinsCount < price)
        {
            Windows.GetWindow<WindowDialog>().OpenInfo("Недостаточно монет.",null);
            return;
        }

        Analytics.CustomEvent("Sale", new Dictionary<string, object>
      {
        { "category", productsType.ToString() },
        { "name", boughtProduct.name },
        { "byAds", "false" }
      });

        // мінус монети
        SaveManager.coinsCount -= price;
        

        // AfterBuy runs after the deduction and before the refresh, so the rows redraw with
        // whatever the override has recorded.
        AfterBuy(productName);

        // перемалювати усі кнопки 
        UpdateCoinsCount();
        UpdateButtons();
    }

    public virtual void AfterBuy(string productName)
    {
        Debug.LogWarning("AfterBuy");
    }


    public void _BackToGameplay_()
    {
        Close();
    }
}
