/*
 * A weapon shop that maps the selected weapon to its sprite and, after a purchase, selects the new
 * weapon and refreshes the weapon screen.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.UI;

public class WindowWeapon : ProductShop
{
    public Sprite GetSelectedWeapon()
    {
        var weapon = products.FirstOrDefault(a => a.name == SaveManager.SelectedWeapon);

        // Returns null when no product has the selected name.
        return weapon != null ? weapon.image : null;
    }

    public override void AfterBuy(string productName)
    {
        SaveManager.BuyProduct(ProductType.Weapon, productName);
        SaveManager.SelectedWeapon = productName;

        FindObjectOfType<WeaponPage>().UpdateCurrentWeapon();
    }
}
