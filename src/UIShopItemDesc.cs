/*
 * Shows one shared description box that pops in with a scale tween and closes on the next mouse
 * click. Start registers the instance as the static singleton and hides it. Show then resizes the
 * box to the text, places it at a world position and tweens its scale from zero to one. Update
 * closes the box only once the opening tween has fully finished.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;

public class UIShopItemDesc : MonoBehaviour
{
    static UIShopItemDesc uiDesc;
    public Text text;
    Vector2 textMin, textMax;
    Vector2 backgroundDeltaSize = Vector2.zero;
    void Start()
    {
        uiDesc = this;
        gameObject.SetActive(false);
        transform.localScale = Vector3.zero;
    }
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Clicks during the open or close tween are ignored, because the scale is not exactly
            // one at those times.
            if (transform.localScale != Vector3.one)
                return;

            HOTween.Kill(transform);
            HOTween.To(transform, 0.4f, new TweenParms()
                .Prop("localScale", Vector3.zero)
                .Ease(EaseType.EaseInBack)
                .OnComplete(() =>
            {
                gameObject.SetActive(false);
            }));
        }
    }
    /// <summary>
    /// 显示信息框。
    /// </summary>
    public static void Show(Vector3 pos, string txt)
    {
        if (uiDesc == null)
            return;
        uiDesc.ChangeSize(txt);
        uiDesc.transform.position = pos;
        uiDesc.transform.localScale = Vector3.zero;
        uiDesc.gameObject.SetActive(true);
        HOTween.Kill(uiDesc.transform);
        HOTween.To(uiDesc.transform, 0.4f, new TweenParms()
            .Prop("localScale", Vector3.one)
            .Ease(EaseType.EaseOutBack));
    }
    /// <summary>
    /// 包框背景自适应文本大小。
    /// </summary>
    /// <param name="txt">文本</param>
    void ChangeSize(string txt)
    {
        RectTransform rect = transform as RectTransform;
        // The background padding and the minimum text size are taken once, from the authored
        // layout, on the first call.
        if (backgroundDeltaSize == Vector2.zero)
        {

            backgroundDeltaSize = rect.sizeDelta - text.rectTransform.sizeDelta;
            textMin = text.rectTransform.sizeDelta;
            textMax = new Vector2(322f, int.MaxValue);
        }
        text.text = txt;
        // Width is set first so that preferredHeight reflects wrapping at that width; text is at
        // most 322 wide.
        float width = Mathf.Clamp(text.preferredWidth, textMin.x, textMax.x);
        Vector2 size = new Vector2(width, textMin.y);
        text.rectTransform.sizeDelta = size;
        size.y = Mathf.Clamp(text.preferredHeight, textMin.y, textMax.y);
        text.rectTransform.sizeDelta = size;
        rect.sizeDelta = size + backgroundDeltaSize;
        // The pivot sits 47 units from the box's left edge on its bottom edge, so the given
        // position lands on that point.
        rect.pivot = new Vector2(47f / rect.sizeDelta.x, 0f);
    }
}
