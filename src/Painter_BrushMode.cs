/// <summary>
/// Brush mode of the texture painter.
/// </summary>
public enum Painter_BrushMode
{
    PAINT,
    DECAL,
}
