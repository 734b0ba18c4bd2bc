/// <summary>
/// How a Popup enters and leaves the screen.
/// </summary>
public enum PopupType
{
    Slider,
    Fade,
    Scale,
    Drop,
}
