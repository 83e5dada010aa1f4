/*
 * Clothes shop: it records bought clothes and shows each product's object only while it is the
 * cloth applied for that product's cloth type.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowClothes : ProductShop {



    public override void AfterBuy(string productName)
    {
        // додавання до колекції
        SaveManager.BuyProduct(ProductType.Clothes, productName);
    }

	
    //// update передитися
    public void UpdateClothObjects()
    {
        foreach (var product in products)
        {
            product.obj.SetActive(SaveManager.GetAppliedCloth(product.clothType) == product.name);
        }
    }
}
