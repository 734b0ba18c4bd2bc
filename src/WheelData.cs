/// <summary>
/// The spin wheel's energy.
/// </summary>
public class WheelData
{
    public int energy;
    public int maxEnergy;
}
