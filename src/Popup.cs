/*
 * Moves a UI window in and out of view with one of four animation styles, Slider, Fade, Scale or
 * Drop, and coordinates it with other such windows through static state. Show and Hide are
 * coroutines started through CoroutineProxy. Show first asks the current non-independent popup to
 * hide through its autoHide callback and waits for it, then hides the main UI parts it covers;
 * Hide restores them and releases the shared flags. Scale and Drop show animations run frame by
 * frame in Update through the showPercent setter, while the rest use HOTween tweens. A static
 * activeTimes count drives Global.isPopup, and hidden popups with autoDestory set are kept in a
 * small cache until evicted.
 */
using System.Collections;
using UnityEngine;

//压入式UI
public class Popup : MonoBehaviour
{
    /// <summary>
    /// The last non-independent popup that was shown. A new Show asks it to hide first, and Hide
    /// clears it only if it still points at the instance being hidden.
    /// </summary>
    static Popup currentPopup;
    /// <summary>
    /// True while a non-independent popup runs Hide; Show and ShowPanel wait on it when
    /// waitAutoHide is set.
    /// </summary>
    static bool popupHiding;
    public bool isPopup = true;
    public PopupType type;
    public float showDuration;     //弹出时间
    public float hideDuration;     //收回时间
    public Vector2 showAnchoredPosition;
    public Vector2 hideAnchoredPosition;
    public Vector3 showScale;
    public Vector3 hideScale;
    public float showAlpha;
    public float hideAlpha;
    public Holoville.HOTween.EaseType showEasyType;
    public Holoville.HOTween.EaseType hideEasyType;
    public string showAudioName;
    public string hideAudioName;
    public bool waitAutoHide = true;          //当其他弹出窗口收回时等待
    public bool showMainBeforeHide = true;    //等待弹出窗口收回时弹出主UI
    public bool autoDestory = true;           //自动销毁
    public bool showMask = true;              //弹出黑色背景图片
    public bool hideMenuButton = true;        //隐藏菜单按钮
    public bool hideMainUI = true;            //隐藏主UI
    public bool hideBuildButton = true;       //隐藏空地建造按钮
    public bool hideActivity = true;          //隐藏悬浮活动按钮


    /// <summary>
    /// Rest position captured in OnAwake: the panel's local position for a Slider with a panel,
    /// this rect's for Drop. The showPercent and hidePercent setters add their offsets to it.
    /// </summary>
    Vector3 mLocalPos;
    /// <summary>
    /// Travel distance, set to the parent's height in OnAwake for a Slider with a panel and for
    /// Drop.
    /// </summary>
    float mHeight;
    float mWidth;
    float mShowPercent;
    float mHidePercent;
    /// <summary>
    /// Setting this moves the target instead of only storing the value, and HOTween tweens it by
    /// the name "showPercent", so a rename breaks those tweens. Scale sets localScale to showScale
    /// × (0.7 + 0.3 × curve y); a curve y of 0.5 gives 0.85 × showScale. Every other type sets
    /// localPosition to mLocalPos + up × (1 − y) × mHeight: y = 0 puts the target one mHeight above
    /// rest and y = 1 puts it at rest.
    /// </summary>
    public float showPercent
    {
        get { return mShowPercent; }
        set
        {
            mShowPercent = value;
            RectTransform tmpRect;
            // A Slider with a panel moves only the panel, and every other case moves this rect.
            if (type == PopupType.Slider && panel!=null) {
                tmpRect = panel;
            } else {
                tmpRect = rectTransform;
            }
            if (type == PopupType.Scale)
            {
                tmpRect.localScale = showScale * (0.7f + 0.3f * Bezier.GetPoint(Vector2.zero, markScale1, markScale2, markScale3, Vector2.one, showPercent).y);
            } else {
                // Falls back to 1200 when no height was captured, so the drop still starts off
                // screen.
                if (mHeight == 0) mHeight = 1200;
                tmpRect.localPosition = mLocalPos + (Vector3.up - Vector3.up * Bezier.GetPoint(Vector2.zero, markDrop1, markDrop2, markDrop3, Vector2.one, showPercent).y) * mHeight;
            }
        }
    }
    /// <summary>
    /// Tweened by the name "hidePercent" from 0 to 1 in Hide for Drop and in SetPanelVisible for
    /// the panel. The offset from mLocalPos is curve y × mHeight, to the right for Drop and upward
    /// for a Slider panel.
    /// </summary>
    public float hidePercent
    {
        get { return mHidePercent; }
        set
        {
            mHidePercent = value;
            Vector3 dir;
            RectTransform tmpRect;
            if (type == PopupType.Drop)
            {
                dir = Vector3.right;
                tmpRect = rectTransform;
            }
            else if (type == PopupType.Slider && panel != null) {
                dir = Vector3.up;
                tmpRect = panel;
            } else {
                // Fade, Scale and a Slider without a panel only store the value here.
                return;
            }

            tmpRect.localPosition = mLocalPos + dir * Bezier.GetPoint(Vector2.zero, markHide1, markHide2, markHide3, Vector2.one, hidePercent).y * mHeight;
        }
    }

