/*
 * A serializable shop item set in the Unity inspector, holding price, required level, ad-unlock
 * and exclusive flags, and its sprites, texture, prefab and id.
 */
using UnityEngine;

[System.Serializable]
public class Product
{
    [SerializeField] public string name;
    [SerializeField] public bool forAds;
    [SerializeField] public bool exclusive;
    [SerializeField] public int price;
    [SerializeField] public int level;
    [SerializeField] public Sprite image;
    [SerializeField] public Color color;
    [SerializeField] public ClothType clothType;
    [SerializeField] public GameObject obj;
    [SerializeField] public string id;
    [SerializeField] public Sprite wall;
    [SerializeField] public Texture2D floor;
    

    /// <summary>
    /// Defaults to an empty name, price 0, level 1 and no ad unlock.
    /// </summary>
    public Product()
    {
        name = string.Empty;
        forAds = false;
        price = 0;
        level = 1;
        image = null;
        obj = null;
    }
}
