using UnityEngine;

/// <summary>
/// A weapon of the weapon page: its page object, projectile and icon.
/// </summary>
[System.Serializable]
public class WeaponItem
{
    public string Name;
    public GameObject pageObject;
    public GameObject projectilePrefab;
    public Sprite icon;
}
