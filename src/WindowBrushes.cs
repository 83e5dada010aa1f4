/*
 * Brush shop: it returns the image of the brush named by the saved selection, or null, and after a
 * purchase it records the brush and has the painter update its brush.
 */
using UnityEngine;
using System.Linq;

public class WindowBrushes : ProductShop
{
    public Sprite GetSelectedBrush()
    {

        Product product = products.FirstOrDefault(a => a.name == SaveManager.SelectedBrush);

        return product != null ? product.image : null;
    }

    public override void AfterBuy(string productName)
    {
        // додавання до колекції
        SaveManager.BuyProduct(ProductType.Brush, productName);

        FindObjectOfType<PainterPage>().UpdateBrush();
    }
}
