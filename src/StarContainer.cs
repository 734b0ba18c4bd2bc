/*
 * Relays a hovered star's index to UpdateState on this object and its children, but only while the
 * object is active in the hierarchy.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class StarContainer : MonoBehaviour
{
    public void OnStarClick(int count)
    {
        if (gameObject.activeInHierarchy)
            BroadcastMessage("UpdateState", count);
    }
}
