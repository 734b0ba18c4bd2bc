using UnityEngine;

/// <summary>
/// A prefab being loaded. Yield it; asset is set when the wait ends (null, with a log, if missing).
/// </summary>
public class GameAssetRequest : CustomYieldInstruction
{
	public string path;

	private ResourceRequest request;

	public GameAssetRequest(string path, ResourceRequest request)
	{
		this.path = path;
		this.request = request;
	}

	public override bool keepWaiting
	{
		get { return request != null && !request.isDone; }
	}

	public Object asset
	{
		get
		{
			if (request == null || !request.isDone)
				return null;
			if (request.asset == null)
				Debug.LogError("Asset not found: " + path);
			return request.asset;
		}
	}

	/// <summary>Drops the reference to the loaded asset.</summary>
	public void Unload()
	{
		request = null;
	}
}
