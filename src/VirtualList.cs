/*
 * Virtualizes a ScrollRect. It fills the content with lightweight placeholder items from a shared
 * pool, and only placeholders whose position falls inside the padded mask area receive real
 * content through requestItem. On every fifth frame, LateUpdate checks the scroll position and
 * starts OnValueChanged, which attaches, shows, hides or releases content for each placeholder.
 * itemCount and AddItems rebuild or extend the placeholders and mark the list as changed, so the
 * next check waits a frame. Initialize must create the pool before any items are added.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class VirtualList : MonoBehaviour {
	/// <summary>
	/// Shared by every VirtualList. Initialize creates it from the item prefab, and Reset drops it.
	/// </summary>
	static ObjectPool mObjectPool;

	public ReqeustItem requestItem;
    public ReleaseItem releaseItem;

    public float itemMaxWidth;
    public float itemMaxHeight;

    public float gap = 0;

    [NonSerialized]
    public bool autoActiveItem = true;

    ScrollRect scrollRect;
    RectMask2D mask;
    Rect maskRect;

    List<VirtualListItem> items = new List<VirtualListItem>();

    Vector2 previousValue;

    /// <summary>
    /// Sentinel values that no rounded scroll position matches. ItemChanged marks fresh
    /// placeholders; Rebuild forces the next comparison to miss.
    /// </summary>
    static readonly Vector2 ItemChanged = new Vector2(-2, -2);
    static readonly Vector2 Rebuild = new Vector2(-1, -1);

    Coroutine changedCoroutine;

    Rect visibleRect = new Rect();

    bool mDeactiveRelease = false;

    void Awake() {
        OnAwake();
    }

    bool isAwaked = false;
    void OnAwake() {
        if (!isAwaked) {
            isAwaked = true;

            previousValue = ItemChanged;
            scrollRect = GetComponent<ScrollRect>();
            mask = GetComponentInChildren<RectMask2D>();
        }
    }

    void LateUpdate() {
        // On frames not divisible by 5, or right after items change, previousValue is set to
        // Rebuild. As a result, on the next fifth frame the comparison below differs and
        // visibility is re-evaluated.
        if (Time.frameCount % 5 != 0 || previousValue == ItemChanged) {
            previousValue = Rebuild;
            return;
        }

        Vector2 value = FormatValue(scrollRect.normalizedPosition);
        if (value == previousValue) {
            return;
        }

        // The padded visible area is recomputed only on first use or when the mask size changes.
        if (visibleRect.size == Vector2.zero || mask.rectTransform.rect != maskRect) {
            visibleRect = GetVisibleRect();
        }

        if (requestItem == null || items.Count == 0 || scrollRect == null || scrollRect.content == null || !scrollRect.content.gameObject.activeInHierarchy) {
            return;
        }

        // Two placeholders at the same position mean the layout group has not placed them yet.
        // previousValue is left unchanged so a later frame retries.
        if (items.Count >= 2 && items[0] != null && items[1] != null &&
            items[0].transform.localPosition == items[1].transform.localPosition) {
            Debug.Log("List not Layout.");
            return;
        }

        previousValue = value;
        // Only one pass runs at a time; a newer scroll position cancels the unfinished one.
        if (changedCoroutine != null) {
            StopCoroutine(changedCoroutine);
            changedCoroutine = null;
        }

        changedCoroutine = StartCoroutine(OnValueChanged(value));
    }

    public static void Initialize() {
        mObjectPool = new ObjectPool(Global.assets.virtualListItemPrefab, 2000);
        mObjectPool.OnRecycle = OnItemRecycle;
    }

    public static void Reset() {
        mObjectPool = null;
    }

    static void OnItemRecycle(GameObject item) {
        VirtualListItem listItem = item.GetComponent<VirtualListItem>();
        // Clears the placeholder's content reference before it goes back to the pool.
        listItem.child = null;
    }

    static Vector2 FormatValue(Vector2 value) {
        // Rounds to three decimals so tiny scroll jitter counts as the same position; for example,
        // 0.50004 and 0.5001 both become 0.5.
        return new Vector2(Mathf.Round(value.x * 1000) / 1000, Mathf.Round(value.y * 1000) / 1000);
    }

    IEnumerator OnValueChanged(Vector2 value) {
        for (int index = 0; index < items.Count; index++) {
            if (items[index] == null) {
                Debug.LogError(string.Format("OnValueChanged, item is null. index: {0}: gameObject: {1}", index,
                    Utils.GetTransformPath(transform, false)));
                // A destroyed placeholder makes the list rebuild all placeholders with the same
                // count, and this pass stops.
                itemCount = itemCount;
                previousValue = Rebuild;
                break;
            }

            // Item position in the content's parent space, the same space that GetVisibleRect
            // returns.
            Vector2 itemPosition = (Vector2)scrollRect.content.localPosition + (Vector2)items[index].transform.localPosition;

            bool isVisible = itemPosition.x >= visibleRect.xMin && itemPosition.x <= visibleRect.xMax &&
                             itemPosition.y >= visibleRect.yMin && itemPosition.y <= visibleRect.yMax;

            if (isVisible) {
                if (items[index].child == null) {
                    Transform content = requestItem(index);
                    if (content != null) {
                        items[index].child = content as RectTransform;
                        // When gap is positive, each newly created content waits gap seconds
                        // before the loop continues, spreading creation over time.
                        if (gap > 0) {
                            yield return new WaitForSeconds(gap);
                        }
                    }
                }

                if (items[index].child != null) {
                    items[index].child.gameObject.SetActive(true);
                }
            }
            else {
                if (items[index].child != null) {
                    items[index].child.gameObject.SetActive(false);
                }

                // Hidden content is handed back through releaseItem only when deactiveRelease is
                // on; otherwise it stays attached but inactive.
                if (deactiveRelease) {
                    ReleaseItemAt(index);
                }
            }
        }

        changedCoroutine = null;
    }

    public void ClearList() {
        itemCount = 0;
    }

    public int itemCount {
        get {
            return items.Count;
        }
        set {
            // Negative counts become 0. OnAwake is called because the setter may run before Awake.
            value = Mathf.Max(0, value);
            OnAwake();
            int oldItemCount = items.Count;
            for (int index = 0; index < oldItemCount; index++) {
                // Each old placeholder releases its content first and then returns to the pool.
                ReleaseItemAt(index);
                if (items[index] != null) {
                    mObjectPool.Recycle(items[index].gameObject);
                }
            }

            if (changedCoroutine != null) {
                StopCoroutine(changedCoroutine);
                changedCoroutine = null;
            }

            items = new List<VirtualListItem>(value);

            for (int i = 0; i < value; i++) {
				GameObject go = mObjectPool.Retrive();
                go.name = i.ToString();
                
                VirtualListItem listItem = go.GetComponent<VirtualListItem>();
                // Placeholders start at local zero with the maximum item size. Parenting without
                // keeping world position preserves that layout setup under the content.
                listItem.transform.localPosition = Vector2.zero;
                listItem.layoutElement.preferredWidth = itemMaxWidth;
                listItem.layoutElement.preferredHeight = itemMaxHeight;
                
                listItem.transform.SetParent(scrollRect.content, false);

                items.Add(listItem);
            }

            // Marks the list as changed so LateUpdate skips a frame before checking visibility.
            previousValue = ItemChanged;
        }
    }

    public void AddItems(int count) {
        count = Mathf.Max(0, count);
        OnAwake();
        if (changedCoroutine != null) {
            StopCoroutine(changedCoroutine);
            changedCoroutine = null;
        }

        int oldItemCount = items.Count;
        for (int i = 0; i < count; i++) {
            GameObject go = mObjectPool.Retrive();
            // Names continue from the existing count: with 10 items, adding 3 gives 10, 11 and 12.
            go.name = (oldItemCount + i).ToString();

            VirtualListItem listItem = go.GetComponent<VirtualListItem>();
            listItem.transform.localPosition = Vector2.zero;
            listItem.layoutElement.preferredWidth = itemMaxWidth;
            listItem.layoutElement.preferredHeight = itemMaxHeight;
                
            listItem.transform.SetParent(scrollRect.content, false);

            items.Add(listItem);
        }

        previousValue = ItemChanged;
    }

    /// <summary>
    /// Grows the mask rect by half an item on each side, so items partly inside count as visible; a
    /// 400 wide mask with 100 wide items becomes 500 wide. The corner is converted into the content
    /// parent's space when that parent is not the mask.
    /// </summary>
    Rect GetVisibleRect() {
        RectTransform maskTransform = mask.rectTransform;
        Vector2 itemSize = new Vector2(itemMaxWidth, itemMaxHeight);
        Rect rect = maskTransform.rect;
        maskRect = rect;
        rect.x -= itemSize.x / 2;
        rect.y -= itemSize.y / 2;
        rect.size += itemSize;

        if (scrollRect.content.parent != maskTransform) {
            Vector2 point = new Vector2(rect.x, rect.y);
            Vector2 value = scrollRect.content.parent.InverseTransformPoint(maskTransform.TransformPoint(point));
            rect.x = value.x;
            rect.y = value.y;
        }

        return rect;
    }

    public void ReleaseItemAt(int index) {
        if (index >= 0 && index < items.Count) {
            // Does nothing for an out-of-range index or a placeholder without content. releaseItem
            // receives the content before the reference is cleared.
            if (items[index] != null && items[index].child != null) {
                items[index].child.gameObject.SetActive(false);
                if (releaseItem != null) {
                    releaseItem(items[index].child, index);
                }
                items[index].child = null;
            }
        }
    }

    /// <summary>
    /// Changing this releases nothing immediately; it takes effect from the next visibility pass.
    /// </summary>
    public bool deactiveRelease {
        get {
            return this.mDeactiveRelease;
        }
        set {
            if (mDeactiveRelease == value) {
                return;
            }
            this.mDeactiveRelease = value;
        }
    }

    public void ResetView() {
        // Forces a fresh visibility check after LateUpdate's one-frame wait.
        previousValue = ItemChanged;
    }
}
