using UnityEngine;

/// <summary>
/// Loads the game's prefabs by their path under Resources.
/// </summary>
public static class GameAssets
{
	public static GameAssetRequest LoadAsync<T>(string path) where T : Object
	{
		return new GameAssetRequest(path, Resources.LoadAsync<T>(path));
	}
}
