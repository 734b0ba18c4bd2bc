/*
 * Keeps isHandle true from a pointer press on this object until its release; the empty Update
 * reads nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BallMove : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    bool isHandle = false;

    public void OnPointerDown(PointerEventData eventData)
    {
        isHandle = true;
    }

    void Update()
    {

    }
    
    public void OnPointerUp(PointerEventData eventData)
    {
        isHandle = false;
    }
}
