/*
 * Builds the dungeon rules popup from localized text. Init loads two row prefabs and the popup
 * prefab once, and Awake makes a pool for each row type. Show adds a title row, then one row per
 * existing key tip0, tip1 and so on, then a second title and the rewardtip rows in the same way.
 * Every row's text is formatted with boss name, summon cost, shells per day, expireTime/3600 and
 * time remaining as {0} to {4}. Rows whose text uses {4} are refreshed every second while the
 * popup stays active, and Hide recycles both pools.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIDungeonRules : MonoBehaviour
{
    private static UIDungeonRules mInstance;
    public Popup popup;

    ObjectPool detailPool;
    ObjectPool detailTitlePool;

    static GameObject detailItem;
    static GameObject titleItem;

    public GameObject list;

    public Coroutine showCoroutine;

    /// <summary>
    /// Index 0 is the detail row, 1 the title row, and 2 the popup prefab.
    /// </summary>
    private static List<GameAssetRequest> request = new List<GameAssetRequest>();
    
    public static IEnumerator Init()
    {
        if (mInstance == null)
        {
			Global.locked = true;
            request.Add(GameAssets.LoadAsync<GameObject>("DungeonUI/UI_DungeonDetailItem"));
            yield return request[0];
            detailItem = request[0].asset as GameObject;

            request.Add(GameAssets.LoadAsync<GameObject>("DungeonUI/UI_DungeonDetailTittleItem"));
            yield return request[1];
            titleItem = request[1].asset as GameObject;

            request.Add(GameAssets.LoadAsync<GameObject>("DungeonUI/UI_DungeonRules"));
            yield return request[2];
            mInstance = (Instantiate(request[2].asset as GameObject) as GameObject).GetComponent<UIDungeonRules>();
			Global.locked = false;
        }

        yield return mInstance.Show();

    }

    void Awake()
    {
        detailPool = new ObjectPool(detailItem, 6, true);
        detailTitlePool = new ObjectPool(titleItem, 2, true);
    }

   

    void OnDestroy()
    {
        detailTitlePool.Destroy();
        detailTitlePool = null;

        detailPool.Destroy();
        detailPool = null;

        mInstance = null;

        foreach (GameAssetRequest assetRequest in request)
        {
            assetRequest.Unload();
        }
        request.Clear();
    }

    IEnumerator Show()
    {     
        int i = 0;

        // These two lists stay paired by position: a text key and the row showing it.
        List<string> timedTextKeys = new List<string>();
        List<GameObject> timedRows = new List<GameObject>();

        GameObject go = detailTitlePool.Retrive();
        // Scale and position are reset after SetParent because this overload keeps the world
        // position and can change local scale.
        go.transform.SetParent(list.transform);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.transform.GetChild(0).GetComponent<Text>().text = Language.GetText("UI.Dungeon.Rules.tiptittle0");
        // Keys are probed in order, so the first missing index ends the section; with tip0 to tip2
        // present and tip3 missing, three rows are made.
        while (Language.ContainsKey(string.Format("UI.Dungeon.Rules.tip{0}", i)))
        {
            go = detailPool.Retrive();
            // Placeholder {4} is timeRemain, the only argument refreshed while the popup is open,
            // so only those rows are tracked.
            if (Language.GetText(string.Format("UI.Dungeon.Rules.tip{0}", i)).Contains("{4}"))
            {
                timedRows.Add(go);
                timedTextKeys.Add("UI.Dungeon.Rules.tip" + i);
            }
            go.transform.SetParent(list.transform);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            // Row tip3 has its number label hidden; the other rows show i+1, so tip0 is labelled
            // "1.".
            if (i != 3)
            {
                go.transform.GetChild(0).gameObject.SetActive(true);
                go.transform.GetChild(0).GetComponent<Text>().text = (i + 1).ToString() + ".";
            }
            else
            { go.transform.GetChild(0).gameObject.SetActive(false); }
            go.transform.GetChild(1).GetComponent<Text>().text = string.Format(Language.GetText("UI.Dungeon.Rules.tip" + i.ToString()), Language.GetText("UI.Dungeon.BossName"), DungeonData.dataBase.summonConsume, DungeonData.dataBase.shellNumEveryDay,
            DungeonData.dataBase.expireTime / 3600f, DungeonSceneManager.mInstance.timeRemain);
            i++;
        }
        // Numbering starts again for the reward section, and every reward row is numbered.
        i = 0;
        go = detailTitlePool.Retrive();
        go.transform.SetParent(list.transform);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.transform.GetChild(0).GetComponent<Text>().text = Language.GetText("UI.Dungeon.Rules.tiptittle1");
        while (Language.ContainsKey(string.Format("UI.Dungeon.Rules.rewardtip{0}", i)))
        {
            go = detailPool.Retrive();
            if (Language.GetText(string.Format("UI.Dungeon.Rules.rewardtip{0}", i)).Contains("{4}"))
            {
                timedRows.Add(go);
                timedTextKeys.Add("UI.Dungeon.Rules.rewardtip" + i);
            }
            go.transform.SetParent(list.transform);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;

            go.transform.GetChild(0).GetComponent<Text>().text = (i + 1).ToString() + ".";

            go.transform.GetChild(1).GetComponent<Text>().text = string.Format(Language.GetText("UI.Dungeon.Rules.rewardtip" + i.ToString()), Language.GetText("UI.Dungeon.BossName"), DungeonData.dataBase.summonConsume, DungeonData.dataBase.shellNumEveryDay,
                DungeonData.dataBase.expireTime / 3600f, DungeonSceneManager.mInstance.timeRemain);
            i++;
        }
        yield return popup.Show(true);
        // Refreshing stops once the popup is destroyed or deactivated.
        while (popup != null && popup.gameObject.activeSelf)
        {
            for (int j = 0; j < timedTextKeys.Count; j++)//update time remain
            {
                timedRows[j].transform.GetChild(1).GetComponent<Text>().text = string.Format(Language.GetText(timedTextKeys[j]), Language.GetText("UI.Dungeon.BossName"), DungeonData.dataBase.summonConsume, DungeonData.dataBase.shellNumEveryDay,
                DungeonData.dataBase.expireTime / 3600f, DungeonSceneManager.mInstance.timeRemain);
            }
            yield return new WaitForSeconds(1f);

            // OnDestroy empties request, so the loop also ends after the instance has been
            // destroyed.
            if (request.Count == 0)
            {
                break;
            }
        }
    }
    public void Hide()
    {
        StartCoroutine(popup.Hide(true));        
        detailPool.Recycle();
        detailTitlePool.Recycle();
    }

    
}
