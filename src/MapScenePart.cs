/*
 * Holds the road, scene and background objects of one map scene slot; SetActive switches whichever
 * of them exist together.
 */
using UnityEngine;

/// <summary>
/// 大地图背景、天空盒、场景
/// </summary>
public class MapScenePart
{
    public bool HasInit = false;
    public int SceneNO = -1; 
    public GameObject Roads;
    public GameObject Scene;
    public GameObject background;
    /// <summary>
    /// Starts true. SetActive returns early when the flag already matches, and the scene loader
    /// reads active so new objects start in the stored state.
    /// </summary>
    private bool mActive = true;

    public bool active { get { return mActive; } }

    public void SetActive(bool active)
    {
        if (active == mActive)
            return;
        
        mActive = active;
        if (Roads != null)
            Roads.SetActive(active);
        if (Scene != null)
            Scene.SetActive(active);
        if (background != null)
            background.SetActive(active);
    }
}
