using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The back key (Escape) closes the window opened last; with no window open it offers to quit.
/// Windows register through "WindowChange" and leave through "CloseWindow", both carrying a
/// BackInfo.
/// </summary>
public class BackStack : MonoBehaviour
{
    List<BackInfo> stack = new List<BackInfo>();

    void Awake()
    {
        EventCenter.AddListener("WindowChange", OnWindowChange);
        EventCenter.AddListener("CloseWindow", OnCloseWindow);
        EventCenter.AddListener("Logout", OnLogout);
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener("WindowChange", OnWindowChange);
        EventCenter.RemoveListener("CloseWindow", OnCloseWindow);
        EventCenter.RemoveListener("Logout", OnLogout);
    }

    /// <summary>
    /// A window opened again moves to the top instead of being listed twice.
    /// </summary>
    void OnWindowChange(object o)
    {
        BackInfo info = o as BackInfo;
        if (info == null) return;
        int index = IndexOf(info.name);
        if (index >= 0) stack.RemoveAt(index);
        stack.Add(info);
    }

    /// <summary>
    /// Removes the window's entry (the last one of that name). A window that was already taken off,
    /// as by the back key, is ignored.
    /// </summary>
    void OnCloseWindow(object o)
    {
        BackInfo info = o as BackInfo;
        if (info == null) return;
        if (info.isCleanList)
        {
            stack.Clear();
            return;
        }
        int index = IndexOf(info.name);
        if (index >= 0) stack.RemoveAt(index);
    }

    void OnLogout(object o)
    {
        stack.Clear();
    }

    int IndexOf(string name)
    {
        for (int i = stack.Count - 1; i >= 0; i--)
        {
            if (stack[i].name == name) return i;
        }
        return -1;
    }

    void Update()
    {
        if (!Input.GetKeyDown(KeyCode.Escape)) return;
        // The forced quit panel can only be left by quitting.
        if (UIQuit.isForce) return;

        if (stack.Count == 0)
        {
            UIQuit.Show();
            return;
        }
        BackInfo top = stack[stack.Count - 1];
        stack.RemoveAt(stack.Count - 1);
        if (top.close != null) top.close();
        // The window uncovered by the back key opens again.
        if (stack.Count > 0 && stack[stack.Count - 1].open != null) stack[stack.Count - 1].open();
    }
}
