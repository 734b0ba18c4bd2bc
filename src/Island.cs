using System.Collections;
using UnityEngine;

/// <summary>
/// The player's island in the scene, built from its asset bundle ("island_" + id) and the levels in
/// data: building i shows model "Building{i}" at its level, or nothing at level 0.
/// </summary>
public class Island : MonoBehaviour
{
    public IslandData data = new IslandData();

    GameObject model;

    public IEnumerator CreatIsland()
    {
        string bundleName = "island_" + data.islandId;
        AssetBundle bundle = AssetBundleManager.GetLoaded(bundleName);
        if (bundle == null)
        {
            AssetBundleOperation operation = AssetBundleManager.Load(bundleName);
            yield return operation;
            bundle = operation.assetBundle;
        }
        if (bundle == null)
        {
            Debug.LogError("Island: bundle " + bundleName + " is not loaded.");
            yield break;
        }

        if (model != null) Destroy(model);
        model = Instantiate(bundle.LoadAsset<GameObject>("Island"), transform, false);
        model.name = "Island" + data.islandId;
        for (int i = 0; i < data.buildings.Length; i++)
        {
            Transform building = model.transform.Find("Building" + i);
            if (building == null) continue;
            building.gameObject.SetActive(data.buildings[i] > 0);
            // Child j of a building is its model at level j + 1.
            for (int j = 0; j < building.childCount; j++)
            {
                building.GetChild(j).gameObject.SetActive(j + 1 == data.buildings[i]);
            }
        }
    }
}
