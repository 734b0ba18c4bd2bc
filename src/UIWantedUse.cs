/*
 * Confirmation popup for using an item on another player. Show stores the target uid and name and
 * fills in the notice text. OnUseClick starts a request to "tongji/use/" that is retried up to
 * three times. On success, it updates the player's count, raises "OnWantedUse", closes this popup,
 * opens UIWantedShare and then sends a quiet message. Unlike UIWantedBuy.UseWanted, it sends the
 * same form on every attempt and leaves this popup open when all attempts fail.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIWantedUse : MonoBehaviour
{
    private static UIWantedUse mInstance;

    private string wanteduid = string.Empty;
    private string wantedName = string.Empty;
    public Popup popup;
    public Text text;

    private static GameAssetRequest request;

    /// <summary>
    /// Confirmation popup for using a ticket on uid; wantedName is shortened for display.
    /// </summary>
    public static IEnumerator Show(string uid,string wantedName)
    {
        if (mInstance == null)
        {
            yield return 0;
            request = GameAssets.LoadAsync<GameObject>("Wanted/UI_Wanted_Use");
            yield return request;

            GameObject prefab = request.asset as GameObject;
            GameObject go = Instantiate(prefab);
            mInstance = go.GetComponent<UIWantedUse>();
        }

        yield return 0;
        // The target is stored before ShowInternal, so OnUseClick always reads the uid that was
        // last shown.
        mInstance.wanteduid = uid;
        mInstance.wantedName = wantedName;
        mInstance.text.text = string.Format(Language.GetText("UI.Wanted.UseNotice"),
            Utils.ShortenNick(mInstance.wantedName));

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
        info.isCleanList = true;
        EventCenter.Invoke("CloseWindow", info);
    }

	public void OnUseClick()
	{
        // The loading flag is set before the request starts. UseWanted clears it on both exit
        // paths.
        Global.loadingActive = true;
        WWWForm form = new WWWForm();
        form.AddField("puid", wanteduid);
        // The coroutine runs on this component itself, unlike UIWantedBuy, which uses
        // CoroutineProxy.
        StartCoroutine(UseWanted(form));
    }

    private IEnumerator UseWanted(WWWForm form)
    {
        int retryTimes = 3;
        while (retryTimes > 0)
        {
            HTTPOperation operation = HTTP.Submit("tongji/use/", form);
            yield return operation;
            UIBadman.canRequest = true;
            var json = operation.GetJsonData();
            // A missing "ret" reads as int.MinValue and counts as a failed attempt.
            if (JsonUtils.GetInt(json, "ret", int.MinValue) == 0)
            {
                // The count is assigned directly from "tongjiling" and is kept unchanged when that
                // key is absent.
                Global.userData.wantedCount = JsonUtils.GetInt(json, "tongjiling", Global.userData.wantedCount);
                EventCenter.Invoke("OnWantedUse", wanteduid);
                OnCloseClick();
                Global.loadingActive = false;
                CoroutineProxy.Start(UIWantedShare.Show(wantedName));
                // Waits one frame after the share popup coroutine starts, then sends the quiet
                // message.
                yield return 0;
                MyFriendsModule.mInstance.SendQuietMessage();
                Debug.Log("使用通缉令成功");
                yield break;
            }
            else
            {
                retryTimes--;
            }
        }

        if (retryTimes == 0)
        {
            // After three failed attempts only the bad-network handler runs.
            NetUtils.BadNetwork();
        }
        Global.loadingActive = false;
    }

    void OnDestroy()
    {
        request.Unload();
    }
}
