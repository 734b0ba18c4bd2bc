/*
 * Plain data pairing a scene id with an asset bundle name.
 */
using UnityEngine;

public class MapScenesAssets 
{
    public int sceneId;
    public string sceneAssetBundle;

}
