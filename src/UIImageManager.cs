/*
 * Applies values from a Hashtable to this object's Image. The key attr + "_display" toggles the
 * Image on or off, and the key attr replaces its sprite. Absent keys leave the Image unchanged.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIImageManager : MonoBehaviour
{
    #region 类变量
    public string attr;
    public bool scale;
    #endregion

    #region 私有类方法
    private void updateData(Hashtable data)
    {
        if (data.ContainsKey(attr + "_display"))
        {
            gameObject.GetComponent<Image>().enabled = (bool)data[attr + "_display"];
        }

        if (data.ContainsKey(attr))
        {
            Sprite sprite = (Sprite)data[attr];
            gameObject.GetComponent<Image>().sprite = sprite;
            // Unless scale is set, the RectTransform takes the sprite's pixel size.
            if (sprite != null && scale == false)
            {
                gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
            }
        }
    }
    #endregion
}
