/*
 * Sets the store icon sprite: "android" on Android and "ios" on every other runtime, including the
 * editor. On the Tencent platform the icon is hidden instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWantedPayIcon : MonoBehaviour
{
    public void SetType()
    {
        string platform = Application.platform == RuntimePlatform.Android ? "android" : "ios";
        Image image = GetComponent<Image>();
        image.sprite = Global.assets.shopAssets.GetSprite(platform);
        image.SetNativeSize();

        if (Global.platform == Platform.Tencent)
        {
            gameObject.SetActive(false);
        }
    }
}
