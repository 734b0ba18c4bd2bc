/*
 * Sets the pay icon from the shop sprites for iOS or Android, leaves it unchanged on other
 * runtimes, disables it on Platform.Tencent, and resizes it to its sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class UpdatePayIcon : MonoBehaviour
{
    Sprite androidPay, ios;
    public Image currentIcon;

    void Awake()
    {
        UpdateIcon();
    }

    public void UpdateIcon()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            currentIcon.sprite = Global.assets.shopAssets.GetSprite(@"ios");
        else if (Application.platform == RuntimePlatform.Android)
            currentIcon.sprite = Global.assets.shopAssets.GetSprite(@"android");
        if (Global.platform == Platform.Tencent)
            currentIcon.enabled = false;
        currentIcon.SetNativeSize();
    }
}
