/*
 * Makes a set of buttons act as tabs. Start wraps each button in a TabButtonHandler that writes
 * its index into selectedIndex on click. The selectedIndex setter restyles every button and
 * reports the new index through onChanged. OnDestroy removes those click listeners again. The
 * interactable flag only gates clicks; setting selectedIndex from code is not blocked by it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TabGroup : MonoBehaviour {
    [HideInInspector]
    public bool interactable = true;

    public UnityAction<int> onChanged;

    public Button[] buttons;
    public TabButtonHandler[] handlers;

    public Color selectedColor = new Color32(0xc3, 0xf9, 0xfb, 0xff);
    public Color noSelectedColor  = Color.white;
    public Color selectedOutlineColor = new Color32(0x0b, 0x84, 0x6f, 0xff);
    public Color noSelectedOutlineColor =  new Color32(0x24, 0xa9, 0x9a, 0xff);

    /// <summary>
    /// -1 means no tab is selected.
    /// </summary>
    int mSelectedIndex = -1;

    void Start() {
        int count = buttons.Length;
        handlers = new TabButtonHandler[count];
        for (int index = 0; index < count; index++) {
            handlers[index] = new TabButtonHandler(buttons[index], this, index);
        }
    }

    void OnDestroy() {
        if (handlers != null) {
            int count = handlers.Length;
            for (int index = 0; index < count; index++) {
                handlers[index].OnDestroy();
            }
        }
    }

    public int selectedIndex {
        get {
            return mSelectedIndex;
        }
        set {
            int count = buttons.Length;
            // Any out-of-range index becomes -1 and deselects all tabs; for example, 5 with three
            // buttons.
            if (value < 0 || value >= count) {
                value = -1;
            }
            // Re-selecting the current tab neither restyles anything nor fires onChanged.
            if (mSelectedIndex == value) {
                return;
            }

            mSelectedIndex = value;

            Text target;
            for (int index = 0; index < count; index++) {
                target = null;
                // The selected button is made non-interactable so it cannot be clicked again; the
                // others stay clickable.
                buttons[index].interactable = index != mSelectedIndex;
                target = buttons[index].GetComponentInChildren<Text>();
                if (target != null) {
                    target.color = (index == mSelectedIndex) ? selectedColor : noSelectedColor;
                    // Only the first Outline found under the label is recolored.
                    Outline outline = target.GetComponentInChildren<Outline>();
                    if (outline != null) {
                        outline.effectColor = (index == mSelectedIndex) ? selectedOutlineColor : noSelectedOutlineColor;
                    }
                }
            }

            if (onChanged != null) {
                onChanged(mSelectedIndex);
            }
        }
    }
     
    /// <summary>
    /// Holds one button's index so its click listener knows which tab to select. OnDestroy drops
    /// its references after unhooking the listener.
    /// </summary>
    public class TabButtonHandler {
        TabGroup group;
        int index;
        Button button;

        public TabButtonHandler(Button button, TabGroup group, int index) {
            this.button = button;
            this.group = group;
            this.index = index;

            button.onClick.AddListener(OnClick);
        }

        public void OnDestroy() {
            button.onClick.RemoveListener(OnClick);
            button = null;
            group = null;
        }

        void OnClick() {
            if (group.interactable) {
                group.selectedIndex = index;
            }
        }
    }
}
