/*
 * Loads the rename popup once and keeps one shared instance; each Init refills the field with the
 * current nick, registers the window for back handling and shows it. OK trims the input, ignores
 * it when blank, stores the nick locally, submits it without waiting for the reply, saves the pref
 * and hides both the menu shortcut and the popup.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The guest's one-time rename: OK takes the typed nick, sends it to the game server and writes the
/// "HasChangeName" pref, which hides the menu's rename shortcut.
/// </summary>
public class UIChangeName : MonoBehaviour
{
    static UIChangeName mInstance;
    static GameAssetRequest request;

    public Popup popup;
    public InputField input;
    public Button okButton;

    /// <summary>
    /// Awake runs during Instantiate, so the button is wired before Init first shows the popup.
    /// </summary>
    void Awake()
    {
        okButton.onClick.AddListener(OnOK);
    }

    public static IEnumerator Init()
    {
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("ChangeName/UI_ChangeName");
            yield return request;
            mInstance = Instantiate(request.asset as GameObject).GetComponent<UIChangeName>();
        }
        mInstance.input.text = Global.userData.nick;
        BackInfo info = new BackInfo(mInstance.name);
        info.close = Hide;
        EventCenter.Invoke(NoticeListenerDefine.WindowChange, info);
        yield return mInstance.popup.Show(false);
    }

    public static void Hide()
    {
        // Skips when never loaded or already hidden, so CloseWindow is not sent twice.
        if (mInstance == null || !mInstance.popup.visible) return;
        EventCenter.Invoke(NoticeListenerDefine.CloseWindow, new BackInfo(mInstance.name));
        CoroutineProxy.Start(mInstance.popup.Hide(false));
    }

    void OnOK()
    {
        if (input.text.Trim().Length == 0) return;
        Global.userData.nick = input.text.Trim();
        WWWForm form = new WWWForm();
        form.AddField("name", Global.userData.nick);
        HTTP.Submit("user/changeName", form);
        PlayerPrefs.SetInt("HasChangeName", 1);
        PlayerPrefs.Save();
        UIMenu.ChangeNameBtn.SetActive(false);
        Hide();
    }
}
