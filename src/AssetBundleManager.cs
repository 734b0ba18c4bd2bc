using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Loads and keeps the asset bundles of the islands and the map scenes.
/// Islands are keyed from 1; each scene holds IslandsPerScene islands.
/// </summary>
public static class AssetBundleManager
{
	public const int IslandCount = 40;

	public const int IslandsPerScene = 4;

	public static Dictionary<int, IslandAssets> islandAssets = new Dictionary<int, IslandAssets>();

	public static Dictionary<int, ScenesAssets> scenesAssets = new Dictionary<int, ScenesAssets>();

	private static Dictionary<string, AssetBundle> loaded = new Dictionary<string, AssetBundle>();

	static AssetBundleManager()
	{
		for (int id = 1; id <= IslandCount; id++)
		{
			int scene = (id - 1) / IslandsPerScene + 1;
			islandAssets[id] = new IslandAssets { islandId = id, islandName = "Island " + id, mapAssetBundle = "map_island_" + id, sceneIndex = scene };
			if (!scenesAssets.ContainsKey(scene))
				scenesAssets[scene] = new ScenesAssets { sceneId = scene, mapSceneAssetBundle = "map_scene_" + scene, mainSceneAssetBundle = "scene_" + scene };
		}
	}

	public static AssetBundleOperation Load(string assetBundleName)
	{
		AssetBundle assetBundle = GetLoaded(assetBundleName);
		if (assetBundle != null)
			return new AssetBundleOperation(assetBundleName, assetBundle);
		AssetBundleOperation operation = new AssetBundleOperation(assetBundleName, AssetBundle.LoadFromFileAsync(Path.Combine(Application.streamingAssetsPath, assetBundleName)));
		operation.onLoaded = bundle => loaded[assetBundleName] = bundle;
		return operation;
	}

	/// <summary>The bundle if it is loaded, else null.</summary>
	public static AssetBundle GetLoaded(string assetBundleName)
	{
		AssetBundle assetBundle;
		loaded.TryGetValue(assetBundleName, out assetBundle);
		return assetBundle;
	}

	public static void Unload(string assetBundleName, bool unloadAllLoadedObjects)
	{
		AssetBundle assetBundle = GetLoaded(assetBundleName);
		if (assetBundle == null)
			return;
		assetBundle.Unload(unloadAllLoadedObjects);
		loaded.Remove(assetBundleName);
	}

	/// <summary>Every bundle ships with the game, so none is downloaded.</summary>
	public static bool NeedDownload(string assetBundleName)
	{
		return false;
	}
}
