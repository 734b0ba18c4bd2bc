using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A player's head: a built-in head by index ("head/N") or a picture URL.
/// </summary>
public class HeadImage : MonoBehaviour
{
	public string url;

	public void SetHead(int head, string headUrl)
	{
		url = head > 0 ? "head/" + head : headUrl;
	}
}
