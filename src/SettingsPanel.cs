/*
 * Settings popup created once from an asset by Initialize and then opened and closed through the
 * static Show and Hide. Awake sets the audio controls from the saved settings, wires the buttons,
 * picks the button layout for the platform and hands the visible rows to the appear animation.
 * Sub-panels (help, about, feedback, gift code) open on top and call OnChildShow and OnChildHide
 * to dim or hide this panel. Logout is broadcast as an event for other systems to handle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class SettingsPanel : MonoBehaviour {
    /// <summary>
    /// Static so that the feedback badge state survives while no panel exists; Awake copies it into
    /// the new instance.
    /// </summary>
    private static bool mFeedbackNoticeVisible = false;

    static SettingsPanel mInstance = null;

    /// <summary>
    /// The asset load kept so that OnDestroy can unload it.
    /// </summary>
    static GameAssetRequest request;

    public Popup popup;
    public GameObject container;

    public Button closeButton;
    public HeadImage headImg;
    public Text level;

    public Button disconnetButton;
    public Button connectFBButton;

    public Button weixinButton;
    public Button qqButton;

    public Slider musicSlider;
    public Slider soundSlider;
    public Button musicOffButton;
    public Button soundOffButton;
    public GameObject musicOff;
    public GameObject soundOff;

    public GameObject chatSwitcher;

    public Button thumbUpButton;
    public Button helpButton;
    public Button feedbackButton;
    public Button bonusExchangeButton;
    public Button bigAboutButton;
    public Button aboutButton;
    public Button fansPageButton;
    public RectTransform buttons;
    public GameObject feedbackNotice;
    public Text nick;
    public Text userId;
    public FadeImage mask;
    public UIGroupAppear uiGroup;

    /// <summary>
    /// Runs when Initialize instantiates the prefab, before the panel is shown.
    /// </summary>
    private void Awake() {
        popup.independent = true;
        feedbackNotice.SetActive(feedbackNoticeVisible);

        mask.gameObject.SetActive(false);

        musicSlider.value = Settings.music;
        soundSlider.value = Settings.sound;
        musicOff.SetActive(Settings.musicOff);
        soundOff.SetActive(Settings.soundOff);

        closeButton.onClick.AddListener(Hide);
        musicOffButton.onClick.AddListener(OnMusicOff);
        soundOffButton.onClick.AddListener(OnSoundOff);
        disconnetButton.onClick.AddListener(OnDisconnect);
        connectFBButton.onClick.AddListener(OnConnectFB);
        weixinButton.onClick.AddListener(OnInviteTencent);
        qqButton.onClick.AddListener(OnInviteTencent);
        thumbUpButton.onClick.AddListener(OnThumbUp);
        helpButton.onClick.AddListener(OnHelp);
        bonusExchangeButton.onClick.AddListener(OnBonusExchange);
        bigAboutButton.onClick.AddListener(OnAbout);
        aboutButton.onClick.AddListener(OnAbout);
        feedbackButton.onClick.AddListener(OnFeedback);
        fansPageButton.onClick.AddListener(OnFansPage);

        // Tencent hides the thumb-up and fans-page buttons, shows the large about button and moves
        // the button block down 16 units.
        if (Global.platform == Platform.Tencent) {
            thumbUpButton.gameObject.SetActive(false);
            bigAboutButton.gameObject.SetActive(true);
            aboutButton.gameObject.SetActive(false);
            fansPageButton.gameObject.SetActive(false);
            buttons.localPosition = buttons.localPosition + Vector3.down * 16f;
        }
        else if (Utils.IsWebGL()) {
            feedbackButton.gameObject.SetActive(true);
            thumbUpButton.gameObject.SetActive(false);
            bigAboutButton.gameObject.SetActive(false);
            aboutButton.gameObject.SetActive(true);
            fansPageButton.gameObject.SetActive(true);

            buttons.localPosition = buttons.localPosition + Vector3.down * 16f;
        }
        else {
            thumbUpButton.gameObject.SetActive(true);
            bigAboutButton.gameObject.SetActive(false);
            aboutButton.gameObject.SetActive(true);
            fansPageButton.gameObject.SetActive(true);
        }

        // Without gift codes the exchange button is hidden and the block is shifted down 50 units.
        if (!Global.userData.showGiftCode) {
            bonusExchangeButton.gameObject.SetActive(false);
            buttons.anchoredPosition -= Vector2.up * 50f;
        }

        // Built after the visibility choices above so the appear animation includes only rows that
        // are showing.
        List<GameObject> items = new List<GameObject>();
        items.Add(musicSlider.transform.parent.gameObject);
        items.Add(chatSwitcher);
        if (thumbUpButton.gameObject.activeSelf) {
            items.Add(thumbUpButton.gameObject);
        }
        items.Add(helpButton.gameObject);
        items.Add(feedbackButton.gameObject);
        if (bonusExchangeButton.gameObject.activeSelf) {
            items.Add(bonusExchangeButton.gameObject);
        }
        if (bigAboutButton.gameObject.activeSelf) {
            items.Add(bigAboutButton.gameObject);
        }
        uiGroup.items = items.ToArray();
    }

    /// <summary>
    /// Fills user details once, on the first frame after creation; the guest flag decides between
    /// the disconnect and the bind-account button.
    /// </summary>
    void Start() {
        nick.text = Global.userData.nick;
        nick.GetComponent<VIPName>().SetVIPStatus(Global.userData.vipStatus);
        userId.text = Language.GetText("Settings.userId").Replace("{UID}", Global.userData.uid.ToString());
        level.text = Global.userData.stars.ToString();
        disconnetButton.gameObject.SetActive(!Global.isGuest);
        connectFBButton.gameObject.SetActive(Global.isGuest);
    }

    /// <summary>
    /// Releases the prefab asset loaded by Initialize.
    /// </summary>
    void OnDestroy() {
        request.Unload();
    }

    /// <summary>
    /// Must be run to completion before Show; later calls do nothing while the instance exists.
    /// </summary>
    public static IEnumerator Initialize() {
        if (mInstance == null) {
            request = GameAssets.LoadAsync<GameObject>("Settings/SettingsPanel");
            yield return request;

            GameObject prefab = request.asset as GameObject;
            GameObject go = GameObject.Instantiate(prefab);
            mInstance = go.GetComponent<SettingsPanel>();
        }
    }

    /// <summary>
    /// Calls before Initialize has finished only log an error.
    /// </summary>
    public static void Show() {
        if (mInstance == null) {
            Debug.LogError("SettingsPanel is not initialized.");
            return;
        }

        mInstance.ShowInternal();
    }

    /// <summary>
    /// Safe to call before Initialize; the hide runs as a coroutine so the popup can animate out.
    /// </summary>
    public static void Hide() {
        if (mInstance != null) {
            CoroutineProxy.Start(mInstance.HideInternal());
        }
    }

    public static bool feedbackNoticeVisible {
        get { return SettingsPanel.mFeedbackNoticeVisible; }
        // Ignores repeated values and all changes on Funplus, so there the badge keeps its earlier
        // state; otherwise it updates the live badge and asks for the notice count to be
        // refreshed.
        set {
            if (SettingsPanel.mFeedbackNoticeVisible == value) {
                return;
            }
            if (Global.platform == Platform.Funplus) { return; }
            SettingsPanel.mFeedbackNoticeVisible = value;
            if (mInstance != null) {
                mInstance.feedbackNotice.SetActive(feedbackNoticeVisible);
            }
            EventCenter.Invoke(NoticeListenerDefine.UpdateNoticeNum);
        }
    }

    /// <summary>
    /// Registers a back entry whose close action is Hide, so back handling can close the panel, and
    /// refreshes the head image on every opening.
    /// </summary>
    private void ShowInternal() {
        if (popup.visible) return;

        BackInfo backInfo = new BackInfo(base.name);
        backInfo.close = Hide;
        EventCenter.Invoke(NoticeListenerDefine.WindowChange, backInfo);
        CoroutineProxy.Start(popup.Show(false));
        headImg.SetHead(Global.userData.head, Global.userData.headUrl);
        EventCenter.Invoke(NoticeListenerDefine.UpdateNoticeNum);
    }

    /// <summary>
    /// Skips when already hidden, so closing twice does not send a second CloseWindow event.
    /// </summary>
    public IEnumerator HideInternal() {
        if (popup.visible == false) {
            yield break;
        }
        BackInfo backInfo = new BackInfo(mInstance.name);
        EventCenter.Invoke(NoticeListenerDefine.CloseWindow, backInfo);
        yield return popup.Hide(false);
    }

    public void OnMusicChange() {
        // Awake setting the slider to the saved level is no change, so a muted player stays muted.
        if (musicSlider.value == Settings.music) return;
        Settings.musicOff = musicSlider.value == 0f;
        Settings.music = musicSlider.value;
        musicOff.SetActive(Settings.musicOff);
    }

    /// <summary>
    /// Same rule as music: only a real change saves, and a volume of 0 counts as muted.
    /// </summary>
    public void OnSoundChange() {
        if (soundSlider.value == Settings.sound) return;
        Settings.soundOff = soundSlider.value == 0f;
        Settings.sound = soundSlider.value;
        soundOff.SetActive(Settings.soundOff);
    }

    /// <summary>
    /// Unmuting with a volume under 0.1 restores 0.8 so the slider is not left at silence.
    /// </summary>
    private void OnMusicOff() {
        Settings.musicOff = !Settings.musicOff;
        musicOff.SetActive(Settings.musicOff);
        if (!Settings.musicOff && Settings.music < 0.1f) {
            Settings.music = 0.8f;
        }
        musicSlider.value = Settings.music;
    }

    private void OnSoundOff() {
        Settings.soundOff = !Settings.soundOff;
        soundOff.SetActive(Settings.soundOff);
        if (!Settings.soundOff && Settings.sound < 0.1f) {
            Settings.sound = 0.8f;
        }
        soundSlider.value = Settings.sound;
    }

    void OnThumbUp() {
        Utils.ToAppStore();
    }

    void OnConnectFB() {
        EventCenter.Invoke(NoticeListenerDefine.BindAccount, 1);
    }

    void OnInviteTencent() {
    }

    /// <summary>
    /// Facebook sessions are closed first, then Logout is broadcast, which also makes PaymentData
    /// drop its catalogue.
    /// </summary>
    void OnDisconnect() {
        if (Global.loginType == LoginType.Facebook) {
            FacebookDelegate.Logout();
        }
        EventCenter.Invoke(NoticeListenerDefine.Logout);
    }

    /// <summary>
    /// Moving this panel to first sibling puts it behind the sub-panel opened under the same
    /// parent.
    /// </summary>
    void OnBonusExchange() {
        transform.SetAsFirstSibling();
        StartCoroutine(BonusExchangePanel.Show());
    }

    /// <summary>
    /// Funplus uses its own feedback screen; other platforms refresh the notice count and open the
    /// in-game panel.
    /// </summary>
    void OnFeedback() {
        if (Global.platform == Platform.Funplus) {
            FunPlusDelegate.ShowFeedback();
        } else {
            EventCenter.Invoke(NoticeListenerDefine.UpdateNoticeNum);
            transform.SetAsFirstSibling();
            StartCoroutine(FeedbackPanel.Show());
        }
    }

    void OnAbout() {
        transform.SetAsFirstSibling();
        StartCoroutine(AboutPanel.Show());
    }

    void OnHelp() {
        transform.SetAsFirstSibling();
        StartCoroutine(HelpPanel.Show());
    }

    public void OnFansPage() {
        Utils.ToFansPage();
    }

    /// <summary>
    /// Called by sub-panels: true fades in the dimming mask over this panel, false hides its
    /// content.
    /// </summary>
    public static void OnChildShow(bool showMask) {
        if (mInstance != null) {
            if (showMask) {
                mInstance.mask.FadeIn();
            }
            else {
                mInstance.container.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Counterpart of OnChildShow: true fades the mask out, false shows the content again.
    /// </summary>
    public static void OnChildHide(bool hideMask) {
        if (mInstance != null) {
            if (hideMask) {
                mInstance.mask.FadeOut();
            }
            else {
                mInstance.container.SetActive(true);
            }
        }
    }

    public void HideOnVIP() {
        Hide();
    }
}
