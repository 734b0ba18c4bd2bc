/*
 * Loads the tip prefab once, keeps one shared copy and reuses it for every box: Show moves it
 * under the given parent and fills its text, Hide only deactivates it, Destroy frees the copy and
 * its asset request.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The preview of a recall reward box: a tip beside the box listing what it gives.
/// </summary>
public class RecallActivityReward : MonoBehaviour
{
	static GameAssetRequest request;
	static RecallActivityReward mInstance;
	public Text content;

	public static IEnumerator Show(Transform parent, RecallReward reward)
	{
		if (mInstance == null)
		{
			request = GameAssets.LoadAsync<GameObject>("Recall/UI_RecallReward");
			yield return request;
			mInstance = Instantiate(request.asset as GameObject).GetComponent<RecallActivityReward>();
		}
		// Passing false keeps the tip's local layout relative to the new parent.
		mInstance.transform.SetParent(parent, false);
		mInstance.content.text = PropertyUtils.GetText(reward.items);
		mInstance.gameObject.SetActive(true);
	}

	public static void Hide()
	{
		if (mInstance != null)
			mInstance.gameObject.SetActive(false);
	}

	public static void Destroy()
	{
		if (mInstance != null)
		{
			Destroy(mInstance.gameObject);
			request.Unload();
		}
		mInstance = null;
	}
}
