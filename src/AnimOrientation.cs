/// <summary>
/// Lists the two orientations, horizontal and vertical, an animation can take.
/// </summary>
public enum AnimOrientation
{
    Horizontal,
    Vertical
}
