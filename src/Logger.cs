/*
 * Hooks Unity's log callback and Lean Touch swipes while enabled. Each log line gets a timestamp,
 * plus a color for warnings and errors, and is appended to the current Text. A downward swipe
 * reopens the panel when FeedbackPanel.Commond.showLogger is set. A static instance, created on
 * demand from a Resources prefab, is the access point, and UI buttons hide, show, clear, close,
 * fade and pin the view.
 */
using UnityEngine;
using UnityEngine.UI;
using Lean;
using System;

/// <summary>
/// An on-screen log viewer that survives scene loads. Messages fill each Text in textList up to
/// 10000 characters and then move on to the next one. Once the last Text is full, further logs are
/// dropped until Clear.
/// </summary>
public class Logger : MonoBehaviour
{
    public Text[] textList;
    public GameObject panel;

    public Image alphaControll;
    public CanvasGroup buttonGroup;
    public CanvasGroup contentGroup;
    public float lowAlpha = 0.4f;
    public float highAlpha = 0.9f;
    bool isLowAlpha;

    public ScrollRect contentPanelScrollRect;

    public Image holdButtonImage;

    static Logger mInstance = null;
    static bool mIsEnabled;

    int textListIndex;
    bool isHold;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        // Only the first Logger becomes the instance; a later copy still logs on its own but is
        // not what instance returns.
        if (mInstance == null)
        {
            mInstance = GetComponent<Logger>();
        }

        alphaControll.color = new Color(1, 1, 1, highAlpha);
        buttonGroup.alpha = highAlpha;
    }

    void OnEnable()
    {
        // The main-thread log callback, since LogText reads Time.time and writes to UI Text.
        Application.logMessageReceived += LogText;
        LeanTouch.OnFingerSwipe += OnFingerSwipe;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= LogText;
        LeanTouch.OnFingerSwipe -= OnFingerSwipe;
    }

    void OnFingerSwipe(LeanFinger finger)
    {
        SwipeDirection direction = finger.Direction;

        if (direction == SwipeDirection.Down && FeedbackPanel.Commond.showLogger)
        {
            instance.OnShow();
        }
    }

    public void LogText(string condition, string stacktrace, LogType type)
    {
        if (textListIndex >= textList.Length)
        {
            return;
        }

        int length = 10000;
        int freeLength = length - textList[textListIndex].text.Length;

        string mergedText = condition;

        // Any message containing this text is dropped before anything is written.
        if (mergedText.Contains("rank/get/"))
        {
            return;
        }

        // Free space is measured on the raw message, before markup is added. Example: a Text
        // holding 9,990 characters has 10 free, so a 20-character message moves on to the next
        // Text. The length is not checked again against the new Text.
        if (mergedText.Length > freeLength)
        {
            textListIndex++;
        }

        if (textListIndex >= textList.Length)
        {
            return;
        }

        if (type == LogType.Warning)
        {
            mergedText =  "<color=#FFFF00>" + mergedText + "</color>";
        }
        else if (type == LogType.Error)
        {
            mergedText = "<color=#FF0000>" + mergedText + "</color>";
        }

        // Time.time is formatted as 0000.000, so 12.5 seconds shows as [0012.500].
        mergedText = "<color=#0000ffff>[" + Time.time.ToString("0000.000") + "]</color>" + mergedText + "\n";

        textList[textListIndex].text += mergedText;

        if (!isHold)
        {
            // 1是最上面，0是最下面
            contentPanelScrollRect.normalizedPosition = new Vector2(0, 0);
        }
    }

    public static Logger instance
    {
        get
        {
            if (mInstance == null)
            {
                // Instantiating the prefab runs its Awake, which assigns mInstance before the
                // getter returns it.
                GameObject prefab = Resources.Load<GameObject>("Prefabs/Common/Logger");
                GameObject.Instantiate(prefab);
                prefab = null;
            }

            return mInstance;
        }
    }

    public static bool isEnabled
    {
        get
        {
            return mIsEnabled;
        }
        set
        {
            mIsEnabled = value;
        }
    }

    public void OnClose()
    {
        // Unity's overloaded equality makes a destroyed instance compare equal to null, so the
        // next access to instance loads a new prefab.
        Destroy(gameObject);
        FeedbackPanel.Commond.showLogger = false;
    }

    public void OnHide()
    {
        panel.SetActive(false);
    }

    public void OnClear()
    {
        for (int i = 0; i < textList.Length; i ++)
        {
            textList[i].text = string.Empty;
        }
        // Resetting the index lets LogText write again after every Text has filled.
        textListIndex = 0;
    }

    public void OnShow()
    {
        panel.SetActive(true);
    }

    public void OnAlphaChange()
    {
        // raycastTarget takes the old state. Switching to low alpha turns it off so touches pass
        // through the overlay, and switching back turns it on.
        alphaControll.raycastTarget = isLowAlpha;
        isLowAlpha = !isLowAlpha;

        alphaControll.color = isLowAlpha ? new Color(1, 1, 1, lowAlpha) : new Color(1, 1, 1, highAlpha);
        buttonGroup.alpha = isLowAlpha ? lowAlpha : highAlpha;
        contentGroup.alpha = isLowAlpha ? lowAlpha : highAlpha;
    }

    public void OnHold()
    {
        isHold = !isHold;

        if (isHold)
        {
            holdButtonImage.color = Color.red;
        }
        else
        {
            holdButtonImage.color = Color.white;
        }
    }
}
