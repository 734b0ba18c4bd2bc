/*
 * Animated on/off switch for whether chat tips may show; a click flips UIChatTip.canShow and
 * tweens the handle to ±14.5 while the on/off halves resize to 65 and 36 wide.
 */
using UnityEngine;
using Holoville.HOTween;

public class SettingsPanelChatSwitcher : MonoBehaviour {
    [SerializeField]
    private RectTransform handle;

    [SerializeField]
    private RectTransform rectOn;

    [SerializeField]
    private RectTransform rectOff;

    /// <summary>
    /// Snaps to the current value without animation, since canShow may have changed while the
    /// switch was hidden.
    /// </summary>
    private void OnEnable() {
        SetPos(false);
    }

    public void OnBtnClick() {
        UIChatTip.canShow = !UIChatTip.canShow;
        SetPos(true);
    }

    private void SetPos(bool anim) {
        if (anim) {
            // Stops running tweens first so quick repeated clicks do not fight over the same
            // properties.
            HOTween.Kill(handle);
            HOTween.Kill(rectOn);
            HOTween.Kill(rectOff);

            HOTween.To(handle, 0.2f, "anchoredPosition", new Vector2(UIChatTip.canShow ? 14.5f : -14.5f, 0f));
            HOTween.To(rectOn, 0.2f, "sizeDelta", new Vector2(UIChatTip.canShow ? 65 : 36, 35f));
            HOTween.To(rectOff, 0.2f, "sizeDelta", new Vector2(UIChatTip.canShow ? 36 : 65, 35f));
        } else {
            handle.anchoredPosition = new Vector2(UIChatTip.canShow ? 14.5f : -14.5f, 0f);
            rectOn.sizeDelta = new Vector2(UIChatTip.canShow ? 65 : 36, 35f);
            rectOff.sizeDelta = new Vector2(UIChatTip.canShow ? 36 : 65, 35f);
        }
    }
}
