/// <summary>
/// The windows shown one after another after login; running while one is open.
/// </summary>
public static class LoginTaskQueue
{
    public static bool running = false;
}
