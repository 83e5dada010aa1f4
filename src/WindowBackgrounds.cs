/*
 * Background shop. After a purchase it records the product and calls UpdateBackground.
 * UpdateBackground shows the scene object of the selected background, or the standard one when
 * none is selected, and builds that background's wall sprite and floor texture from TextureManager
 * the first time it is shown.
 */
using Boo.Lang;
using System.Linq;
using UnityEngine;
using System.IO;

public class WindowBackgrounds : ProductShop
{
    /// <summary>
    /// List here is Boo.Lang.List from the using directive, not the generic System list.
    /// </summary>
    [SerializeField]
    public List<Texture2D> wallTextures;
    public List<Texture2D> floorTextures;
    public GameObject standardBack;
    public UnityEngine.UI.Text processText;

    string GetPath(string fileName)
    {
        // In the editor the path resolves under the project data folder; in players it resolves
        // under the persistent data folder.
        return Application.isEditor ? Path.Combine(Application.dataPath, fileName) : Path.Combine(Application.persistentDataPath, fileName);
    }

    // Оновлюємо інтер'єр
    public void UpdateBackground()
    {
        standardBack.SetActive(SaveManager.SelectedBackground == string.Empty);

        foreach (var product in products)
        {
            product.obj.SetActive(product.id == SaveManager.SelectedBackground);

            if(product.id == SaveManager.SelectedBackground)
            {
                Texture2D newTexture = TextureManager.Instance.GetTexture(product.id + "_wall.png");


                // Wall and floor are built only once per product, and a non-null wall marks that
                // this has been done. Child 0 takes the floor texture on its mesh material, and
                // child 1 takes the wall sprite, pivoted at its centre.
                if (product.wall == null)
                {
                  
                    product.wall = Sprite.Create(newTexture, new Rect(0, 0, newTexture.width, newTexture.height), Vector2.one * 0.5f);
                    product.floor = TextureManager.Instance.GetTexture(product.id + "_floor.png");
                    product.obj.transform.GetChild(0).GetComponent<MeshRenderer>().material.SetTexture("_MainTex", product.floor);
                    product.obj.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = product.wall;
                }
            }
        }
    }


    public Color GetSelectedColor()
    {
        // With no saved selection the first product's color is used; a saved name that matches no
        // product gives white.
        if(SaveManager.SelectedColor == string.Empty)
        {
            return products[0].color;
        }

        Product product = products.FirstOrDefault(a => a.name == SaveManager.SelectedColor);

       return product!=null? product.color:Color.white;

    }

    public override void AfterBuy(string productName)
    {
        // додавання до колекції
        SaveManager.BuyProduct(ProductType.Background, productName);

        UpdateBackground();
    }
}
