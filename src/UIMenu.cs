/*
 * Drives a slide-out side menu. A static Initialize builds one menu root from a prefab, and each
 * instance shows or hides its popup container in response to swipes, button toggles and
 * window-stack events. The static isShow flag is only a request: Update compares it with
 * currentVisible and, on a change, starts Toggle. Toggle tweens the popup, turns the camera and,
 * on hide, runs ClickEventHandler for whatever item clickDelegate recorded. While moving is set,
 * Update keeps the foot button against the container's edge, and it also slides that button in or
 * out as Global.menuButtonVisible, the camera state and the guide state allow. UpdateNoticeNum
 * recomputes the badges whenever the menu opens or the button finishes sliding in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine.UI;
using Lean;

public class UIMenu : MonoBehaviour
{
    /// <summary>
    /// The single instantiated menu object, kept static so btnMenu and ChangeNameBtn can reach it
    /// without an instance; Initialize sets it and OnLogout clears it.
    /// </summary>
    static GameObject root;
    /// <summary>
    /// Name badge that UpdateData refreshes each time the menu opens.
    /// </summary>
    [SerializeField]
    UIMenuName myName;

	/// <summary>
	/// Awake fills its items array from the children of its own transform.
	/// </summary>
	public UIGroupAppear uiAppear;
	public GameObject inviteItem;
	public GameObject spinsItem;
	public GameObject dailyBounusItem;
	public GameObject badGuysItem;
	public GameObject leaderboardItem;
	public GameObject mapItem;
	/// <summary>
	/// mapNotice through menuNotice are badges toggled by UpdateNoticeNum; menuNotice is the master
	/// badge, lit when any other badge is.
	/// </summary>
	public GameObject mapNotice;
	public GameObject mapCollect;
	public GameObject buildNotice;
	public GameObject petNotice;
	public GameObject inviteNotice;
	public GameObject spinsNotice;
	public GameObject messageNotice;
	public GameObject dailyBonusNotice;
	public GameObject settingsNotice;
	public GameObject menuNotice;
	public GameObject changeName;

	/// <summary>
	/// Count labels for the badges above; the invite, daily bonus and settings labels are set to a
	/// fixed "1" because those badges only mark presence.
	/// </summary>
	public Text mapNoticeText;
	public Text buildNoticeText;
	public Text inviteNoticeText;
	public Text spinsNoticeText;
	public Text dailyBonusNoticeText;
	public Text settingsNoticeText;
	public Text messageNoticeText;

	/// <summary>
	/// Profile labels filled by UpdateData from Global.userData and Global.wheelData.
	/// </summary>
	public Text nick;
	public Text money;
	public Text diamond;
	public Text tili;
	public Text level;
	public HeadImage head;
	public GameObject optionPet;
	public VerticalLayoutGroup layoutGroup;

    /// <summary>
    /// Popup on the Container child that performs the show and hide animation; Awake configures it.
    /// </summary>
    Popup popup;

    /// <summary>
    /// Enabled only while the menu is shown, as Toggle sets it.
    /// </summary>
    GameObject clickArea;
    /// <summary>
    /// Target recorded by clickDelegate and consumed when Toggle hides the menu; Toggle resets it
    /// to empty when it finishes.
    /// </summary>
    string clickTargetName;

    /// <summary>
    /// Requested visibility. Writers only flip this flag and Update performs the change, so two
    /// flips within one frame cancel out and cause no toggle.
    /// </summary>
    public static bool isShow = false;

    RectTransform _menuContainer;

    /// <summary>
    /// Lazily caches the Container child's RectTransform on first use.
    /// </summary>
    RectTransform menuContainer { get {
        if (_menuContainer == null) { _menuContainer = transform.FindChild ("Container").GetComponent<RectTransform> (); }
            return _menuContainer;
    } }

    static RectTransform _btnMenu;
    /// <summary>
    /// Needs Initialize to have set root. Unity's null check treats a destroyed object as null, so
    /// once a new root exists the Foot lookup runs again.
    /// </summary>
    public static RectTransform btnMenu { get {
            if (_btnMenu == null) { _btnMenu = root.transform.FindChild ("Foot") as RectTransform; }
            return _btnMenu;
        } } 
    public static GameObject ChangeNameBtn { get { return root.GetComponent<UIMenu> ().changeName; } }

    /// <summary>
    /// Clears state from a previous session and destroys its menu before creating the new one, so
    /// the statics never keep pointing at a destroyed root. Because OnLogout removes the toggle listener first, calling
    /// Initialize twice still leaves only one registration.
    /// </summary>
    public static void Initialize()
    {
        OnLogout();
        root = Instantiate(Global.assets.uiMenuPrefab);
        root.name = "UI_Menu";


        EventCenter.AddListener("UIMenuButtonToggle", ToggleMenuBtn);
    }

    /// <summary>
    /// Resets every static flag, so a new menu starts hidden and not moving. Because buttonVisible
    /// is reset to false, the next Update slides the button in if it is allowed.
    /// </summary>
    static void OnLogout()
    {
        if (root != null) Destroy(root);
        root = null;
        currentVisible = false;
        isShow = false;
        moving = false;
        buttonVisible = false;
        EventCenter.RemoveListener("UIMenuButtonToggle", ToggleMenuBtn);
    }

    void Awake()
    {
        popup = menuContainer.GetComponent<Popup>();
        popup.waitAutoHide = false;
        // autoHide only clears isShow, so this close goes through Update and Toggle like every
        // other close.
        popup.autoHide = HideMenu;
        popup.showAudioName = popup.hideAudioName = "Meau.mp3";

        popup.hideDuration = Config.MainUITweenDuration;
        // Show runs 0.15 s shorter than hide; after a show, Toggle adds scale tweens of 0.15 s and
        // 0.25 s.
        popup.showDuration = Config.MainUITweenDuration - 0.15f;
        popup.showEasyType = EaseType.Linear;
        popup.hideEasyType = EaseType.EaseOutQuad;

        // The rename button appears only for guests who have no stored HasChangeName key.
        changeName.SetActive(Global.isGuest && !PlayerPrefs.HasKey("HasChangeName"));

        clickArea = transform.FindChild("Container/ClickArea").gameObject;
        clickArea.SetActive(false);

        MapShipGuide.UIMenu_Map = mapItem.transform;

        // For each direct child, stores the object named "Text" under that child's first child. A
        // child that has no children, or no "Text" child, makes this throw.
        uiAppear.items = new GameObject[uiAppear.transform.childCount];
        for (int i = 0; i < uiAppear.items.Length; i++)
        {
            uiAppear.items[i] = uiAppear.transform.GetChild(i).GetChild(0).FindChild("Text").gameObject;
        }
			
		// OnDestroy removes both of these listeners.
		EventCenter.AddListener ("UpdateNoticeNum", UpdateNoticeNum);
		EventCenter.AddListener ("UpdateMapCollect", UpdateMapCollect);
    }

    IEnumerator Start()
    {

        // The foot button starts off screen at x = -115 and cannot be clicked; Update slides it to
        // 0 once shouldShowButton becomes true.
        btnMenu.anchoredPosition = new Vector2(-115f, 0);
        btnMenu.GetComponentInChildren<Button>().interactable = false;
        // badGuysItem is set only in the second branch; in the first it keeps its prefab state.
        if (Config.FriendEnabled)
        {
            inviteItem.SetActive(true);
            spinsItem.SetActive(true);
            dailyBounusItem.SetActive(false);
        }
        else
        {
            inviteItem.SetActive(false);
            spinsItem.SetActive(false);
            dailyBounusItem.SetActive(true);
            badGuysItem.SetActive(true);
        }
		mapCollect.SetActive (false);
		// The leaderboard check below runs only after gameStatus reaches Playing; until then this
		// waits one frame at a time.
		while (Global.gameStatus != GameStatus.Playing)
		{
			yield return 0;
		}

		if (!Global.userData.showGiftCode)
		{
			leaderboardItem.SetActive(false);
		}
    }


    /// <summary>
    /// The swipe handler is subscribed only while the component is enabled.
    /// </summary>
    void OnEnable ()
    {
        LeanTouch.OnFingerSwipe += OnFingerSwipe;
    }

    void OnDisable ()
    {
        LeanTouch.OnFingerSwipe -= OnFingerSwipe;
    }

    void OnDestroy ()
    {
        EventCenter.RemoveListener ("UpdateNoticeNum", UpdateNoticeNum);
        EventCenter.RemoveListener ("UpdateMapCollect", UpdateMapCollect);
        EventCenter.RemoveListener("UIMenuButtonToggle", ToggleMenuBtn);
    }

    /// <summary>
    /// Recomputes each badge from its model and ORs every visible one into menuNoticeVisible, which
    /// drives the master badge at the end. The argument is ignored, so the method serves both as an
    /// event listener and as a direct call.
    /// </summary>
    void UpdateNoticeNum (object o = null)
    {
        var menuNoticeVisible = false;

        // A negative canBuildNum is clamped, so -2 hides the badge and shows "0".
        var buildNoticeNum = UIIslandUpgrade.canBuildNum > 0 ? UIIslandUpgrade.canBuildNum : 0;
        buildNotice.SetActive(buildNoticeNum > 0);
        buildNoticeText.text = buildNoticeNum.ToString();
        menuNoticeVisible = menuNoticeVisible || buildNoticeNum > 0;

        if (MapModel.Instance != null)
        {
            var mapNoticeNum = 0;
            // Ships are counted only on islands with an id above 1; otherwise the map badge is
            // hidden.
            if (MapModel.Instance.IslandId > 1)
            {
                mapNoticeNum = MapModel.Instance.CanLevelUpShips();
            }
            mapNotice.SetActive (mapNoticeNum > 0);
            mapNoticeText.text = mapNoticeNum.ToString ();
            menuNoticeVisible = menuNoticeVisible || mapNoticeNum > 0;
        }
        if (CollectFishController.instance != null)
        {
            // Routed through the event for the collect badge; the collect state also counts toward
            // the master menu badge set below.
            EventCenter.Invoke("UpdateMapCollect", CollectFishController.instance.CanCollect());
            menuNoticeVisible = menuNoticeVisible || CollectFishController.instance.CanCollect();
        }


        if (Config.FriendEnabled)
        {
            // A missing InviteData key, or a stored value below today's number from Utils.GetDate,
            // counts as not opened today.
            bool inviteOpenedToday = true;
            if (!UserPrefs.HasKey("InviteData") || UserPrefs.GetInt("InviteData", 0) < Convert.ToInt32(Utils.GetDate()))
            {
                inviteOpenedToday = false;
            }
            // A badge already opened today still shows while the no-tili trigger is active and
            // unopened, as long as the player is a guest or canInviteFriendsNotice is set.
            bool inviteNoticeVisible = !inviteOpenedToday
                || (FriendsController.GetInstance().IsNoTiliTrigger
                && !FriendsController.GetInstance().HasOpenedOnTrigger
                && (Global.isGuest || FriendsController.GetInstance().canInviteFriendsNotice));

            inviteNotice.SetActive(inviteNoticeVisible);
            inviteNoticeText.text = "1";

            menuNoticeVisible = menuNoticeVisible || inviteNoticeVisible;



            int canClaimNum = MyFriendsModule.mInstance.spinCanClaim;
            // Claims alone are not enough; for example, 5 claims with full energy leave the badge
            // hidden.
            spinsNotice.SetActive(canClaimNum > 0 && Global.wheelData.energy < Global.wheelData.maxEnergy);

            // Counts above 99 show "99+" at size 16. Otherwise size 20 is restored, so the normal
            // size returns when the count drops to 99 or below.
            if (canClaimNum > 99)
            {
                spinsNoticeText.text = "99+";
				spinsNoticeText.fontSize = 16;
            }
            else
			{
				spinsNoticeText.fontSize = 20;
				spinsNoticeText.text = canClaimNum.ToString();
            }

            // activeSelf reflects the SetActive call just made above.
            menuNoticeVisible = menuNoticeVisible || spinsNotice.activeSelf;
        }
        else
        {
            bool dailyBonusNoticeVisible = UIDailyBonus.model.canReward;

            dailyBonusNotice.SetActive (dailyBonusNoticeVisible);
            dailyBonusNoticeText.text = "1";

            menuNoticeVisible = menuNoticeVisible || dailyBonusNoticeVisible;
        }


        menuNoticeVisible = menuNoticeVisible || UIMessage.model.SystemRewardCount > 0;

        if (UIMessage.model.SystemRewardCount > 0)
        {
            messageNotice.SetActive(true);
            messageNoticeText.text = UIMessage.model.SystemRewardCount.ToString();
        }
        else
        {
            messageNotice.SetActive(false);
        }

        // Only the first four platform cases can light the settings badge; the next two hide it,
        // and any platform not listed leaves it unchanged.
        switch (Global.platform)
        {
            case Platform.Aladin:
            case Platform.Oasis:
            case Platform.EveryApps:
            case Platform.OneStore:
				bool settingsNoticeVisible = SettingsPanel.feedbackNoticeVisible;

                settingsNotice.SetActive (settingsNoticeVisible);
                settingsNoticeText.text = "1";

                menuNoticeVisible = menuNoticeVisible || settingsNoticeVisible;
                break;
            case Platform.Funplus:
                settingsNotice.SetActive(false);
                break;
            case Platform.Tencent:
                settingsNotice.SetActive(false);
                break;

        }

        menuNotice.SetActive (menuNoticeVisible);
    }

    /// <summary>
    /// The payload must be a bool, or the cast throws. This handler can only turn the master badge
    /// on; when called from UpdateNoticeNum, the final SetActive there decides its real state.
    /// </summary>
    void UpdateMapCollect (object o)
    {
        var canCollect = (bool)o;
        mapCollect.SetActive (canCollect);
        menuNotice.SetActive (canCollect || menuNotice.activeSelf);
    }

    /// <summary>
    /// Ignored during either guide. A left swipe closes an open menu; a right swipe opens it only
    /// when nothing is busy and the camera is in Play status.
    /// </summary>
    void OnFingerSwipe (LeanFinger finger)
    {
        if (Global.userData.guide > 0 || PetGuide.isGuiding) return;

        var swipe = finger.Direction;
        if (isShow && swipe == SwipeDirection.Left)
        {
            ToggleMenu();
        }
        else if (!isShow && !Global.busy && Global.camera.status == CameraStatus.Play && swipe == SwipeDirection.Right)
        {
            ToggleMenu();
        }
    }

    /// <summary>
    /// Static, so the listener registered by Initialize needs no instance. It only stores the flag,
    /// and Update reacts to the change.
    /// </summary>
    static void ToggleMenuBtn(object args)
    {
        var show = (bool)args;
        if (Global.menuButtonVisible == show) return;
        Global.menuButtonVisible = show;
    }

    /// <summary>
    /// Refused while the wheel spins or a toggle animation runs. Closing also tells the window
    /// stack to close this window with isCleanList set.
    /// </summary>
    public void ToggleMenu()
    {
        if (Wheel.playing || moving) return;

        isShow = !isShow;

        if (!isShow)
        {
            BackInfo info = new BackInfo(name);
            info.isCleanList = true;
            EventCenter.Invoke("CloseWindow", info);
        }
    }

    /// <summary>
    /// Accepts only hashtables whose type is "menuEvt" and that have a targetName. It requests a
    /// close and stores the target, and a non-empty "param" wins: targetName "Build" with param
    /// "Shop" stores "Shop".
    /// </summary>
    public void clickDelegate(Hashtable ht)
    {
        if (ht != null
            && ht.ContainsKey("type")
            && ht.ContainsKey("targetName")
            && (string)ht["type"] == "menuEvt"
            )
        {
            isShow = false;

            string param = string.Empty;
            if (ht.ContainsKey("param"))
            {
                param = (string)ht["param"];
            }

            clickTargetName = param.Length > 0 ? param : (string)ht["targetName"];
        }
    }

    /// <summary>
    /// Holds Global.locked for the whole run. In order, it waits on the target's Initialize
    /// coroutine, waits for the popup to finish hiding, closes the window stack for camera targets,
    /// then shows the panel. Targets missing from a pass skip it; "Shop" and "Pet" only show.
    /// </summary>
    IEnumerator ClickEventHandler(string target)
    {
        Global.locked = true;
		yield return 0;
		switch (target)
		{
		case "Edit":
			yield return UIProfile.Initialize ();
			break;
		case "ChangeName":
			yield return UIChangeName.Init ();
			break;
		case "Map":
			yield return UI_Map.Initialize ();
			break;
		case "FreeSpins":
			yield return UIMyFriends.Initialize ();
			break;
		case "Invite":
			break;
		case "Leaderboards":
			yield return LeaderboardPanel.Initialize ();
			break;
		case "BadGuys":
			yield return UIBadman.Initialize ();
			break;
		case "News":
			yield return UIMessage.Initialize ();
			break;
		case "DailyBonus":
			yield return UIDailyBonus.Initialize ();
			break;
		case "Settings":
			yield return SettingsPanel.Initialize ();
			break;
		}

        // The hide is detected by the popup's object becoming inactive.
        while (popup.gameObject.activeSelf)
        {
            yield return 0;
        }

        switch (target)
        {
            case "Play":
            case "Island":
            case "Build":
                BackInfo info = new BackInfo (name);
                info.isCleanList = true;
                EventCenter.Invoke ("CloseWindow", info);
                break;
        }

        switch (target)
        {
	        case "Edit":
		        UIProfile.show();
		        break;
            case "Play":
                    // The camera is switched only from the opposite state; a camera in transition
                    // is left alone.
                    if (Global.camera.status == CameraStatus.Island) StartCoroutine (Global.camera.Play (CameraStatus.Play));
                break;
            case "Island":
                    if (Global.camera.status == CameraStatus.Play) StartCoroutine (Global.camera.Play (CameraStatus.Island));
                break;
            case "Map":
                // Initializes the map again if its instance has gone away since the first pass.
                if (UI_Map.Instance == null) {
                    yield return UI_Map.Initialize ();
                }
                UI_Map.Instance.Show ();
                break;
            case "Build":
                {
                    // A camera in Play or heading to Play is driven to Island and awaited; one
                    // already heading to Island is polled until it arrives. The upgrade panel
                    // opens only once the camera is at Island.
                    if (Global.camera.status == CameraStatus.Play || Global.camera.status == CameraStatus.ToPlay) 
                    {
                        yield return Global.camera.Play (CameraStatus.Island);
                    } else if (Global.camera.status == CameraStatus.ToIsland) 
                    {
                        while (Global.camera.status != CameraStatus.Island)
                        {
                            yield return 0;
                        }
                    }
                    if (Global.camera.status == CameraStatus.Island) 
                    {
                        UIIslandUpgrade.Show (null);
                    }
                }
                break;
            case "Shop":
                UIShop.Show(1);
                break;
            case "FreeSpins":
                StartCoroutine (UIMyFriends.Show (UIMyFriends.showType.freeSpins, false, 0f));
                break;
            case "Invite":
                FriendsController.GetInstance().Route();
                break;
            case "Leaderboards":
				// Guests get leaderboard mode 1, other players mode 2.
				LeaderboardPanel.Show (Global.isGuest ? 1 : 2);
                break;
            case "BadGuys":
                UIBadman.Show(0);
                break;

            case "News":
                UIMessage.Show(true);
                break;
            case "DailyBonus":
                StartCoroutine(UIDailyBonus.Show(false));
                break;
            case "Settings":
                SettingsPanel.Show();
                break;
            case "Pet":
                StartCoroutine(UIPet.ShowPets());
                break;
        }
        Global.locked = false;
    }

    /// <summary>
    /// Visibility that Update last acted on; an isShow that differs from it triggers Toggle.
    /// </summary>
    static bool currentVisible;
    /// <summary>
    /// True while Toggle runs. It blocks ToggleMenu and makes Update pin the foot button to the
    /// container.
    /// </summary>
    static bool moving;
    /// <summary>
    /// State the foot button was last tweened to.
    /// </summary>
    private static bool buttonVisible;

    void Update()
    {
        if (isShow != currentVisible)
        {
            currentVisible = isShow;
            StartCoroutine(Toggle());

            if (isShow)
            {
                UpdateData();

                UpdateNoticeNum ();

                // Registers with the window stack, so a back action calls OnBtnBackHide and a
                // reopen calls ShowMenu.
                BackInfo info = new BackInfo(name); 
                info.close = OnBtnBackHide; 
                info.open = ShowMenu;
                EventCenter.Invoke("WindowChange", info);
            }
        }

        if (moving)
        {
            // Puts the button at the container's right edge minus 28, scaled by the container's x
            // scale. For example, x -300, width 400 and scale 1 give (-300 + 372) * 1 = 72, and
            // results below 0 are clamped to 0.
            btnMenu.anchoredPosition = (menuContainer.anchoredPosition + Vector2.right * (menuContainer.sizeDelta.x - 28)) * menuContainer.localScale.x;
            if (btnMenu.anchoredPosition.x < 0)
            {
                btnMenu.anchoredPosition = Vector2.zero;
            }
        }

        var shouldShowButton = Global.menuButtonVisible && Global.camera != null && Global.camera.isPlayOrIsland && Global.userData.guide == 0;
        if (shouldShowButton != buttonVisible) 
        {
            buttonVisible = shouldShowButton;
            var to = btnMenu.anchoredPosition;
            to.x = buttonVisible ? 0 : -115;

            // Kills any running tween on the button before sliding it the other way. The badges
            // refresh when a slide-in completes.
            HOTween.Kill(btnMenu);
            HOTween.To(btnMenu, Config.MainUITweenDuration, new TweenParms().Prop("anchoredPosition", to).OnComplete(new TweenDelegate.TweenCallback (() => {
                    if (buttonVisible)
                    {
                        EventCenter.Invoke ("UpdateNoticeNum", null);
                    }
                })));
            btnMenu.GetComponentInChildren<Button>().interactable = buttonVisible;
        }
    }

    void UpdateData()
    {
        nick.text = Global.userData.nick;
        level.text = Global.userData.stars.ToString();
        money.text = Utils.FormatNum(Global.userData.money);
        diamond.text = Utils.FormatNum(Global.userData.diamond);
        tili.text = Global.wheelData.energy.ToString();
        head.SetHead(Global.userData.head, Global.userData.headUrl);

        myName.UpdateStatus();
    }

    /// <summary>
    /// Performs one open or close pass. moving stays true until the end, so ToggleMenu is refused
    /// meanwhile and Update keeps tracking the button.
    /// </summary>
    IEnumerator Toggle()
    {
        StartCoroutine(MoveWheelOrIslandToRight(isShow));

        moving = true;
        clickArea.SetActive(isShow);

        EventCenter.Invoke("UIMainToggle", !isShow);
        UIIslandUpgrade.SetHeadVisible(!isShow);
        Global.interactable = false;
        // Tweens the button's inner graphic to width 84 when opening or 118 when closing, height
        // 90, over the matching popup duration.
        HOTween.To(btnMenu.GetChild(0).GetChild(0).GetComponent<RectTransform>(), isShow ? popup.showDuration : popup.hideDuration, new TweenParms().Prop("sizeDelta", new Vector2(isShow ? 84 : 118, 90)));

        // The recorded target starts in parallel; ClickEventHandler itself waits for the popup to
        // deactivate.
        if (!isShow && !string.IsNullOrEmpty(clickTargetName))
        {
            StartCoroutine(ClickEventHandler(clickTargetName));
        }

        if (isShow)
        {
            yield return popup.Show(false);
        }
        else
        {
            yield return popup.Hide(false);
        }

        if (isShow)
        {
            // After showing, stretches x to 1.08 over 0.15 s, then eases back to 1 with an
            // overshoot over 0.25 s.
            var tweener = HOTween.To(menuContainer, 0.15f, new TweenParms().Prop("localScale", new Vector3(1.08f, 1, 1)).Ease(EaseType.EaseOutSine));
            yield return tweener.WaitForCompletion();
            tweener = HOTween.To(menuContainer, 0.25f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
            yield return tweener.WaitForCompletion();
        }

        Global.interactable = true;
        // Cleared only after ClickEventHandler has received its copy, so a target is handled by at
        // most one hide.
        clickTargetName = string.Empty;
        moving = false;
    }

    public void EditProfile()
    {
        UIProfile.show();
    }

    /// <summary>
    /// Back action: requests a hide and clears this window from the window stack.
    /// </summary>
    void OnBtnBackHide()
    {
        HideMenu();
        BackInfo info = new BackInfo(name);
        info.isCleanList = true;
        EventCenter.Invoke("CloseWindow", info);
    }

    void ShowMenu()
    {
        StartCoroutine(WaitPopup2Show());
    }

    /// <summary>
    /// Reopens only once no popup is up, checking Global.isPopup each frame.
    /// </summary>
    IEnumerator WaitPopup2Show()
    {
        while (Global.isPopup)
        {
            yield return 0;
        }
        isShow = true;
    }

    void HideMenu()
    {
        isShow = false;
    }

	/// <summary>
	/// The parameter hides the static field of the same name. Opening waits out camera transitions,
	/// stops the animator in Play, then turns the camera -15 degrees on y; closing turns it back 15
	/// degrees and restarts the animator if the camera is in Play.
	/// </summary>
	IEnumerator MoveWheelOrIslandToRight(bool isShow)
	{
		if (isShow)
		{
			while (Global.camera.status == CameraStatus.ToIsland || Global.camera.status == CameraStatus.ToPlay)
			{
				yield return 0;
			}

			if (Global.camera.status == CameraStatus.Play)
			{
				yield return Global.camera.EnableAnimator(false);
			}
			HOTween.To(Global.camera.transform, 0.3f, "localEulerAngles", Global.camera.transform.localEulerAngles - new Vector3(0, 15, 0));
		}
		else
		{
			HOTween.To(Global.camera.transform, 0.3f, new TweenParms().Prop("localEulerAngles", Global.camera.transform.localEulerAngles + new Vector3(0, 15, 0)).OnComplete(() =>
			{
				if (Global.camera.status == CameraStatus.Play)
				{
					StartCoroutine(Global.camera.EnableAnimator(true));
				}
			}));
		}
	}

		/// <summary>
		/// Reached through SendMessageUpwards from UIMenuName. It toggles, so it closes the menu
		/// when the menu is open.
		/// </summary>
		public void HideOnVIP ()
		{
			ToggleMenu ();
		}
}
