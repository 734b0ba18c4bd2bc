using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A player's head picture: built-in head number head, or, when it is 0, the picture at headUrl.
/// </summary>
public class HeadImage : MonoBehaviour
{
    public Image image;

    public void SetHead(int head, string headUrl)
    {
        if (head > 0 || string.IsNullOrEmpty(headUrl))
        {
            image.sprite = Resources.Load<Sprite>("Heads/head" + head);
        }
        else if (gameObject.activeInHierarchy)
        {
            StartCoroutine(Download(headUrl));
        }
    }

    IEnumerator Download(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error) && www.texture != null)
        {
            Texture2D texture = www.texture;
            image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f);
        }
    }
}
