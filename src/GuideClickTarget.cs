using UnityEngine;

/// <summary>
/// Where a guide finger points: the target, the finger's scale and an offset from the target.
/// </summary>
public class GuideClickTarget
{
    public Transform target;
    public float scale;
    public Vector3 offset;

    public GuideClickTarget(Transform target, float scale, Vector3 offset)
    {
        this.target = target;
        this.scale = scale;
        this.offset = offset;
    }
}
