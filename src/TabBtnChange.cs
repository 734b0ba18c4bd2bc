/*
 * Swaps the target image between two sprites: argument 0 shows btnEnable, and any other value
 * shows btnDisable.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabBtnChange : MonoBehaviour
{
    [SerializeField]
    Image target;
    [SerializeField]
    Sprite btnEnable;
    [SerializeField]
    Sprite btnDisable;
    public void ChangeBtnIcon(int enabled)
    {
        if (enabled == 0)
            target.sprite = btnEnable;
        else
            target.sprite = btnDisable;
    }
}
