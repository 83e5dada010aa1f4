/*
 * Color shop: it reports the selected color and, after a purchase, records it and has the model
 * update its color.
 */
using UnityEngine;
using System.Linq;

public class WindowColors : ProductShop
{


    public Color GetSelectedColor()
    {
        // With no saved selection the first product's color is used; a saved name that matches no
        // product gives white.
        if (SaveManager.SelectedColor == string.Empty)
        {
            return products[0].color;
        }

        Product product = products.FirstOrDefault(a => a.name == SaveManager.SelectedColor);

        return product != null ? product.color : Color.white;

    }

    public override void AfterBuy(string productName)
    {
        // додавання до колекції
        SaveManager.BuyProduct(ProductType.Color, productName);

        ModelController.Instance.UpdateColor();

    }
    
}
