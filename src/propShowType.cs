/// <summary>
/// Whether a shop entry is listed or kept hidden.
/// </summary>
public enum propShowType
{
    show,
    hiden,
}
