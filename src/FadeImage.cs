using UnityEngine;

/// <summary>
/// A dimming mask shown and hidden with a fade.
/// </summary>
public class FadeImage : MonoBehaviour
{
	public void FadeIn()
	{
		gameObject.SetActive(true);
	}

	public void FadeOut()
	{
		gameObject.SetActive(false);
	}
}
