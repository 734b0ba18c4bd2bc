/*
 * Restarts the animation on a serialized object by switching it off and on again.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class PenguinDiving : MonoBehaviour {

    /// <summary>
    /// FormerlySerializedAs lets values saved under the field name a load into this field.
    /// </summary>
    [SerializeField]
    [FormerlySerializedAs("a")]
    private GameObject animatorObject;
    
    public void PlayAnimator()
    {
        if (animatorObject == null)
        {
            Debug.LogError("动画为空");
            return;
        }
        
            animatorObject.SetActive(false);
            animatorObject.SetActive(true);
    }

}
