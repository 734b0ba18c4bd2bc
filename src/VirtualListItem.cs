/*
 * Placeholder inside a VirtualList that holds at most one content RectTransform and sizes its own
 * LayoutElement to fit it. Assigning child reparents the content under this object and centers it;
 * assigning null only forgets the reference.
 */
using UnityEngine;
using UnityEngine.UI;

public class VirtualListItem : MonoBehaviour {
    [HideInInspector]
    public LayoutElement layoutElement;    

    [HideInInspector]
    RectTransform mChild;

    void Awake() {
        layoutElement = GetComponent<LayoutElement>();

    }

    public RectTransform child {
        get {
            // If the content was moved to another parent, for example by a release callback, the
            // reference is dropped and child reads as null.
            if (mChild != null && mChild.parent != this.transform) {
                mChild = null;
            }
            return mChild;
        }
        set {
            // Refuses to replace existing content with other content; it must be cleared with null
            // first.
            if (child != null && value != null) {
                Debug.LogError("VirtualListItem already has a child.");
                return;
            }
            mChild = value;

            if (mChild != null) {

                float tempWidth = 0;
                float tempHeight = 0;
                LayoutElement layoutElement = mChild.GetComponent<LayoutElement>();
                // Size comes from the content's LayoutElement preferred size, with sizeDelta as
                // the fallback for any axis that is still 0.
                if (layoutElement != null) {
                    tempWidth = layoutElement.preferredWidth;
                    tempHeight = layoutElement.preferredHeight;
                }

                if (tempWidth == 0 && mChild.sizeDelta.x != 0) {
                    tempWidth = mChild.sizeDelta.x;
                }

                if (tempHeight == 0 && mChild.sizeDelta.y != 0) {
                    tempHeight = mChild.sizeDelta.y;
                }

                // Nonzero sizes are copied to both this placeholder's LayoutElement and the
                // content, so the list lays out at the content's real size.
                if (tempWidth != 0) {

                    this.layoutElement.preferredWidth = tempWidth;
                    mChild.sizeDelta = new Vector2(tempWidth, mChild.sizeDelta.y);                
                }

                if (tempHeight != 0) {
                    this.layoutElement.preferredHeight = tempHeight;
                    mChild.sizeDelta = new Vector2(mChild.sizeDelta.x, tempHeight);
                }

                mChild.SetParent(this.transform, false);
                mChild.anchorMax = mChild.anchorMin = Vector2.one * 0.5f;
                mChild.pivot = Vector2.one * 0.5f;
                // With the pivot at 0.5, this offset is zero, so the content sits centered in the
                // placeholder.
                mChild.anchoredPosition = Vector2.Scale(mChild.sizeDelta, mChild.pivot - Vector2.one * 0.5f);
            }
        }
    }
}
