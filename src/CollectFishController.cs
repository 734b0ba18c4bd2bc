/*
 * Accumulates collectable fish over time and mirrors the total on the map's fish widget.
 * StartCalculation loops while Working is true, calling Calculation every tickInterval seconds.
 * Calculation drains mRecoverTime and adds fish when it runs out, then refreshes the counter text.
 * Each write to fishCollect also switches the widget's two state icons against MinCollectCount.
 * Setting Working to false stops CalculationCoroutine through CoroutineProxy, and Awake publishes
 * the component as the static instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


/// <summary>
/// Adds one fish per indicatorTime seconds, ticking every `tickInterval` seconds, and updates the map
/// counter.
/// </summary>
public class CollectFishController : MonoBehaviour
{
    public static CollectFishController instance;

    private int mFishCount;
    private int mFishCollect;

    private float mIndicatorTime;
    private float mRecoverTime;

	public int MinCollectCount = 1;
	/// <summary>
	/// Threshold used only by CanCollect and set by CalculationMinCollectFish4UI. It is kept apart
	/// from MinCollectCount, which drives the icons, so the two checks can disagree.
	/// </summary>
	private int MinCollectCount4UI = 1;

	private float tickInterval = 1;

    private bool mWorking = false;

	public bool Collecting = false;

    public Coroutine CalculationCoroutine;

    #region Property
    public int fishCount
    {
        get
        {
            return mFishCount;
        }
        set
        {
            mFishCount = value;
        }
    }

    public int fishCollect
    {
        get
        {
            return mFishCollect;
        }
        set
        {
            mFishCollect = value;
			// UI work is skipped until the map and its widget exist, so the count can be set
			// before the map UI is loaded.
			if (UI_Map.Instance != null && UI_Map.Instance.FishCollect != null)
			{
				if (mFishCollect < MinCollectCount)
				{
					Collect_UIShow (false);
				}
				else
				{
					Collect_UIShow (true);
				}
			}
        }
    }

    public float indicatorTime
    {
        get
        {
            return mIndicatorTime;
        }
        set
        {
            mIndicatorTime = value;
        }
    }

    public float recoverTime
    {
        get
        {
            return mRecoverTime;
        }
        set
        {
            mRecoverTime = value;
        }
    }

    private Text mFishCountText;
    private Text fishCountText
    {
        get
        {
            // The Text is cached only once it has been found. While the map is missing, null is
            // returned without caching, so a later call tries again.
            if (mFishCountText == null)
            {
                if (UI_Map.Instance == null || UI_Map.Instance.FishCollect == null)
                {
                    return null;
                }

                mFishCountText = UI_Map.Instance.FishCollect.transform.GetChild(1).GetComponent<Text>();
                return mFishCountText;
            }
            else
            { return mFishCountText; }
        }
    }

    public bool Working
    {
        get { return mWorking; }
        set
        {
            // Only switching off stops the coroutine; switching on just raises the flag, and
            // StartCalculation runs the loop.
            if (!value)
            {
                CoroutineProxy.Stop(CalculationCoroutine);
            }

            mWorking = value;
        }
    }


	#endregion

    void Awake()
    {
        instance = this;
    }

    #region 逻辑

    public System.Collections.IEnumerator StartCalculation()
    {
        // The guard keeps a second call from starting a second loop that would tick twice as fast.
        if (Working)
        {
            yield break;
        }

        Working = true;

        while (Working)
        {

            Calculation();

			yield return new WaitForSeconds(tickInterval);
        }
    }


    /// <summary>
    /// Takes one tick off recoverTime and carries any overshoot into the next interval. With tickInterval 1
    /// and indicator 10: a recoverTime of 0.5 becomes 9.5 with +1 fish; a recoverTime of -25 gives
    /// +3 fish and 4 left.
    /// </summary>
    private void Calculation()
    {
		float remainingTime = mRecoverTime-tickInterval;
		if(remainingTime > 0)
		{
			mRecoverTime-=tickInterval;
		}
		else if(remainingTime <=0 )
		{
			// The overshoot is under one tick, so exactly one fish is added below and the
			// overshoot is taken from a fresh indicator period.
			if(remainingTime > -tickInterval)
			{
				mRecoverTime = mIndicatorTime + remainingTime;
			}
			else if(remainingTime <= -tickInterval)
			{
				// Whole indicator periods hidden in the overshoot are counted, truncated. Writing
				// -remainingTime as q*I+f with f below I, the new recoverTime is I-f, which lies
				// in (0, I]. The extra period added here pays for the fish added just below.
				int overTimes = (int)(-remainingTime/mIndicatorTime);
				fishCollect += overTimes;
				mRecoverTime = remainingTime + (overTimes + 1) * mIndicatorTime;
			}
			fishCollect++;
		}
        FishCountTextViewUpdate();
    }

    public void FishCountTextViewUpdate()
    {
        if (fishCountText != null)
        {
            fishCountText.text = Utils.FormatNum(fishCollect);
        }
    }

	public void Collect_UIShow(bool Show)
	{
		if(Show)
		{
			// Show activates the first child under child 0 and hides the second; false does the
			// opposite. The setter calls this only after checking that the widget exists.
			UI_Map.Instance.FishCollect.transform.GetChild(0).GetChild(0).gameObject.SetActive (true);
			UI_Map.Instance.FishCollect.transform.GetChild(0).GetChild(1).gameObject.SetActive (false);
		}
		else
		{
			UI_Map.Instance.FishCollect.transform.GetChild(0).GetChild(0).gameObject.SetActive (false);
			UI_Map.Instance.FishCollect.transform.GetChild(0).GetChild(1).gameObject.SetActive (true);
		}
	}

	public bool CanCollect()
	{
		// Compares against MinCollectCount4UI, not the MinCollectCount used for the icons.
		return mFishCollect >= MinCollectCount4UI;
	}

	public void CalculationMinCollectFish4UI()
	{
		// One hour's worth of fish, never below 10. An indicatorTime of 120 gives
		// ceil(3600/120)=30, while 600 gives 6, which is raised to 10.
		MinCollectCount4UI = Mathf.CeilToInt (3600f/mIndicatorTime);
		if (MinCollectCount4UI < 10)
		{
			MinCollectCount4UI = 10;
		}
	}

    #endregion
}
