/// <summary>
/// Тип оружия
/// </summary>
public enum WeaponType
{
    /// <summary>
    /// Implicit values are 0 and 1; new weapons belong after Arrows.
    /// </summary>
    Shuriken,
    Arrows,
}
