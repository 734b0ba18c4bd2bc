/*
 * Plain data record pairing a scene id with two asset bundle strings.
 */
using UnityEngine;

public class ScenesAssets
{
    public int sceneId;
    public string mapSceneAssetBundle;
    public string mainSceneAssetBundle;
}
