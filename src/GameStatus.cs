/// <summary>
/// Where the session is: None before the boot, then Login, Loading and Playing.
/// </summary>
public enum GameStatus
{
    None = 0,
    Login,
    Loading,
    Playing,
}
