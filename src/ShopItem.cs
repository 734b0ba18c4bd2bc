/*
 * Forwards a click to buyItem on this object or a parent, passing the object's own name.
 */
using UnityEngine;
using UnityEngine.UI;


public class ShopItem : MonoBehaviour
{
    public void buy()
    {
        SendMessageUpwards("buyItem", gameObject.name);
    }
}