    public bool tabbed;                         //Popup弹出后是否自动隐藏
    public RectTransform panel;                 //UI节点
    GameObject maskObj;                         //黑色背景图片
    public float panelShowDuration;             //panel弹出时间
    public float panelHideDuration;             //panel收回时间
    public Holoville.HOTween.EaseType panelShowEasyType;
    public Holoville.HOTween.EaseType panelHideEasyType;
    public string showPanelAudioName;
    public string hidePanelAudioName;
    /// <summary>
    /// Callback that another popup's Show invokes to make this one hide. Show hands off to
    /// currentPopup only when this is non-null.
    /// </summary>
    public UnityEngine.Events.UnityAction autoHide;
    /// <summary>
    /// An independent popup never becomes currentPopup, never sets popupHiding, and its Show does
    /// not hide the current popup.
    /// </summary>
    public bool independent;                    //与其他弹出窗口独立显示
    public bool panelAutoActive;                //自动更改panel的激活状态
    RectTransform rectTransform;
    bool tweening;                              //播放动画中
    /// <summary>
    /// Read by Hide, so a non-independent popup waits for a running panel tween before it finishes.
    /// </summary>
    bool panelTweening;                         //Panel播放动画中
    bool mVisible;
    bool mPanelVisible;
    bool isAwaked;
    /// <summary>
    /// Set by StartShowAnimation and cleared by Update when the show animation ends, or by Hide.
    /// </summary>
    bool showAnimating;
    float time;
    float startTime;
    float mDelay;

    /// <summary>
    /// Hidden autoDestory popups, oldest first. When the list already holds maxCacheCount entries,
    /// Hide destroys the oldest before adding itself, and Show removes an instance that is shown
    /// again.
    /// </summary>
    static System.Collections.Generic.List<Popup> toDestroyPopups = new System.Collections.Generic.List<Popup>();
    static int maxCacheCount = 4;
    /// <summary>
    /// Counts shown popups with isPopup set: Show adds one and Hide subtracts one. For example,
    /// showing two and hiding one leaves 1, so Global.isPopup stays true.
    /// </summary>
    static int mActiveTimes = 0;     // References Count

    static int activeTimes {
        get { return mActiveTimes; }
        set {
            mActiveTimes = value;
            Global.isPopup = mActiveTimes > 0;
        }
    }

    /// <summary>
    /// When set, Show and Hide raise the BlackMaskActive event with true and false.
    /// </summary>
    public bool showBlackMask;
    //SecondBlackMaskVisible
    public bool showSecondBlackMask;
    /// <summary>
    /// Filled by Show with the UI parts this popup must bring back in Hide. A later popup's Show
    /// may clear them when it keeps that part hidden itself, so the part is not restored between
    /// popups.
    /// </summary>
    public bool needShowMenuButton;
    public bool needShowMainUI;
    public bool needShowBuildButton;

    UnityEngine.UI.Image secondBlackMask;

    CanvasGroup canvasGroup;

