/// <summary>
/// Where the main camera is. ToPlay and ToIsland are the moves between the two island views; it
/// goes up to Sky before the map (Map).
/// </summary>
public enum CameraStatus
{
    Play,
    Island,
    ToPlay,
    ToIsland,
    Map,
    Sky,
}
