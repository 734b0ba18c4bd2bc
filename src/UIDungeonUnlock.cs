/*
 * Shows the popup announcing that the dungeon is unlocked. Init loads and instantiates the prefab
 * once, then runs Show on every call. Show registers the window with Hide as its close callback,
 * fills the text with the dungeon's open value and shows the popup. It then fires ActivitiesUpdate
 * to turn off the dungeon notice. Hide sends CloseWindow with isCleanList set and hides the popup.
 */
using UnityEngine;
using System.Collections;

public class UIDungeonUnlock : MonoBehaviour
{
    private static UIDungeonUnlock mInstance;

    public Popup popup;

    public UnityEngine.UI.Text text;

    static GameAssetRequest request;

    float alpha;

    public static IEnumerator Init()
    {
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("DungeonUnlock/UI_DungeonUnlock");
            yield return request;
            mInstance = (Instantiate(request.asset as GameObject) as GameObject).GetComponent<UIDungeonUnlock>();
        }

        yield return mInstance.Show();
    }

    IEnumerator Show()
    {
        BackInfo info = new BackInfo(mInstance.name);
        info.close = Hide;
        EventCenter.Invoke("WindowChange", info);

        text.text = string.Format(Language.GetText("UI.Dungeon.Unlock.detail"), ActivityModule.mInstance.extDatas["dungeon"].open);

        yield return popup.Show(true);

        // Sent only after the popup has finished showing, marking the dungeon notice as seen.
        EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id", "dungeon", "notice", false));      
    }
    public void Hide()
    {
        BackInfo info = new BackInfo(mInstance.name);
        info.isCleanList = true;
        EventCenter.Invoke("CloseWindow", info);

        StartCoroutine(popup.Hide(true));
    }

    void OnDestroy()
    {
        request.Unload();
    }
}
