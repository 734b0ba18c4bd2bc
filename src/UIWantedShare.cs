/*
 * Notice popup shown after an item is used on a player, with a button to share. The static Show
 * loads the prefab once, fills in the notice text and opens the popup. Sharing goes to a
 * platform-specific path, and each path ends by closing the popup. The close sends CloseWindow
 * with isCleanList set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIWantedShare : MonoBehaviour
{
    private static UIWantedShare mInstance;
    public Popup popup;

    public Text text;
    private static GameAssetRequest request;

    public static IEnumerator Show(string wantedName)
    {
        if (mInstance == null)
        {
            yield return 0;
            request = GameAssets.LoadAsync<GameObject>("Wanted/UI_Wanted_Share");
            yield return request;

            GameObject prefab = request.asset as GameObject;
            GameObject go = Instantiate(prefab);
            mInstance = go.GetComponent<UIWantedShare>();
        }
        
        yield return 0;
        // The localized "UI.Wanted.ShareNotice" string receives the shortened nick in its {0}
        // slot.
        mInstance.text.text = string.Format(Language.GetText("UI.Wanted.ShareNotice"),
            Utils.ShortenNick(wantedName));
        yield return mInstance.ShowInternal();
    }

    IEnumerator ShowInternal()
    {
        transform.SetAsLastSibling();
        yield return popup.Show(false);

        BackInfo info = new BackInfo(name);
        info.close = OnCloseClick;
        EventCenter.Invoke("WindowChange", info);
    }

    public void OnCloseClick()
    {
        StartCoroutine(popup.Hide(false));
        BackInfo info = new BackInfo(name);
        // Unlike the purchase and connect popups, this close asks the window list to be cleaned.
        info.isCleanList = true;
        EventCenter.Invoke("CloseWindow", info);
    }

    /// <summary>
    /// The close happens whether the share succeeded or failed; only the tip text differs.
    /// </summary>
    private void OnShareTencentCallBack(bool isSucc)
    {
        if (isSucc)
        {
            TopTip.Show(Language.GetText("Tencent.share.Succ"));
        }
        else
        {
            TopTip.Show(Language.GetText("Tencent.share.fail"));
        }
        OnCloseClick();
    }

    public void OnShareClick()
    {
        // In the editor the success callback runs immediately, in place of the platform share.
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            OnShareTencentCallBack(true);
        }
        else if (Global.platform == Platform.Tencent)
        {
            // The Tencent share reports its result through OnShareTencentCallBack.
            FriendsController.GetInstance().TencentFriend.ShareFriend(TencentShareType.WantedOrder, OnShareTencentCallBack);
        }
        else
        {
            // Any other platform uses the Facebook share and closes through OnCloseClick.
            FacebookDelegate.Share("wanted", OnCloseClick, null);
        }
    }

    void OnDestroy()
    {
        request.Unload();
    }
}
