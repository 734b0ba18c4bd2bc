/*
 * Static front end for a rating popup with three boxes: rate, thank and reward. Show loads the
 * prefab once, and its Awake registers the single uiRatePanel. Show then keeps Global.locked set
 * while the panel waits its delay, opens the Popup, picks a box and announces the window. Hide
 * closes the popup and announces the close, and score reads and sets the filled stars.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Holoville.HOTween;

public class UIRatePanel : MonoBehaviour
{
    /// <summary>
    /// Static so that OnDestroy can unload the asset that Show loaded.
    /// </summary>
    static GameAssetRequest request;

    public GameObject box1;
    public GameObject box2;
    public GameObject box3;

    Popup popUp;
    StarContainer starContainer;

    public static bool isActive;

    static UIRatePanel uiRatePanel = null;
    void Awake()
    {
        // Each new panel replaces the static reference, and Show and Hide work through it.
        uiRatePanel = this;
        popUp = GetComponent<Popup>();
        transform.SetParent(CanvasSingleton.GetCanvas(), false);
    }

    public static int score
    {
        get
        {
            // An inactive panel reports 0 stars without touching its children.
            if (!uiRatePanel.gameObject.activeInHierarchy)
            {
                return 0;
            }

            if (uiRatePanel.starContainer == null)
            {
                // Found once and cached; the path has to match the prefab hierarchy.
                uiRatePanel.starContainer = uiRatePanel.transform.FindChild("Container/BackGround/Box1/StarContainer").GetComponent<StarContainer>();
            }

            int count = 0;

            // The second child of the star container holds the star Images, and a star counts as
            // filled when fillCenter is set.
            Image[] imageList = uiRatePanel.starContainer.transform.GetChild(1).GetComponentsInChildren<Image>();

            for (int i = 0; i < imageList.Length; i++)
            {
                count += imageList[i].fillCenter ? 1 : 0;
            }

            return count;
        }
        set
        {
            if (uiRatePanel.starContainer == null)
            {
                uiRatePanel.starContainer = uiRatePanel.transform.FindChild("Container/BackGround/Box1/StarContainer").GetComponent<StarContainer>();
            }

            Image[] imageList = uiRatePanel.starContainer.transform.GetChild(1).GetComponentsInChildren<Image>();

            for (int i = 0; i < imageList.Length; i++)
            {
                // Fills the first value stars. With five Images, value 3 fills indices 0 to 2; 0
                // clears them all, and values beyond the count fill them all.
                imageList[i].fillCenter = i < value;
            }

            uiRatePanel.starContainer.OnStarClick(value);
        }
    }

    public static IEnumerator Show(RateType type, float delay = 0)
    {
        // Global.locked stays true until ShowRate has finished, including its delay.
        Global.locked = true;

        if (uiRatePanel == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Rate/UI_RatePanel");

            yield return request;

            // Instantiate runs the prefab's Awake, which sets uiRatePanel before ShowRate is
            // called on it.
            Instantiate(request.asset as GameObject);
        }

        isActive = true;

        yield return uiRatePanel.ShowRate(type, delay);

        Global.locked = false;
    }

    IEnumerator ShowRate(RateType type, float delay)
    {
        yield return new WaitForSeconds(delay);
        CoroutineProxy.Start(popUp.Show(false));

        StartCoroutine(UpdateView(type));
        BackInfo info = new BackInfo(uiRatePanel.name);
        info.close = Hide;
        EventCenter.Invoke("WindowChange", info);
    }

    IEnumerator UpdateView(RateType type)
    {
        yield return null;

        switch (type)
        {
            case RateType.Rate:
                box1.SetActive(true);
                box2.SetActive(false);
                box3.SetActive(false);

                // The rate box opens with three stars filled.
                score = 3;

                RectTransform rateTrans = transform.FindChild("Container/BackGround/Box1/Text").GetComponent<RectTransform>();
                rateTrans.gameObject.SetActive(true);
                // The text scales to full size after 0.5 seconds and fades to full opacity after 1
                // second, each over 0.5 seconds.
                HOTween.To(rateTrans, 0.5f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack).Delay(0.5f));

                Text rateText = rateTrans.GetComponent<Text>();
                Color rateColor = rateText.color;
                rateColor.a = 1;
                HOTween.To(rateText, 0.5f, new TweenParms().Prop("color", rateColor).Delay(1));
                break;
            case RateType.Thank:
                box1.SetActive(false);
                box2.SetActive(true);
                box3.SetActive(false);

                RectTransform thankTrans = transform.FindChild("Container/BackGround/Box2/Text").GetComponent<RectTransform>();
                thankTrans.gameObject.SetActive(true);
                HOTween.To(thankTrans, 0.5f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack).Delay(0.5f));

                Text thankText = thankTrans.GetComponent<Text>();
                Color thankColor = thankText.color;
                thankColor.a = 1;
                HOTween.To(thankText, 0.5f, new TweenParms().Prop("color", thankColor).Delay(1));
                break;
            case RateType.Reward:
                box1.SetActive(false);
                box2.SetActive(false);
                box3.SetActive(true);
                break;
        }
    }

    public static void Hide()
    {
        // Calling Hide before any Show only logs a message and returns.
        if (uiRatePanel == null)
        {
            Debug.Log("UIRatePanel还没有被实例化，需要先Show一下。");
            return;
        }

        CoroutineProxy.Start(uiRatePanel.popUp.Hide(false));
        isActive = false;

        BackInfo info = new BackInfo(uiRatePanel.name);
        info.isCleanList = true;
        EventCenter.Invoke("CloseWindow", info);
    }

    /// <summary>
    /// 点击投票对话框中的X
    /// </summary>
    public void HidePanel()
    {
        // A pending reward is applied once and then cleared, so closing again does not grant it
        // twice.
        if (BtnOK.reward != null)
        {
            UserProperty.Update(BtnOK.reward);
            BtnOK.reward = null;
        }

        Hide();
    }

    void OnDestroy()
    {
        request.Unload();
    }
}
