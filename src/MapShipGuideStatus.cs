/// <summary>
/// Steps of the map and ship guide.
/// </summary>
public enum MapShipGuideStatus
{
    Hide,
    Destroy,
    UIShip,
    UIMenu,
    ToMap,
    SeaArea,
    FishCollect,
}
