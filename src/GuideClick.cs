using System.Collections;
using UnityEngine;

/// <summary>
/// The guide finger: after a delay it shows over its target until hidden.
/// </summary>
public class GuideClick : MonoBehaviour
{
    public void Show(GuideClickTarget target, float delay)
    {
        gameObject.SetActive(true);
        StartCoroutine(ShowAt(target, delay));
    }

    IEnumerator ShowAt(GuideClickTarget target, float delay)
    {
        transform.localScale = Vector3.zero;
        yield return new WaitForSeconds(delay);
        transform.position = target.target.position + target.offset;
        transform.localScale = Vector3.one * target.scale;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
