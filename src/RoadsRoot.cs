using System.Collections;
using UnityEngine;

/// <summary>
/// Holds the road and scene objects of the map; road index is islandId - 1, so islandId must start
/// at 1.
/// </summary>
public class RoadsRoot : MonoBehaviour
{
    [SerializeField]
    private Shader fadeShader = null;
    private GameObject[] mRoadS;
    private GameObject[] mSceneS;

    public GameObject[] RoadS
    {
        get { return mRoadS; }
        set { mRoadS = value; }
    }



    public GameObject[] SceneS
    {
        get { return mSceneS; }
    }

    /// <summary>
    /// Swaps the road's own material instance to the fade shader that BuidRoad animates through
    /// "_Range".
    /// </summary>
    public void ChangeShader(int islandId)
    {
        Material material = RoadS[islandId - 1].GetComponent<MeshRenderer>().material;
        material.shader = fadeShader;

    }
    /// <summary>
    /// Sweeps "_Range" from the start value to the end value with growing speed, looping the build
    /// sound until done.
    /// </summary>
    public IEnumerator BuidRoad(int islandId)
    {
        int buidRoadAudio = AudioPlayer.Play(new AudioParms("NewIslandBuildRoad.mp3").Loop());

        float speed = 0.05f;
        // Acceleration is scaled by 60 / target frame rate, so at 30 fps both steps are doubled to
        // keep the pace of a 60 fps run.
        float a = 0.0001f * (60f / Config.TargetFrameRate);
        float mA = 0.001f * (60f / Config.TargetFrameRate);
        Material mats_1 = RoadS[islandId - 1].GetComponent<MeshRenderer>().material;
        RoadsRootChildren RoadsRootChildren = MapScene.Instance.RoadSAndSceneSRoot.RoadS[islandId - 1].transform.parent.GetComponent<RoadsRootChildren>();
        // RoadsProperty is indexed from this group's first island: with StartIslandNO 4, island 6
        // reads entry 1. x is start, y is end, z is direction.
        float startValue = RoadsRootChildren.RoadsProperty[islandId - 1 - RoadsRootChildren.StartIslandNO].x;
        float endValue = RoadsRootChildren.RoadsProperty[islandId - 1 - RoadsRootChildren.StartIslandNO].y;
        int Direction = (int)RoadsRootChildren.RoadsProperty[islandId - 1 - RoadsRootChildren.StartIslandNO].z;

        mats_1.SetFloat("_Range", startValue);
        mats_1.SetFloat("_Direction", Direction);
        // Direction 1 shrinks the range down to the end value and 0 grows it; any other direction
        // skips the animation and stops the sound at once.
        switch (Direction)
        {
            case 1:
                while (mats_1.GetFloat("_Range") > endValue)
                {
                    speed += mA;
                    mA += a;
                    float Range = mats_1.GetFloat("_Range") - Time.deltaTime * speed;
                    mats_1.SetFloat("_Range", Range);
                    yield return 0;
                }
                break;
            case 0:
                while (mats_1.GetFloat("_Range") < endValue)
                {
                    speed += mA;
                    mA += a;
                    float Range = mats_1.GetFloat("_Range") + Time.deltaTime * speed;
                    mats_1.SetFloat("_Range", Range);
                    yield return 0;
                }
                break;
        }

        AudioPlayer.Stop(buidRoadAudio);
    }

    private void OnDestroy()
    {
        mRoadS = null;
        mSceneS = null;
        fadeShader = null;
    }
}
