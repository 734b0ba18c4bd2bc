/*
 * Confirmation popup for summoning the dungeon boss. Init loads and instantiates it once while
 * Global.locked is set, then shows it. Awake writes the boss name and summon cost into the detail
 * text. EnterDungeon runs Enter, which shows loading, starts the create request and initialises
 * the battle UI while that request runs. On failure it clears loading and reports a bad network,
 * leaving this popup open. On success it hides the popup and fires JoinDungeon.
 */
using System.Collections;
using UnityEngine;

public class UIDungeonUseSummon : MonoBehaviour
{
    static UIDungeonUseSummon mInstance;

    public Popup popup;

    public UnityEngine.UI.Text detail;

    static GameAssetRequest request;

    public static IEnumerator Init()
    {
        if (mInstance == null)
        {
			Global.locked = true;
            request = GameAssets.LoadAsync<GameObject>("DungeonUI/UI_DungeonUseSummon");
            yield return request;
            mInstance = (Instantiate(request.asset as GameObject) as GameObject).GetComponent<UIDungeonUseSummon>();
			Global.locked = false;
        }
        yield return mInstance.Show();
    }

    void Awake()
    {
        detail.text = string.Format(Language.GetText("UI.Dungeon.UseSummon.Detail"), Language.GetText("UI.Dungeon.BossName"), DungeonData.dataBase.summonConsume);

        popup.isPopup = false;
    }

    IEnumerator Show()
    {
        yield return popup.Show(true);
    }

    public void Hide()
    {
        StartCoroutine(popup.Hide(true));
    }

    public void EnterDungeon()
    {
        StartCoroutine(Enter());
    }

    IEnumerator Enter()
    {
		Global.loadingActive = true;
        // Run as a separate coroutine so UIDungeonBattle.Init can load while the request is in
        // flight.
        StartCoroutine(DungeonSceneManager.data.Request(DungeonData.Classify.create));
		yield return UIDungeonBattle.Init();
        while (DungeonSceneManager.data.isRequesting[DungeonData.Classify.create])
        { yield return null; }

        // Loading is switched off on both the failure and success paths before Enter returns.
        if (DungeonSceneManager.data.requestReturn[DungeonData.Classify.create] != 0)
        {
			Global.loadingActive = false;
            NetUtils.BadNetwork();
            yield break;
        }

        Hide();
		Global.loadingActive = false;
        EventCenter.Invoke("JoinDungeon", DungeonData.Classify.create);
    }

    void OnDestroy()
    {
        mInstance = null;
        request.Unload();
    }
}
