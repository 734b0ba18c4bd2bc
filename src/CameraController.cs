using System.Collections;
using UnityEngine;

/// <summary>
/// The main camera's moves between the island views, the sky and the map. Every status change is
/// announced with EventCenter "CameraStatus" carrying the status as an int. A new Play takes over
/// from one still running.
/// </summary>
public class CameraController : MonoBehaviour
{
    /// <summary>
    /// Frames a move between Play and Island, or up to Sky or Map, takes.
    /// </summary>
    const int moveFrames = 5;

    CameraStatus mStatus = CameraStatus.Sky;
    public CameraStatus status
    {
        get { return mStatus; }
        private set
        {
            if (mStatus == value) return;
            mStatus = value;
            EventCenter.Invoke("CameraStatus", (int)value);
        }
    }

    /// <summary>
    /// The island view to go back to when leaving Sky.
    /// </summary>
    public CameraStatus skyBackStatus = CameraStatus.Island;

    public bool isPlayOrIsland
    {
        get { return mStatus == CameraStatus.Play || mStatus == CameraStatus.Island; }
    }

    Camera mCamera;
    public Camera cameraComponent
    {
        get
        {
            if (mCamera == null)
            {
                mCamera = GetComponent<Camera>();
                if (mCamera == null) mCamera = gameObject.AddComponent<Camera>();
            }
            return mCamera;
        }
    }

    /// <summary>
    /// Counts Play calls, so an older move stops when a newer one starts.
    /// </summary>
    int playId;

    void Awake()
    {
        if (Global.camera == null) Global.camera = this;
    }

    void OnDestroy()
    {
        if (Global.camera == this) Global.camera = null;
    }

    public IEnumerator Play(CameraStatus target, float delay = 0)
    {
        int id = ++playId;
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
            if (id != playId) yield break;
        }
        if (mStatus == target) yield break;

        switch (target)
        {
            case CameraStatus.Play:
            case CameraStatus.ToPlay:
                status = CameraStatus.ToPlay;
                target = CameraStatus.Play;
                break;
            case CameraStatus.Island:
            case CameraStatus.ToIsland:
                status = CameraStatus.ToIsland;
                target = CameraStatus.Island;
                break;
            case CameraStatus.Sky:
                if (mStatus == CameraStatus.Play || mStatus == CameraStatus.Island)
                    skyBackStatus = mStatus;
                else if (mStatus == CameraStatus.ToPlay)
                    skyBackStatus = CameraStatus.Play;
                else if (mStatus == CameraStatus.ToIsland)
                    skyBackStatus = CameraStatus.Island;
                break;
        }

        for (int i = 0; i < moveFrames; i++)
        {
            yield return null;
            if (id != playId) yield break;
        }
        status = target;
    }

    /// <summary>
    /// Turns the camera's idle animation on or off; done the next frame.
    /// </summary>
    public IEnumerator EnableAnimator(bool enable)
    {
        Animator animator = GetComponent<Animator>();
        if (animator != null) animator.enabled = enable;
        yield return null;
    }
}
