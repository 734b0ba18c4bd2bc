using System.Collections;
using UnityEngine;

/// <summary>
/// Stand-in until the shop's QuickBuyProp.cs is in the build: opens the quick-buy window for a prop.
/// </summary>
public class QuickBuyProp : MonoBehaviour
{
	static QuickBuyProp instance;
	public string type;

	static IEnumerator Show(string type)
	{
		if (instance == null)
		{
			GameAssetRequest request = GameAssets.LoadAsync<GameObject>("Shop/QuickBuyProp");
			yield return request;
			instance = Instantiate(request.asset as GameObject).GetComponent<QuickBuyProp>();
		}
		instance.type = type;
		instance.gameObject.SetActive(true);
	}

	public static void BuySpeaker()
	{
		CoroutineProxy.Start(Show("speaker"));
	}
}
