using System;

/// <summary>
/// A window's entry in the back stack: "WindowChange" pushes it, "CloseWindow" takes it off (or,
/// with isCleanList, empties the stack). The back key calls close.
/// </summary>
public class BackInfo
{
    public string name;
    public Action close;
    public Action open;
    public bool isCleanList;

    public BackInfo(string name)
    {
        this.name = name;
    }
}
