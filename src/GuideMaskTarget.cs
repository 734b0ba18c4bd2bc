using UnityEngine;

/// <summary>
/// The hole of a guide mask: the framed UI element, the hole's scale and its offset.
/// </summary>
public class GuideMaskTarget
{
    public RectTransform target;
    public Vector2 scale;
    public Vector2 offset;

    public GuideMaskTarget(RectTransform target, Vector2 scale, Vector2 offset)
    {
        this.target = target;
        this.scale = scale;
        this.offset = offset;
    }
}
