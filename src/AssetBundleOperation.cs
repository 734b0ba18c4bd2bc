/*
 * Wraps either a bundle already in memory or a pending load request, so callers yield one object
 * either way. Without a request it counts as done, with progress 1. The bundle is taken from the
 * finished request only when assetBundle is first read, and that read is what sets error or runs
 * onLoaded.
 */
using UnityEngine;
using System;

/// <summary>
/// An asset bundle being loaded. Yield it; assetBundle is null when the load failed.
/// </summary>
public class AssetBundleOperation : CustomYieldInstruction
{
	public string assetBundleName;

	public string error;

	public Action<AssetBundle> onLoaded;

	private AssetBundle loadedBundle;

	private AssetBundleCreateRequest request;

	public AssetBundleOperation(string assetBundleName, AssetBundle assetBundle)
	{
		this.assetBundleName = assetBundleName;
		loadedBundle = assetBundle;
	}

	public AssetBundleOperation(string assetBundleName, AssetBundleCreateRequest request)
	{
		this.assetBundleName = assetBundleName;
		this.request = request;
	}

	public bool isDone
	{
		get { return request == null || request.isDone; }
	}

	public float progress
	{
		get { return request == null ? 1f : request.progress; }
	}

	public AssetBundle assetBundle
	{
		get
		{
			// Only the first read after a success runs onLoaded. A failed load leaves loadedBundle
			// null, so each later read checks again and sets error again.
			if (loadedBundle == null && request != null && request.isDone)
			{
				loadedBundle = request.assetBundle;
				if (loadedBundle == null)
					error = "Cannot load asset bundle " + assetBundleName;
				else if (onLoaded != null)
					onLoaded(loadedBundle);
			}
			return loadedBundle;
		}
	}

	public override bool keepWaiting
	{
		get { return !isDone; }
	}
}
