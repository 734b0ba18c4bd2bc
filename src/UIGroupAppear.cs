using UnityEngine;

/// <summary>
/// Shows its items one after another while enabled.
/// </summary>
public class UIGroupAppear : MonoBehaviour
{
	public GameObject[] items = new GameObject[0];

	void OnEnable()
	{
		foreach (GameObject item in items)
		{
			if (item != null)
				item.SetActive(true);
		}
	}
}
