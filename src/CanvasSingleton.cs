using UnityEngine;

/// <summary>
/// The shared overlay canvas that windows made at run time attach to. It is created on first use
/// and kept across scene loads.
/// </summary>
public static class CanvasSingleton
{
    static GameObject canvasObject;

    public static Transform GetCanvas()
    {
        if (canvasObject == null)
        {
            canvasObject = new GameObject("Canvas", typeof(RectTransform));
            canvasObject.AddComponent<Canvas>();
            RectTransform rect = canvasObject.GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(Screen.width, Screen.height);
            Object.DontDestroyOnLoad(canvasObject);
        }
        return canvasObject.transform;
    }
}
