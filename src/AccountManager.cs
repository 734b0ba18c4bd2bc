/// <summary>
/// The kinds of account a guest can bind to (the int that "BindAccount" carries).
/// </summary>
public static class AccountManager
{
    public enum Type
    {
        Guest = 0,
        Facebook = 1,
    }
}
