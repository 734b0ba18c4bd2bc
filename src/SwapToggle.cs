/*
 * Two-state button that flips isOn on each click and swaps the Image sprite to match. Other code
 * can attach extra click handlers through AddListener and RemoveListener.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SwapToggle : MonoBehaviour {

    public Sprite onSprite;
    public Sprite notOnSprite;

    public string onLanguageKey;
    public string notOnLanguageKey;
    public string textKey;

    Image image;
    Button button;

    /// <summary>
    /// Starts on, but the sprite is only assigned when the value changes, so the initial look is
    /// whatever the Image already shows.
    /// </summary>
    bool mIsOn = true;

    void Awake() {
        button = GetComponent<Button>();
        if (button != null) {
            button.onClick.AddListener(OnSwap);
        }
    }

    void OnSwap() {
        isOn = !isOn;
    }

    public void AddListener(UnityAction action) {
        // Uses the Button cached in Awake, so a Button must be on the same object.
        button.onClick.AddListener(action);
    }

    public void RemoveListener(UnityAction action) {
        button.onClick.RemoveListener(action);
    }

    public bool isOn {
        get {
            return mIsOn;
        }
        set {
            // Setting the same value returns at once, so no sprite update happens.
            if (mIsOn == value)
                return;
            mIsOn = value;

            if (image == null) {
                image = GetComponent<Image>();
            }
            image.sprite = mIsOn ? onSprite : notOnSprite;

            string languageKey = mIsOn ? onLanguageKey : notOnLanguageKey;
            if (!string.IsNullOrEmpty(textKey) && !string.IsNullOrEmpty(languageKey)) {
            }
        }
    }
}
