using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;

/// <summary>
/// A dimming image: FadeIn shows it and fades it up to alpha, FadeOut fades it away and hides it.
/// </summary>
public class FadeImage : MonoBehaviour
{
    public float alpha = 0.6f;
    public float duration = 0.3f;

    public void FadeIn()
    {
        Image image = GetComponent<Image>();
        gameObject.SetActive(true);
        HOTween.Kill(image);
        image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
        HOTween.To(image, duration, "color", new Color(image.color.r, image.color.g, image.color.b, alpha));
    }

    public void FadeOut()
    {
        Image image = GetComponent<Image>();
        HOTween.Kill(image);
        HOTween.To(image, duration, new TweenParms().Prop("color", new Color(image.color.r, image.color.g, image.color.b, 0)).OnComplete(() => gameObject.SetActive(false)));
    }
}
