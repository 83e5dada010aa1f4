/// <summary>
/// Зоны для обработки касаний
/// </summary>
public enum TouchZoneType
{
    /// <summary>
    /// Values run 0 to 6 in order; adding zones at the end keeps the rest unchanged.
    /// </summary>
    Head,                                // Голова
    Puzo,                                // Живот
    HandRight,                           // Правая рука
    HandLeft,                            // Левая рука
    LegRight,                            // Правая нога
    LegLeft,                             // Левая нога
    Mouth,                               // Рот
}
