using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Makes its items pop in one after another each time it is enabled.
/// </summary>
public class UIGroupAppear : MonoBehaviour
{
    public GameObject[] items = new GameObject[0];
    public float interval = 0.05f;

    void OnEnable()
    {
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i] == null) continue;
            items[i].transform.localScale = Vector3.zero;
            HOTween.To(items[i].transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one).Delay(interval * i).Ease(EaseType.EaseOutBack));
        }
    }
}
