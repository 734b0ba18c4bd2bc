/*
 * Shows the dungeon reward list popup. Init loads the row and list prefabs once while
 * Global.locked is set, instantiates the list, then runs Show on every call. Show waits for the
 * rewardList request and reports a bad network on a nonzero return. Otherwise it shows either the
 * no-reward message or a VirtualList sized to rewardInfo. The list fetches rows through
 * RequestItem and hands them back through ReleaseItem, both backed by an object pool, and
 * OnDestroy frees the pool, the static instance and the loaded assets.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIDungeonRewardList : MonoBehaviour
{
    public Sprite[] shopProp;

    public static UIDungeonRewardList mInstance;
    public Popup popup;

    public GameObject loading;
    public GameObject noReward;
    public Text noRewardText;
    public VirtualList list;
    ObjectPool objPool;

    /// <summary>
    /// Static because Awake reads it; Init assigns it before instantiating the list, so the pool
    /// gets a real prefab.
    /// </summary>
    static GameObject itemPrefab;

    private static List<GameAssetRequest> request = new List<GameAssetRequest>();

    public static IEnumerator Init()
    {
        if (mInstance == null)
        {
			Global.locked = true;
            request.Add(GameAssets.LoadAsync<GameObject>("DungeonUI/UI_DungeonRewardItem"));
            // Index 0 is the row prefab and index 1 the list prefab. OnDestroy clears the list, so
            // a later Init starts again at index 0.
            yield return request[0];
            itemPrefab = request[0].asset as GameObject;

            request.Add(GameAssets.LoadAsync<GameObject>("DungeonUI/UI_DungeonRewardList"));
            yield return request[1];

            mInstance = (Instantiate(request[1].asset as GameObject) as GameObject).GetComponent<UIDungeonRewardList>();

			Global.locked = false;
        }

        yield return mInstance.Show();
    }

    void Awake()
    {
        objPool = new ObjectPool(itemPrefab, 10, false);

        list.deactiveRelease = true;
        // The VirtualList calls these two to create and return rows as they scroll in and out.
        list.requestItem = RequestItem;
        list.releaseItem = ReleaseItem;

        loading.SetActive(false);

        noRewardText.text = string.Format(Language.GetText("UI.Dungeon.RewardList.NoReward")
                                          , Language.GetText("UI.Dungeon.BossName"));
    }

    void Start()
    {
        GameObject loadingObject = Instantiate(Global.assets.loadingPrefab) as GameObject;
        loadingObject.transform.SetParent(loading.transform, false);
    }

    void OnDestroy()
    {
        objPool.Destroy();
        objPool = null;

        mInstance = null;

        foreach (GameAssetRequest assetRequest in request)
        {
            assetRequest.Unload();
        }
        request.Clear();
    }

    Transform RequestItem(int index)
    {
        GameObject go = objPool.Retrive();

        UIDungeonRewardItem item = go.GetComponent<UIDungeonRewardItem>();

        // The index is a position in rewardInfo, whose Count Show passes to list.itemCount, so it
        // stays within range.
        item.nick = DungeonData.dataBase.rewardInfo[index].name;
        item.dungeonId = DungeonData.dataBase.rewardInfo[index].id;
        item.fbpic = DungeonData.dataBase.rewardInfo[index].fbpic;
        item.damage = DungeonData.dataBase.rewardInfo[index].damage;

        item.text.text = string.Format(Language.GetText("UI.Dungeon.RewardList.Reward")
                                       , Utils.ShortenNick(item.nick)
                                       , Language.GetText("UI.Dungeon.BossName")
                                       , PropertyUtils.GetText(DungeonData.dataBase.rewardInfo[index].rewardJson));

        return go.transform;
    }

    void ReleaseItem(Transform item, int index)
    {
        objPool.Recycle(item.gameObject);
    }

    IEnumerator Show()
    {
        yield return popup.Show(true);

        loading.SetActive(true);

        // Polls once per frame until the rewardList request is no longer in flight.
        while (DungeonSceneManager.data.isRequesting[DungeonData.Classify.rewardList])
        { yield return null; }

        loading.SetActive(false);

        // Any nonzero return counts as failure; the popup stays open with the loading indicator
        // hidden and no rows.
        if (DungeonSceneManager.data.requestReturn[DungeonData.Classify.rewardList] != 0)
        {
            NetUtils.BadNetwork();
            yield break;
        }

        int count = DungeonData.dataBase.rewardInfo.Count;
        if (count == 0)
        {
            // The list's parent container is hidden along with the list.
            list.transform.parent.gameObject.SetActive(false);
            noReward.SetActive(true);
        }
        else
        {
            list.transform.parent.gameObject.SetActive(true);
            noReward.SetActive(false);
            list.itemCount = count;
        }
    }

    public void Hide()
    {
        StartCoroutine(popup.Hide(true));
        // Setting the count to 0 lets the list hand its rows back through ReleaseItem.
        list.itemCount = 0;
    }
}
