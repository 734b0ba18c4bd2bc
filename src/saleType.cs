/// <summary>
/// Sale flag of a shop entry (JSON "flag"). None and none are the same value.
/// </summary>
public enum saleType
{
    None = 0,
    none = None,
    Discount = 1,
}