    /// <summary>
    /// Control points of the curve that shapes the Scale show animation.
    /// </summary>
    public static Vector2 markScale1 = new Vector2(0.17f, 2.15f);
    public static Vector2 markScale2 = new Vector2(1.23f, 0.74f);
    public static Vector2 markScale3 = new Vector2(0.63f, 1.0f);
    void Awake()
    {
        OnAwake();
    }

    /// <summary>
    /// Guarded by isAwaked because Show also calls it, possibly before Unity runs Awake on an
    /// inactive object. It overwrites inspector values for durations, eases, alphas and audio names
    /// depending on type. The audio names are cleared first, so only types that set them play a
    /// sound. It also captures the rest position and travel distance.
    /// </summary>
    void OnAwake()
    {
        if (isAwaked)
        {
            return;
        }
        isAwaked = true;
        showAudioName = hideAudioName = string.Empty;
        showPanelAudioName = hidePanelAudioName = string.Empty;
        rectTransform = transform as RectTransform;
        if (type == PopupType.Slider)
        {
            // A Slider with a panel uses a shorter 0.2 s tween for itself, while its panel moves
            // over 0.4 s.
            showDuration = panel == null ? 0.4f : 0.2f;
            hideDuration = panel == null ? 0.4f : 0.2f;
            showEasyType = Holoville.HOTween.EaseType.EaseOutSine;
            hideEasyType = Holoville.HOTween.EaseType.EaseOutSine;
            panelShowDuration = 0.4f;
            panelHideDuration = 0.4f;
            showAnchoredPosition = rectTransform.anchoredPosition;
            if (panel != null)
            {
                mHeight = (transform.parent as RectTransform).rect.height;
                mLocalPos = panel.localPosition;
                // Parks the panel one parent height above its rest position, so it starts hidden.
                panel.localPosition = mLocalPos + Vector3.up * mHeight;
                showPanelAudioName = "PanelShow.mp3";
                hidePanelAudioName = "PanelHide.mp3";
            }
            else
            {
                showAudioName = "PanelShow.mp3";
                hideAudioName = "PanelHide.mp3";
            }
        }
        else if (type == PopupType.Fade)
        {
            showMainBeforeHide = true;
            showAlpha = 1.0f;
            hideAlpha = 0.0f;
            showDuration = 0.3f;
            hideDuration = 0.3f;
            showEasyType = Holoville.HOTween.EaseType.EaseOutSine;
            hideEasyType = Holoville.HOTween.EaseType.EaseOutSine;
            showAudioName = string.Empty;
            hideAudioName = string.Empty;
            canvasGroup = GetComponent<CanvasGroup>();
            if (canvasGroup == null) { canvasGroup = gameObject.AddComponent<CanvasGroup>(); }
            // Fade starts fully transparent, and Show tweens it up to showAlpha.
            canvasGroup.alpha = 0.0f;
        }
        else if (type == PopupType.Scale)
        {
            showMainBeforeHide = true;
            showScale = Vector3.one;
            hideScale = Vector3.one * 0.7f;
            showDuration = 0.45f;
            hideDuration = 0.35f;
            hideEasyType = Holoville.HOTween.EaseType.EaseInBack;
            showAudioName = "PanelShow.mp3";
            hideAudioName = "PanelHide.mp3";
        }
        else if (type == PopupType.Drop)
        {
            showMainBeforeHide = true;
            showDuration = 0.5f;
            hideDuration = 0.35f;
            showAudioName = "PanelShow.mp3";
            hideAudioName = "PanelHide.mp3";
            mHeight = (transform.parent as RectTransform).rect.height;
            mWidth = (transform.parent as RectTransform).rect.width;
            mLocalPos = rectTransform.localPosition;
            // Parks a Drop popup one parent width to the right until it is shown.
            rectTransform.localPosition = mLocalPos + Vector3.right * mWidth;
        }
    }

    //Drop
    public static Vector2 markDrop1 = new Vector2(0.01f, 1.50f);
    public static Vector2 markDrop2 = new Vector2(1.07f, 1.34f);
    public static Vector2 markDrop3 = new Vector2(0.64f, 1.00f);

    //Drop Hide
    public static Vector2 markHide1 = new Vector2( 0.00f, -0.02f);
    public static Vector2 markHide2 = new Vector2(0.82f, -0.15f);
    public static Vector2 markHide3 = new Vector2(0.90f, -0.08f);

