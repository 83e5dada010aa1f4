/// <summary>
/// Типы глаз
/// </summary>
public enum EyesType
{
    /// <summary>
    /// Implicit values start at 0 in order; reordering changes each member's number.
    /// </summary>
    Simple,
    Lock,
    Sleep,
    Blink,
}
