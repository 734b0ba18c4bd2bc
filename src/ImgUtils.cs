using UnityEngine;
using System.Collections;

/// <summary>
/// Shows the head named by a row table's "head" entry.
/// </summary>
public class ImgUtils : MonoBehaviour
{
	public string url;

	public void updateData(Hashtable ht)
	{
		if (ht.ContainsKey("head"))
			url = (string)ht["head"];
	}
}
