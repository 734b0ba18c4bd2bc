/*
 * Declares only layout settings: a WidthType per element with a matching width constant for each
 * type except None, elements to shift left, an icon offset and a scale factor. No method in this
 * class reads them.
 */
using UnityEngine;

public class WebGLScreenAdaptive : MonoBehaviour
{
    public enum WidthType
    {
        None,
        PanelWidth,
        TitleBackgroundWidth,
        ConfirmPanelWidth,
        ShopListBgWidth,
    }

    private const float PanelWidth = 820f;
    private const float TitleBackgroundWidth = 1105.5f;
    private const float ConfirmPanelWidth = 900f;
    private const float ShopListBgWidth = 730f;

    /// <summary>
    /// 左移原点Anchor右对齐的元素，使内容整体居中显示
    /// </summary>
    public RectTransform[] itemNeedToMoveLeft;
    /// <summary>
    /// 根据元素所属的类型调整缩放大小
    /// </summary>
    public WidthType widthType;

    private RectTransform rectTransform;

    private Vector2 iconOffset = new Vector2(110f, 0f);

    public float scaleFactor = 1f; 
}
