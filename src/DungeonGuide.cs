/*
 * Runs the dungeon tutorial: a summon hint, then a shoot hint, and finally a click marker on the
 * cannon. Each hint ends on its own after five seconds, or earlier on a press once its next button
 * shows at three seconds. `Init` loads the prefab only while the static `guide` is null, and
 * `OnDestroy` clears it so a later `Init` loads the prefab again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class DungeonGuide : MonoBehaviour
{
    public static DungeonGuide guide;
    public GuideClick click;
    public GameObject summonGuide;
    public GameObject shootGuide;
    public GameObject nextBtn;
    public Text summonText;

    public bool inGuide = false;
    bool stepRunning = false;
    bool canClick = false;

    public static IEnumerator Init()
    {
        if (guide == null)
        {
            GameAssetRequest request = GameAssets.LoadAsync<GameObject>("Guide/DungeonGuide");
            yield return request;
            guide = (Instantiate(request.asset as GameObject) as GameObject).GetComponent<DungeonGuide>();
            DungeonSceneManager.MarkAsset(DungeonSceneManager.AssetName.DungeonGuide, request, guide.gameObject);
            guide.inGuide = true;
        }
    }

    public IEnumerator Show()
    {
        inGuide = true;
        canClick = false;
        // `stepRunning` is shared with the step coroutine, which sets it false when the step
        // finishes on its own. If the loop exits while it is still true, the player skipped the
        // step, so `Show` stops the coroutine and hides its objects itself.
        stepRunning = true;
        StartCoroutine("ShowSummonGuide");
        while(stepRunning)
        {
            if (Input.GetMouseButtonDown(0) && canClick) break;
            yield return null;
        }
        if (stepRunning)
        {
            StopCoroutine("ShowSummonGuide");
            summonGuide.gameObject.SetActive(false);
            nextBtn.gameObject.SetActive(false);
        }
        stepRunning = false;
        // Waiting a frame keeps the same press from being read again, because `GetMouseButtonDown`
        // stays true for the whole frame.
        yield return null;

        canClick = false;
        stepRunning = true;
        StartCoroutine("ShowShootGuide");
        while (stepRunning)
        {
            if (Input.GetMouseButtonDown(0) && canClick) break;
            yield return null;
        }
        if (stepRunning)
        {
            StopCoroutine("ShowShootGuide");
            shootGuide.SetActive(false);
            nextBtn.gameObject.SetActive(false);
        }
        stepRunning = false;
        yield return null;

        click.gameObject.SetActive(true);
        click.Show(new GuideClickTarget(DungeonSceneManager.mInstance.cannon.transform, 4.0f, Vector3.up * 0.4f), 0.5f);
        // `inGuide` turns false as soon as the cannon marker appears. `WaitForClick` then hides
        // the marker on the next press.
        inGuide = false;
        StartCoroutine(WaitForClick());
    }

    private IEnumerator WaitForClick()
    {
        while (!Input.GetMouseButtonDown(0))
        {
            yield return null;
        }
        click.Hide();
    }

    IEnumerator ShowSummonGuide()
    {
        summonGuide.gameObject.SetActive(true);
        summonText.text = string.Format(Language.GetText("UI.Dungeon.GuideSummon"), Language.GetText("UI.Dungeon.BossName"));
        yield return new WaitForSeconds(3.0f);
        canClick = true;
        nextBtn.gameObject.SetActive(true);
        yield return new WaitForSeconds(2.0f);
        summonGuide.gameObject.SetActive(false);
        nextBtn.gameObject.SetActive(false);
        stepRunning = false;
    }

    IEnumerator ShowShootGuide()
    {
        shootGuide.SetActive(true);
        yield return new WaitForSeconds(3.0f);
        canClick = true;
        nextBtn.gameObject.SetActive(true);
        yield return new WaitForSeconds(2.0f);
        shootGuide.SetActive(false);
        nextBtn.gameObject.SetActive(false);
        stepRunning = false;
    }

    void OnDestroy()
    {
        guide = null;
    }
}
