/// <summary>
/// Names two interpolation kinds, Lerp and Berp, for picking a curve.
/// </summary>
public enum InterpolationType
{
    Lerp,
    Berp
}
