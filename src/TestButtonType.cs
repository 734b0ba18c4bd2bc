/// <summary>
/// What a TestButtonHandler does to its building.
/// </summary>
public enum TestButtonType
{
    Build,
    Repair,
}
