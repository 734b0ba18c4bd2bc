/*
 * Plays a looping swipe hint: a hand fades in, slides from a start point to an end point while a
 * line stretches behind it, fades out, and repeats after a delay. The loop runs until
 * PetGuide.draggingFinished is true. Show loads the prefab on first use into the static Instance,
 * places it under PetGuide.guide, and maps both targets into the overlay's local space through the
 * UI camera. Each stage waits on HOTween tweens that are kept in fields, so HideAll can kill them
 * after fading the overlay out and destroying it.
 */
using System.Collections;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class NewGuideSwipe : MonoBehaviour
{
    /// <summary>
    /// Set by Show on first use and reused on later calls.
    /// </summary>
    public static NewGuideSwipe Instance;
    private static GameAssetRequest request;

    public RectTransform hand;
    public RectTransform line;
    public RectTransform handEffect;
    public RectTransform endEffect;
    public RectTransform endPos;
    public RectTransform startPos;

    /// <summary>
    /// The root group fades the whole overlay in HideAll, while the hand's own group fades only the
    /// hand in each cycle.
    /// </summary>
    private CanvasGroup canvasGroup;
    private CanvasGroup handCanvasGroup;

    /// <summary>
    /// Kept so HideAll can kill any tween still running.
    /// </summary>
    private Tweener showHandAlphaTweener;
    private Tweener showHandScaleAndPosTweener;
    private Tweener handMoveTweener;
    private Tweener lineScaleTweener;
    private Tweener hideHandAlphaTweener;

    /// <summary>
    /// Stretches the root to fill its parent and hides the line and effects until a stage turns
    /// them on. The root and the hand must each have a CanvasGroup.
    /// </summary>
    private void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 1;

        handCanvasGroup = hand.GetComponent<CanvasGroup>();

        line.gameObject.SetActive(false);

        handEffect.gameObject.SetActive(false);

        endEffect.gameObject.SetActive(false);

        RectTransform rt = transform as RectTransform;
        rt.localScale = Vector3.one;
        rt.anchoredPosition =Vector2.zero;
        rt.anchorMax =Vector2.one;
        rt.anchorMin = Vector2.zero;
    }

    private void OnDestroy()
    {
        request.Unload();
    }

    public static IEnumerator Show(RectTransform StartPos, RectTransform EndPos, Vector2 startOffset, Vector2 endOffset, float delay = 1, float lineScaleFactor = 2)
    {
        if (Instance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Guide/NewGuideSwipe");
            yield return request;

            var go = Instantiate(request.asset as GameObject);
            Instance = go.GetComponent<NewGuideSwipe>();
            go.transform.SetParent(PetGuide.guide.transform, false);
        }

        Instance.canvasGroup.alpha = 1;

        Vector2 posStart = Vector2.zero;

        // A null camera is what Unity expects for an overlay canvas here. If the conversion fails,
        // the marker keeps its previous position.
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(Instance.transform.GetComponent<RectTransform>(), Global.uiCamera.WorldToScreenPoint(StartPos.position), null, out posStart))
        {
            Instance.startPos.anchoredPosition = new Vector2(posStart.x, posStart.y) + startOffset;
        }

        Vector2 posEnd = Vector2.zero;

        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(Instance.transform.GetComponent<RectTransform>(), Global.uiCamera.WorldToScreenPoint(EndPos.position), null, out posEnd))
        {
            Instance.endPos.anchoredPosition = new Vector2(posEnd.x, posEnd.y) + endOffset;
        }


        // The flag is checked only between cycles, so a started cycle always finishes. With the
        // default delay one cycle takes 0.4 + 1 + 0.6 + 1 = 3 seconds.
        while (!PetGuide.draggingFinished)
        {
            yield return Instance.ShowHand(Instance.startPos.anchoredPosition);

            yield return Instance.MoveHand(lineScaleFactor);

            yield return Instance.HideHand();

            yield return new WaitForSeconds(delay);
        }
    }

    private IEnumerator ShowHand(Vector2 endShowHandPos)
    {
        handCanvasGroup.alpha = 0;

        hand.localScale = 1.3f * Vector3.one;

        // The hand starts 150 right and 150 below its rest point at 1.3 scale. For a rest point of
        // (100, 200) it starts at (250, 50) and tweens back over 0.4 s.
        Vector2 startShowHandPos = endShowHandPos + new Vector2(150f, -150f);

        hand.anchoredPosition = startShowHandPos;

        handEffect.anchoredPosition = startShowHandPos;

        handEffect.gameObject.SetActive(false);

        showHandAlphaTweener = HOTween.To(handCanvasGroup, 0.4f, new TweenParms().Prop("alpha", 1));
        showHandScaleAndPosTweener = HOTween.To(hand, 0.4f, new TweenParms().Prop("localScale", Vector3.one).Prop("anchoredPosition", endShowHandPos));

        // Both tweens last 0.4 s, so waiting on them in turn ends when both are done.
        yield return showHandAlphaTweener.WaitForCompletion();
        yield return showHandScaleAndPosTweener.WaitForCompletion();

        handEffect.gameObject.SetActive(true);

    }

    private IEnumerator MoveHand(float lineScaleFactor)
    {
        float angleInRadian = Mathf.Atan2(endPos.anchoredPosition.y - startPos.anchoredPosition.y, endPos.anchoredPosition.x - startPos.anchoredPosition.x);

        // The radian angle is turned into degrees and rotated by 180. An end point straight right
        // of the start gives 0 rad and 180 degrees.
        line.localEulerAngles = new Vector3(0, 0, angleInRadian * 180 / 3.1415926f + 180f);

        // The line starts at zero width and grows to lineScaleFactor, 2 by default, over the same
        // second as the hand move.
        line.localScale = new Vector3(0f, 1f, 1f);

        line.gameObject.SetActive(true);

        endEffect.anchoredPosition = endPos.anchoredPosition;
        endEffect.gameObject.SetActive(false);

        handMoveTweener = HOTween.To(hand, 1f, "anchoredPosition", endPos.anchoredPosition);
        lineScaleTweener = HOTween.To(line, 1f, "localScale", new Vector3(lineScaleFactor, 1, 1));

        yield return handMoveTweener.WaitForCompletion();
        yield return lineScaleTweener.WaitForCompletion();

        endEffect.gameObject.SetActive(true);

    }

    private IEnumerator HideHand()
    {
        hideHandAlphaTweener = HOTween.To(handCanvasGroup, 0.6f, new TweenParms().Prop("alpha", 0));

        yield return hideHandAlphaTweener.WaitForCompletion();

        // Resetting the width here lets the next cycle grow the line from zero again.
        line.localScale = new Vector3(0f, 1f, 1f);
    }

    public static IEnumerator Hide()
    {
        // Needs an existing Instance.
        yield return Instance.HideAll();
    }

    private IEnumerator HideAll()
    {
        // The overlay fades over 0.4 s before the tweens are killed, so hand tweens still running
        // keep playing during the fade.
        yield return HOTween.To(canvasGroup, 0.4f, "alpha", 0).WaitForCompletion();

        HOTween.Kill(showHandAlphaTweener);

        HOTween.Kill(showHandScaleAndPosTweener);

        HOTween.Kill(handMoveTweener);

        HOTween.Kill(lineScaleTweener);

        HOTween.Kill(hideHandAlphaTweener);

        Destroy(gameObject);
    }

}
