/// <summary>
/// Типы ртов
/// </summary>
public enum MouthType
{
    /// <summary>
    /// Implicit values 0 to 4 follow this order; insert only at the end.
    /// </summary>
    Smile,
    Angry,
    Wow,
    Talking,
    Tongue,
}
