/// <summary>
/// Shop item kinds (JSON "buyType").
/// </summary>
public enum ShopType
{
    None = 0,
    Money,
    Energy,
    Diamond,
    Package,
    Wanted,
    Prop,
    FirstPay,
}
