/// <summary>
/// The player's VIP subscription state (login key "vipStatus").
/// </summary>
public enum VIPStatus
{
    notVIP = 0,
    vip = 1,
    overdue = 2,
}
