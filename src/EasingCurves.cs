/// <summary>
/// Interpolation curves.
/// </summary>
public static class EasingCurves
{
	public static float linear(float start, float end, float value)
	{
		return start + (end - start) * value;
	}
}
