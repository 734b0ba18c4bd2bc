using UnityEngine;

/// <summary>
/// The dark overlay of a guide with a hole over its target.
/// </summary>
public class GuideMask : MonoBehaviour
{
    public GuideMaskTarget target;

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
