/*
 * Stages the gift-box reveal for a newly found island. Init loads the box and the UIFindNewIsland
 * text panel once and instantiates them; later calls only Reset the box to its hidden state.
 * OpenGiftBox plays the box intro, then runs OpenGiftStep1 (cannon) and OpenGiftStep2 (island
 * upgrade) in turn. Each step ends when it clears isStepRunning or the player clicks, and then
 * everything recorded in goList and audioList is hidden or stopped. ShowReward reads money and
 * tili from the static nextRewardJson and shows them on the reward panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class GiftBox : MonoBehaviour
{
    public static GiftBox Instance;
    /// <summary>
    /// Has to be assigned before ShowReward runs; missing keys read as 0.
    /// </summary>
    public static JsonData nextRewardJson;

    /// <summary>
    /// Kept static so OnDestroy can unload both loaded assets.
    /// </summary>
    private static GameAssetRequest request;
    private static GameAssetRequest textRequest;

    public Animation boxAnimation1;
    public Animation boxAnimation2;
	public GameObject cannon;
	public GameObject TilipingRoot;
    public GameObject giftBoxShowEffect;
    public GameObject showItemEffect;
    public GameObject backgroundEffect;
    public GameObject islandUpgradeEffect;
    public GameObject effectMask;

    /// <summary>
    /// Captured in Awake so Reset can put TilipingRoot back to its starting pose.
    /// </summary>
    private Vector3 tilipingRootInitLocalPos;
    private Vector3 tilipingRootInitLocalScale;

    private UIFindNewIsland texts;

    /// <summary>
    /// A step clears this once its timed part is done; OpenGiftBox waits on it or on a click.
    /// </summary>
    private bool isStepRunning = false;

    /// <summary>
    /// Objects and sound handles started by the running step, so that OpenGiftBox can undo them
    /// whether the step finished or was cut short by a click.
    /// </summary>
    private List<GameObject> goList = new List<GameObject>();
    private List<int> audioList = new List<int>();

    void Awake()
    {
        boxAnimation1.gameObject.SetActive(false);
        boxAnimation2.gameObject.SetActive(false);
        cannon.SetActive(false);
        tilipingRootInitLocalPos = TilipingRoot.transform.localPosition;
        tilipingRootInitLocalScale = TilipingRoot.transform.localScale;
    }

    public static IEnumerator Init()
    {
        if (Instance == null)
        {
            textRequest = GameAssets.LoadAsync<GameObject>("SmallFunction/UI_FindNewIsland");
            yield return textRequest;

            request = GameAssets.LoadAsync<GameObject>("NewIslandGift/GiftBox");
            yield return request;
            GameObject go = Instantiate(request.asset as GameObject) as GameObject;
            Instance = go.GetComponent<GiftBox>();

            go = Instantiate(textRequest.asset as GameObject) as GameObject;
            Instance.texts = go.GetComponent<UIFindNewIsland>();
        }
        else
        {
            // Reuse path: the existing box goes back to its hidden state instead of loading again.
            Instance.Reset();
        }
    }

    void OnDestroy()
    {
        request.Unload();
        textRequest.Unload();
    }

    public IEnumerator OpenGiftBox()
    {
        yield return new WaitForSeconds(1f);

        Instance.gameObject.SetActive(true);

        boxAnimation1.gameObject.SetActive(true);
        boxAnimation1.Play();

        AudioPlayer.Play("NewIslandGiftBoxShow.mp3");

        effectMask.SetActive(true);
        giftBoxShowEffect.SetActive(true);
        yield return new WaitForSeconds(1.7f);

        // Started by name so that the matching StopCoroutine(string) call can stop it.
        StartCoroutine("OpenGiftStep1");
        // The flag is raised after StartCoroutine. The step cannot clear it during its synchronous
        // part, because it clears it only after two waits.
        isStepRunning = true;
        while (!Input.GetMouseButtonDown(0) && isStepRunning)
        {
            yield return null;
        }
        // Stopping is required because each step ends in an endless yield loop.
        StopCoroutine("OpenGiftStep1");
        texts.Hide(false);
        for (int i = 0; i < goList.Count; i++)
        {
            goList[i].gameObject.SetActive(false);
        }
        goList.Clear();
        for (int i = 0; i < audioList.Count; i++)
        {
            AudioPlayer.Stop(audioList[i]);
        }
        audioList.Clear();

        // Waiting one frame keeps a click that ended step 1 from also ending step 2, since
        // GetMouseButtonDown stays true for the whole frame.
        yield return null;
        StartCoroutine("OpenGiftStep2");
        isStepRunning = true;
        while (!Input.GetMouseButtonDown(0) && isStepRunning)
        {
            yield return null;
        }
        StopCoroutine("OpenGiftStep2");
        texts.Hide(false);
        effectMask.SetActive(true);
        for (int i = 0; i < goList.Count; i++)
        {
            goList[i].gameObject.SetActive(false);
        }
        goList.Clear();
        for (int i = 0; i < audioList.Count; i++)
        {
            AudioPlayer.Stop(audioList[i]);
        }
        audioList.Clear();

    }

    private IEnumerator OpenGiftStep1()
    {
        showItemEffect.SetActive(true);
        goList.Add(showItemEffect);
        audioList.Add(AudioPlayer.Play("NewIslandGiftBoxShowItem.mp3"));
        cannon.SetActive(true);
        goList.Add(cannon);
        texts.Show(texts.CannonInfo);
        yield return new WaitForSeconds(0.6f);

        backgroundEffect.SetActive(false);
        // Turning the effect off and then on re-runs its enable logic, so it restarts even if it
        // was already active.
        backgroundEffect.SetActive(true);
        goList.Add(backgroundEffect);
        audioList.Add(AudioPlayer.Play("NewIslandGiftBoxCannon.mp3"));
        yield return new WaitForSeconds(1.8f);

        texts.Hide(true);
        cannon.SetActive(false);
        isStepRunning = false;
        // Keeps the coroutine alive until OpenGiftBox stops it; the step signals its end only
        // through isStepRunning.
        while (true)
        {
            yield return null;
        }
    }

    private IEnumerator OpenGiftStep2()
    {
        boxAnimation1.gameObject.SetActive(false);

        boxAnimation2.gameObject.SetActive(true);
        boxAnimation2.Play();
        audioList.Add(AudioPlayer.Play("NewIslandGiftBoxShowItem.mp3"));
        yield return new WaitForSeconds(0.3f);

        showItemEffect.SetActive(false);
        showItemEffect.SetActive(true);
        goList.Add(showItemEffect);
        texts.Show(texts.IslandInfo);
        yield return new WaitForSeconds(0.6f);

        effectMask.SetActive(false);
        islandUpgradeEffect.SetActive(true);
        goList.Add(islandUpgradeEffect);
        audioList.Add(AudioPlayer.Play("NewIslandGiftBoxShow.mp3"));
        yield return new WaitForSeconds(1.8f);

        effectMask.SetActive(true);

        islandUpgradeEffect.SetActive(false);

        texts.Hide(true);

        isStepRunning = false;
        while (true)
        {
            yield return null;
        }
    }

    

    public IEnumerator ShowReward(Transform tiliping)
    {
        long rewardMoney = JsonUtils.GetInt(nextRewardJson, "money", 0);
        int tili = JsonUtils.GetInt(nextRewardJson, "tili", 0);
        texts.InitRewardInfo(Utils.FormatNum(rewardMoney), tili.ToString());

        texts.Show(texts.RewardInfo);

        Transform positionHolder = TilipingRoot.transform.FindChild("PositionHolder");

        showItemEffect.SetActive(false);
        showItemEffect.SetActive(true);
        AudioPlayer.Play("NewIslandGiftBoxShowItem.mp3");
        yield return new WaitForSeconds(0.3f);

        TilipingRoot.SetActive(true);
        if (tiliping != null)
        {
            // Parenting the passed object under PositionHolder makes it follow TilipingRoot, which
            // has just been activated. A null argument just skips this.
            tiliping.SetParent(positionHolder);
        }
        yield return new WaitForSeconds(0.5f);

        boxAnimation2.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.5f);
        backgroundEffect.SetActive(false);
        backgroundEffect.SetActive(true);
        AudioPlayer.Play("NewIslandGiftBoxShow.mp3");
        yield return new WaitForSeconds(1.8f);

        texts.Hide(true);
        effectMask.SetActive(false);
    }

    private void Reset()
    {
        boxAnimation1.gameObject.SetActive(false);
        boxAnimation2.gameObject.SetActive(false);
        cannon.SetActive(false);
        TilipingRoot.SetActive(false);
        TilipingRoot.transform.localPosition = tilipingRootInitLocalPos;
        TilipingRoot.transform.localScale = tilipingRootInitLocalScale;
        giftBoxShowEffect.SetActive(false);
        showItemEffect.SetActive(false);
        backgroundEffect.SetActive(false);
        islandUpgradeEffect.SetActive(false);
        effectMask.SetActive(false);
    }
}
