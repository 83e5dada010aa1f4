/// <summary>
/// Тип продуктов в магазине
/// </summary>
public enum ProductType
{
    /// <summary>
    /// Values start at 0 in order; reordering renumbers every product type.
    /// </summary>
    Brush,
    Weapon,
    Color,
    Clothes,
    Background,
}
