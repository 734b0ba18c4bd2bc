/// <summary>
/// An activity with a floating button: done, permanent and shown flags.
/// </summary>
public class ActData : ActivityCenterDataBase
{
    public bool isDone;
    public bool permanent;
    public bool isShow = true;
}
