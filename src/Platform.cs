/// <summary>
/// The publisher and store flavour the game runs as.
/// </summary>
public enum Platform
{
    None = 0,
    Tencent,
    OneStore,
    Oasis,
    Funplus,
    EveryApps,
    Aladin,
}
