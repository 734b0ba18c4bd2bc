/*
 * Loads the support panel prefab once and reuses it. Show opens the panel as a settings child and
 * registers Hide as its back action. Text typed into its field can switch on a developer tool
 * instead.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Child panel of the settings for writing to support. Typing a hidden command into the text
/// ("#logger", "#language") turns on a developer tool instead.
/// </summary>
public class FeedbackPanel : MonoBehaviour
{
    public static class Commond
    {
        public static bool showLogger;
        public static bool showLanguage;
    }

    static FeedbackPanel mInstance;
    static GameAssetRequest request;

    public Popup popup;
    public InputField content;

    void Awake()
    {
        content.onEndEdit.AddListener(OnEndEdit);
    }

    /// <summary>
    /// The text is trimmed first, so a command with spaces around it still matches; any other text
    /// is left alone here.
    /// </summary>
    void OnEndEdit(string text)
    {
        switch (text.Trim())
        {
            case "#logger":
                Commond.showLogger = true;
                Logger.instance.OnShow();
                break;
            case "#language":
                // The flag keeps a second "#language" from making another selector while it stays
                // set.
                if (!Commond.showLanguage)
                {
                    Commond.showLanguage = true;
                    StartCoroutine(ShowLanguageSelector());
                }
                break;
        }
    }

    IEnumerator ShowLanguageSelector()
    {
        GameAssetRequest selector = GameAssets.LoadAsync<GameObject>("Settings/LanguageSelector");
        yield return selector;
        Instantiate(selector.asset as GameObject);
    }

    public static IEnumerator Show()
    {
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Settings/FeedbackPanel");
            yield return request;
            mInstance = Instantiate(request.asset as GameObject).GetComponent<FeedbackPanel>();
        }
        // WindowChange carries Hide as the close action, so whatever handles back closes this
        // panel through Hide.
        BackInfo info = new BackInfo(mInstance.name);
        info.close = Hide;
        EventCenter.Invoke(NoticeListenerDefine.WindowChange, info);
        SettingsPanel.OnChildShow(true);
        yield return mInstance.popup.Show(false);
    }

    public static void Hide()
    {
        // Returning when the popup is not visible keeps a second Hide from announcing CloseWindow
        // again.
        if (mInstance == null || !mInstance.popup.visible) return;
        EventCenter.Invoke(NoticeListenerDefine.CloseWindow, new BackInfo(mInstance.name));
        SettingsPanel.OnChildHide(true);
        CoroutineProxy.Start(mInstance.popup.Hide(false));
    }
}
