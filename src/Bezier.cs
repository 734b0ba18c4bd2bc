using UnityEngine;

/// <summary>
/// Points on Bezier curves (Bernstein form).
/// </summary>
public static class Bezier
{
    /// <summary>
    /// Cubic curve from p0 to p3 with control points p1 and p2, at t (0 at the start, 1 at the end).
    /// </summary>
    public static Vector2 GetPoint(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3, float t)
    {
        float u = 1f - t;
        return u * u * u * p0 + 3f * u * u * t * p1 + 3f * u * t * t * p2 + t * t * t * p3;
    }

    /// <summary>
    /// Quartic curve from p0 to p4 with control points p1, p2 and p3, at t (0 at the start, 1 at the end).
    /// </summary>
    public static Vector2 GetPoint(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, float t)
    {
        float u = 1f - t;
        return u * u * u * u * p0 + 4f * u * u * u * t * p1 + 6f * u * u * t * t * p2 + 4f * u * t * t * t * p3 + t * t * t * t * p4;
    }
}
