/// <summary>
/// Тип материала
/// </summary>
public enum MaterialType
{
    /// <summary>
    /// Values run 0 to 2; append new materials to keep existing numbers.
    /// </summary>
    Simple,
    Canvas,
    Ice,

}
