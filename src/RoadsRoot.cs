/*
 * Reveals a road mesh by driving its material's "_Range" float from a start value to an end value
 * with ever-growing speed, while a looping sound plays. Road arrays are indexed by island id minus
 * one. The start, end and direction of each road come from the RoadsRootChildren component on the
 * road's parent, whose list is offset by its StartIslandNO. ChangeShader swaps the road material's
 * shader for the serialized fadeShader.
 */
using System.Collections;
using UnityEngine;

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
    /// islandId is 1-based, so island 1 uses RoadS[0]; reading .material gives this renderer its
    /// own material instance.
    /// </summary>
    public void ChangeShader(int islandId)
    {
        Material material = RoadS[islandId - 1].GetComponent<MeshRenderer>().material;
        material.shader = fadeShader;

    }
    public IEnumerator BuidRoad(int islandId)
    {
        int buildRoadAudio = AudioPlayer.Play(new AudioParms("NewIslandBuildRoad.mp3").Loop());

        float speed = 0.05f;
        // Both values are scaled by 60 / Config.TargetFrameRate to keep the ramp similar at other
        // frame rates; at 30 fps jerk becomes 0.0002 and acceleration 0.002.
        float jerk = 0.0001f * (60f / Config.TargetFrameRate);
        float acceleration = 0.001f * (60f / Config.TargetFrameRate);
        Material material = RoadS[islandId - 1].GetComponent<MeshRenderer>().material;
        RoadsRootChildren roadGroup = MapScene.Instance.RoadSAndSceneSRoot.RoadS[islandId - 1].transform.parent.GetComponent<RoadsRootChildren>();
        // The property index subtracts the group's StartIslandNO; for example, with StartIslandNO
        // 4, island 6 reads RoadsProperty[1], where x is the start, y the end and z the direction.
        float startValue = roadGroup.RoadsProperty[islandId - 1 - roadGroup.StartIslandNO].x;
        float endValue = roadGroup.RoadsProperty[islandId - 1 - roadGroup.StartIslandNO].y;
        int direction = (int)roadGroup.RoadsProperty[islandId - 1 - roadGroup.StartIslandNO].z;

        material.SetFloat("_Range", startValue);
        material.SetFloat("_Direction", direction);
        // Direction 1 shrinks _Range down to endValue and direction 0 grows it up to endValue; any
        // other value skips both loops and stops the sound at once.
        switch (direction)
        {
            case 1:
                while (material.GetFloat("_Range") > endValue)
                {
                    // Speed rises every frame by acceleration, which itself rises by jerk, so the
                    // fill keeps speeding up; the last step can pass endValue.
                    speed += acceleration;
                    acceleration += jerk;
                    float range = material.GetFloat("_Range") - Time.deltaTime * speed;
                    material.SetFloat("_Range", range);
                    yield return 0;
                }
                break;
            case 0:
                while (material.GetFloat("_Range") < endValue)
                {
                    speed += acceleration;
                    acceleration += jerk;
                    float range = material.GetFloat("_Range") + Time.deltaTime * speed;
                    material.SetFloat("_Range", range);
                    yield return 0;
                }
                break;
        }

        AudioPlayer.Stop(buildRoadAudio);
    }

    private void OnDestroy()
    {
        mRoadS = null;
        mSceneS = null;
        fadeShader = null;
    }
}
