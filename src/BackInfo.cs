using System;

/// <summary>
/// A window's entry in the back stack: "WindowChange" pushes it, "CloseWindow" takes it off (or,
/// with isCleanList, empties the stack). The back key calls close, then open of the entry it uncovers.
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
