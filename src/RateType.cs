/// <summary>
/// The pages of the rate panel.
/// </summary>
public enum RateType
{
    Rate,
    Thank,
    Reward,
}