    /// <summary>
    /// If Show has not run yet, mVisible is false and the object is switched off. Otherwise this
    /// sets the starting pose of the show animation. With panelAutoActive, the panel starts
    /// inactive, and SetPanelVisible switches it on when needed.
    /// </summary>
    void Start()
    {
        if (!mVisible)
        {
            gameObject.SetActive(false);
        }
        else
        {
            switch (type)
            {
                case PopupType.Slider:
                    if (panel != null) { showPercent = 0.0f; }
                    rectTransform.anchoredPosition = hideAnchoredPosition;
                    break;
                case PopupType.Fade:
                    canvasGroup.alpha = 0.0f;
                    break;
                case PopupType.Scale:
                    rectTransform.localScale = Vector3.zero;
                    break;
                case PopupType.Drop:
                    showPercent = 0f;
                    break;
            }
        }

        if (panel != null && panelAutoActive)
        {
            panel.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Shows with the panel and hides it again two seconds later.
    /// </summary>
    public System.Collections.IEnumerator test()
    {
        CoroutineProxy.Start(Show(true));
        yield return new WaitForSeconds(2);
        CoroutineProxy.Start(Hide(true));
    }
    /// <summary>
    /// Drives the Scale and Drop show animation as elapsed time past the delay divided by
    /// showDuration. For example, with a 0.1 s delay, a 0.5 s showDuration and a start at t = 10, t
    /// = 10.35 gives 0.25 / 0.5 = 0.5. Nothing is applied before 10.1, and from 10.6 the percent is
    /// set to exactly 1 and the animation stops.
    /// </summary>
    void Update ()
    {
        if (showAnimating) { time = Time.time; }
        else { time = 0; }
        if (showAnimating && time >= startTime + mDelay) {
            showPercent = (time - startTime - mDelay) / showDuration;
        }
        if (showAnimating && time >= startTime + mDelay + showDuration)
        {
            showPercent = 1;
            showAnimating = false;
        }
    }
    void StartShowAnimation(float delay=0)
    {
        mDelay = delay;
        showAnimating = true;
        startTime = Time.time;
    }

    /// <summary>
    /// Ends at once if already visible. Otherwise it marks the popup visible, bumps activeTimes and
    /// turns off interaction. It then hands off from the current popup or hides the covered UI
    /// itself, waits for any non-independent hide to finish, activates the object and starts the
    /// type's show animation. A Hide arriving during either wait ends the show early.
    /// </summary>
    public System.Collections.IEnumerator Show(bool showPanel = false)
    {
        if (mVisible)
        {
            yield break;
        }
        // A popup shown again leaves the destroy cache, so a later eviction cannot destroy it
        // while it is visible.
        if (toDestroyPopups.Contains(this))
        {
            toDestroyPopups.Remove(this);
        }
        OnAwake();
        mVisible = true;
        Global.interactable = false;
        if (isPopup) { activeTimes ++; }
        bool needHideMenuButton;
        bool needHideMainUI;
        bool needHideBuildButton;
        // Handoff case. Suppose the previous popup already hid the menu button: needHideMenuButton
        // is false, so the button is not hidden twice. needShowMenuButton becomes true if the
        // previous popup would have restored it, and the previous popup's own flag is cleared, so
        // its Hide does not flash the button back.
        if (!independent && currentPopup != null && currentPopup.autoHide != null)
        {
            needHideMenuButton = hideMenuButton && !currentPopup.hideMenuButton && Global.menuButtonVisible;
            needHideMainUI = hideMainUI && !currentPopup.hideMainUI && Global.mainUIVisible;
            needHideBuildButton = hideBuildButton && !currentPopup.hideBuildButton && Global.buildButtonVisible;
            bool needHideActivity = hideActivity && !currentPopup.hideActivity && Global.activityVisible;
            needShowMenuButton = (Global.menuButtonVisible || currentPopup.needShowMenuButton) && hideMenuButton;
            needShowMainUI = (Global.mainUIVisible || currentPopup.needShowMainUI) && hideMainUI;
            needShowBuildButton = (Global.buildButtonVisible || currentPopup.needShowBuildButton) && hideBuildButton;
            // The previous popup keeps a restore duty only for parts this popup does not also
            // hide.
            currentPopup.needShowMenuButton = currentPopup.needShowMenuButton && !hideMenuButton;
            currentPopup.needShowMainUI = currentPopup.needShowMainUI && !hideMainUI;
            currentPopup.needShowBuildButton = currentPopup.needShowBuildButton && !hideBuildButton;
            currentPopup.autoHide();
            // The previous popup's visible turns false as soon as its Hide starts, so this wait
            // does not cover its tween; the popupHiding wait below does.
            while (currentPopup.visible) { yield return 0; }
            // A Hide that came during the wait has already undone this show.
            if (!mVisible) { Global.interactable = true; yield break; }
        }
        else
        {
            // With no handoff, this popup hides, and later restores, exactly the parts that are
            // visible now and that it is set to hide.
            needHideMenuButton = needShowMenuButton = Global.menuButtonVisible && hideMenuButton;
            needHideMainUI = needShowMainUI = Global.mainUIVisible && hideMainUI;
            needHideBuildButton = needShowBuildButton = Global.buildButtonVisible && hideBuildButton;
        }
        if (!independent)
        { currentPopup = this; }
        if (needHideMenuButton) { EventCenter.Invoke("UIMenuButtonToggle", false); }
        if (needHideMainUI) { EventCenter.Invoke("UIMainToggle", false); }
        if (needHideBuildButton) { UIIslandUpgrade.SetHeadVisible(false); }
        if (showMask) { Global.maskActive = true; }

        // Waits until a non-independent popup's hide animation has finished before this one
        // appears.
        while (waitAutoHide && popupHiding) { yield return 0; }
        if (!mVisible) { Global.interactable = true; yield break; }
        gameObject.SetActive(true);

        // The panel animation runs in parallel and does its own wait on popupHiding.
        if (showPanel) { CoroutineProxy.Start(ShowPanel()); }
        if (!string.IsNullOrEmpty(showAudioName)) { AudioPlayer.Play(showAudioName); }
        Holoville.HOTween.Tweener tweener = null;
        switch (type)
        {
            case PopupType.Slider:
                rectTransform.anchoredPosition = hideAnchoredPosition;
                tweener = Holoville.HOTween.HOTween.To(rectTransform, showDuration, new Holoville.HOTween.TweenParms().Prop("anchoredPosition", showAnchoredPosition).Ease(showEasyType));
                break;
            case PopupType.Fade:
                canvasGroup.alpha = hideAlpha;
                tweener = Holoville.HOTween.HOTween.To(canvasGroup, showDuration, new Holoville.HOTween.TweenParms().Prop("alpha", showAlpha).Ease(showEasyType));
                break;
            case PopupType.Scale:
                // Scale and Drop reset their pose here, and Update animates them.
                showPercent = 0;
                StartShowAnimation();
                break;
            case PopupType.Drop:
                showPercent = 0;
                StartShowAnimation(0.1f);
                break;
        }
        if (showBlackMask && type == PopupType.Fade) {
            EventCenter.Invoke("BlackMaskActive", true);
        }
        if (showBlackMask && type != PopupType.Fade) {
            EventCenter.Invoke("BlackMaskActive", true);
        }

        if (showSecondBlackMask) { SecondBlackMaskVisible(true); }
        // Interaction is turned off at the start of Show and only turned back on here, after any
        // wait for the previous popup (or where a Hide during that wait ends the show).
        Global.interactable = true;
    }

    public bool visible {
        get { return mVisible; }
    }

    // default autoDestory = true;
    public IEnumerator Hide(bool hidePanel = false)
    {
        // Ends at once if not visible. It starts the hide tween for the type and restores the
        // covered UI parts, either before or after the tween depending on showMainBeforeHide. It
        // then releases the mask, popupHiding, currentPopup, the lock and activeTimes, and
        // deactivates the object or caches it for destruction.
        if (!mVisible)
        {
            yield break;
        }
        // Cleared before any waiting, which is what a Show waiting on this popup's visible polls
        // for.
        mVisible = false;
        // A show animation still driven by Update stops here, so it does not fight the hide tween.
        showAnimating = false;
        Global.locked = true;
        // Makes other popups' Show and ShowPanel wait until this hide finishes.
        if (!independent) { popupHiding = true; }
        if (hidePanel)
        {
            CoroutineProxy.Start(HidePanel());
        }
        if (showBlackMask) {
            EventCenter.Invoke("BlackMaskActive", false);
        }

        if (showSecondBlackMask) { SecondBlackMaskVisible(false); }
        if (!string.IsNullOrEmpty(hideAudioName)) { AudioPlayer.Play(hideAudioName); }
        Holoville.HOTween.Tweener tweener = null;
        switch (type)
        {
            case PopupType.Slider:
                // With a panel, the outer slide waits 0.2 s so the panel's upward hide starts
                // first.
                float delay = panel == null ? 0 : 0.2f;
                tweener = Holoville.HOTween.HOTween.To(rectTransform, hideDuration, new Holoville.HOTween.TweenParms().Prop("anchoredPosition", hideAnchoredPosition).Delay(delay).Ease(hideEasyType));
                break;
            case PopupType.Fade:
                tweener = Holoville.HOTween.HOTween.To(canvasGroup, hideDuration, new Holoville.HOTween.TweenParms().Prop("alpha", 0).Ease(showEasyType));
                break;
            case PopupType.Scale:
                tweener = Holoville.HOTween.HOTween.To(rectTransform, hideDuration, new Holoville.HOTween.TweenParms().Prop("localScale", hideScale).Ease(hideEasyType));
                break; case PopupType.Drop:
                hidePercent = 0;
                tweener = Holoville.HOTween.HOTween.To(this, hideDuration, new Holoville.HOTween.TweenParms().Prop("hidePercent",1f).Ease(Holoville.HOTween.EaseType.Linear));
                break;
        }
        // Restores the main UI only after the tween and, for a non-independent popup, any panel
        // tween have finished; with showMainBeforeHide the same wait comes after the restore.
        if (!showMainBeforeHide)
        {
            while ((tweener != null && !tweener.isComplete) || (!independent && panelTweening)) { yield return 0; }
        }
        if (needShowMenuButton) { EventCenter.Invoke("UIMenuButtonToggle", true); }
        if (needShowMainUI) { EventCenter.Invoke("UIMainToggle", true); }
        if (needShowBuildButton) { UIIslandUpgrade.SetHeadVisible(true); }
        if (showMainBeforeHide)
        {
            while ((tweener != null && !tweener.isComplete) || (!independent && panelTweening)) { yield return 0; }
        }
        if (showMask) { Global.maskActive = false; }
        if (!independent) { popupHiding = false; }
        if (currentPopup == this)
        { currentPopup = null; }
        Global.locked = false;
        if (isPopup) { activeTimes --; }
        // Caches the popup instead of destroying it. For example, with four cached entries, hiding
        // a fifth destroys the oldest cached object first. An entry whose object was already
        // destroyed elsewhere compares equal to null and is only dropped.
        if (autoDestory)
        {
            if (toDestroyPopups.Count >= maxCacheCount)
            {
                Popup toDestroy = toDestroyPopups[0];
                toDestroyPopups.RemoveAt(0);
                if (toDestroy != null)
                {
                    Destroy(toDestroy.gameObject);
                }
            }
            toDestroyPopups.Add(this);
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Clears the shared popup state and Global.isPopup; instances already tweening are left alone.
    /// </summary>
    public static void Reset()
    {
        currentPopup = null;
        popupHiding = false;
        activeTimes = 0;
    }

    /// <summary>
    /// Waits like Show does for a non-independent hide, so the panel does not appear over a closing
    /// popup.
    /// </summary>
    public IEnumerator ShowPanel()
    {
        while (waitAutoHide && popupHiding) { yield return 0; }
        yield return SetPanelVisible(true, true);
    }
    public IEnumerator HidePanel()
    {
        yield return SetPanelVisible(false, true);
    }
    /// <summary>
    /// Does nothing without a panel or when the panel is already in the requested state. It waits
    /// for any running panel tween, switches the panel on when panelAutoActive is set, blocks
    /// interaction while it tweens, and then leaves the panel active only if it is now visible.
    /// Both shown callers pass true for animation.
    /// </summary>
    IEnumerator SetPanelVisible(bool visible, bool animation)
    {
        if (panel == null || mPanelVisible == visible)
        {
            yield break;
        }
        while (panelTweening) { yield return 0; }
        mPanelVisible = visible;
        Vector2 position = (Vector2)(mPanelVisible ? mLocalPos : mLocalPos + Vector3.up * mHeight);
        if (panelAutoActive)
        {
            panel.gameObject.SetActive(true);
        }
        Global.interactable = false;
        panelTweening = true;
        if (animation)
        {
            float duration = visible ? panelShowDuration : panelHideDuration;
            Holoville.HOTween.EaseType easeType = mPanelVisible ? panelShowEasyType : panelHideEasyType;
            AudioPlayer.Play(visible ? showPanelAudioName : hidePanelAudioName);
            Holoville.HOTween.Tweener tweener;
            if (visible)
            {
                // Showing tweens showPercent and hiding tweens hidePercent, each from 0 to 1
                // linearly; the Bezier curves in the setters give the motion its shape.
                showPercent = 0;
                tweener = Holoville.HOTween.HOTween.To(this, panelShowDuration, new Holoville.HOTween.TweenParms().Prop("showPercent", 1f).Ease(Holoville.HOTween.EaseType.Linear));
            }
            else
            {
                hidePercent = 0;
                tweener = Holoville.HOTween.HOTween.To(this, panelHideDuration, new Holoville.HOTween.TweenParms().Prop("hidePercent", 1f).Ease(Holoville.HOTween.EaseType.Linear)); }
            yield return tweener.WaitForCompletion();
        }
        else
        {
            panel.localPosition = position;
        }
        panelTweening = false;
        Global.interactable = true;
        if (panelAutoActive)
        {
            panel.gameObject.SetActive(mPanelVisible);
        }
    }

    /// <summary>
    /// Creates a mask from Global.assets.secondBlackMask sized to the parent rect and fades it to
    /// 0.6 alpha over 0.4 s. Hiding fades it to 0 and destroys it. It logs an error and returns
    /// when there is no parent to attach the mask to.
    /// </summary>
    void SecondBlackMaskVisible(bool show)
    {
        if (transform.parent == null) {
            Debug.LogError("parent == null:"+transform.name);
            return;
        }
        if (show)
        {
            // Inserting the mask at this popup's index pushes the popup one place later, so the
            // mask draws behind it.
            int index = transform.GetSiblingIndex();
            secondBlackMask = Instantiate(Global.assets.secondBlackMask).GetComponent<UnityEngine.UI.Image>();
            secondBlackMask.transform.SetParent(transform.parent);
            secondBlackMask.transform.SetSiblingIndex(index);
            secondBlackMask.transform.localScale = Vector3.one;
            secondBlackMask.transform.localPosition = Vector3.zero;
            secondBlackMask.GetComponent<RectTransform>().sizeDelta = (transform.parent as RectTransform).rect.size;
            Color color = secondBlackMask.color;
            color.a = 0.6f;
            // Stops any fade still running on the mask so two colour tweens do not compete.
            Holoville.HOTween.HOTween.Kill(secondBlackMask);
            Holoville.HOTween.HOTween.To(secondBlackMask, 0.4f, "color", color);
        }
        else if (secondBlackMask != null)
        {
            Color color = secondBlackMask.color;
            color.a = 0;
            // The fade out ends by destroying this mask, even if a new show has made another one
            // meanwhile; a hide that came before its show made a mask has none to fade.
            UnityEngine.UI.Image mask = secondBlackMask;
            Holoville.HOTween.HOTween.Kill(secondBlackMask);
            Holoville.HOTween.HOTween.To(secondBlackMask, 0.4f, new Holoville.HOTween.TweenParms().Prop("color", color).OnComplete(() =>
             {
                 Destroy(mask.gameObject);
             }));
        }
    }
}
