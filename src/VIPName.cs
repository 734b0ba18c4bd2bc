using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A nick that turns vipColor for a VIP and keeps its own colour otherwise.
/// </summary>
public class VIPName : MonoBehaviour
{
    public static Color vipColor = new Color32(255, 204, 0, 255);

    Color normalColor;
    bool colorRead;

    public void SetVIPStatus(VIPStatus status)
    {
        SetVIPStatus(status == VIPStatus.vip);
    }

    public void SetVIPStatus(bool isVIP)
    {
        Text text = GetComponent<Text>();
        if (!colorRead)
        {
            normalColor = text.color;
            colorRead = true;
        }
        text.color = isVIP ? vipColor : normalColor;
    }
}
