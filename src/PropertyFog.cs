/*
 * Keeps Unity's global fog in RenderSettings matched to the serialized fields on this component.
 * Each property setter stores its value and writes it straight to RenderSettings, and Start pushes
 * every field once. Update then re-applies any field whose RenderSettings value differs, so
 * outside writes to RenderSettings are overridden every frame. In Linear mode Update syncs only
 * the start and end distances; in every other mode it syncs only the density.
 */
using UnityEngine;

public class PropertyFog : MonoBehaviour
{
    /// <summary>
    ///是否开启雾效
    /// </summary>
    [SerializeField] private bool mOpen = true;
    /// <summary>
    /// 颜色
    /// </summary>
    [SerializeField] private Color mFogColor = Color.white;
    /// <summary>
    /// 密度
    /// </summary>
    [SerializeField] private float mFogDensity = 1;
    /// <summary>
    /// 模式
    /// </summary>
    [SerializeField] private FogMode mFogMode = FogMode.Linear;
    /// <summary>
    /// 开始位置
    /// </summary>
    [SerializeField] private float mStart = 1.14f;
    /// <summary>
    /// 结束位置
    /// </summary>
    [SerializeField] private float mEnd = 2.0f;

    /// <summary>
    /// Setters apply the change at once rather than waiting for the next Update, so it shows on the
    /// same frame.
    /// </summary>
    public bool Open
    {
        get { return mOpen; }
        set
        {
            mOpen = value;
            RenderSettings.fog = mOpen;
        }
    }

    public Color FogColor
    {
        get { return mFogColor; }
        set
        {
            mFogColor = value;
            RenderSettings.fogColor = mFogColor;
        }
    }

    public float FogDensity
    {
        get { return mFogDensity; }
        set
        {
            mFogDensity = value;
            RenderSettings.fogDensity = mFogDensity;
        }
    }

    public float FogStart
    {
        get { return mStart; }
        set
        {
            mStart = value;
            RenderSettings.fogStartDistance = mStart;
        }
    }

    public float FogEnd
    {
        get { return mEnd; }
        set
        {
            mEnd = value;
            RenderSettings.fogEndDistance = mEnd;
        }
    }

    public FogMode FogMode
    {
        get { return mFogMode; }
        set
        {
            mFogMode = value;
            RenderSettings.fogMode = mFogMode;
        }
    }

    // Use this for initialization
    void Start ()
	{
	    // All six settings are written here, including both the distance pair and the density, so
	    // whichever set the mode reads is already in place before the first Update.
	    RenderSettings.fog = mOpen;
        RenderSettings.fogColor = mFogColor;
        RenderSettings.fogDensity = mFogDensity;
        RenderSettings.fogStartDistance = mStart;
        RenderSettings.fogEndDistance = mEnd;
        RenderSettings.fogMode = mFogMode;
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (RenderSettings.fog != mOpen)
        {
            RenderSettings.fog = mOpen;
        }

        if (RenderSettings.fogColor != mFogColor)
        {
            RenderSettings.fogColor = mFogColor;
        }

        if (RenderSettings.fogMode != mFogMode)
        {
            RenderSettings.fogMode = mFogMode;
        }

        // Linear fog reads only the start and end distances, while the exponential modes read only
        // the density. Only the set the current mode uses is compared and re-applied.
        if (FogMode == FogMode.Linear)
        {
            if (RenderSettings.fogStartDistance != mStart)
            {
                RenderSettings.fogStartDistance = mStart;
            }

            if (RenderSettings.fogEndDistance != mEnd)
            {
                RenderSettings.fogEndDistance = mEnd;
            }
        }
        else
        {
            if (RenderSettings.fogDensity != mFogDensity)
            {
                RenderSettings.fogDensity = mFogDensity;
            }
        }
	}
}
