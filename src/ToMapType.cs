/// <summary>
/// Why the map opens: right after login, from the menu, or to find a new island.
/// </summary>
public enum ToMapType
{
    fromLogin,
    Normal,
    FindNewIsland,
}
