/// <summary>
/// Тип одежды
/// </summary>
public enum ClothType
{
    /// <summary>
    /// Values run 0 to 7 in order; add new types after Color to keep them.
    /// </summary>
    Hat,                                // Голова
    Face,                               // Лицо
    Neck,                               // Шея
    Body,                               // Торс
    DownBody,                           // Низ тела
    Tatoo,                               // Тату
    Breast,                             // Грудь   
    Color                               // Цвет

}
