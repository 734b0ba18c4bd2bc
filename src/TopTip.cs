using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short message at the top of the screen that goes away by itself after a moment. A new one
/// replaces the one showing.
/// </summary>
public class TopTip : MonoBehaviour
{
    const float duration = 2f;

    static TopTip current;

    public Text text;

    public static TopTip Show(string message)
    {
        if (current != null) current.Hide();

        GameObject go = new GameObject("TopTip", typeof(RectTransform));
        go.transform.SetParent(CanvasSingleton.GetCanvas(), false);
        go.transform.SetAsLastSibling();
        GameObject textObject = new GameObject("Text", typeof(RectTransform));
        textObject.transform.SetParent(go.transform, false);

        TopTip tip = go.AddComponent<TopTip>();
        tip.text = textObject.AddComponent<Text>();
        tip.text.text = message;
        current = tip;
        Destroy(go, duration);
        Debug.Log("TopTip: " + message);
        return tip;
    }

    public void Hide()
    {
        if (current == this) current = null;
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        if (current == this) current = null;
    }
}
