/*
 * Forwards a click upward as ClickEventHandler with a Hashtable holding the grandparent's name and
 * its GameObject as target.
 */
using System.Collections;
using UnityEngine;

public class UIMessageItemClick : MonoBehaviour
{
	public void clickDelegate()
	{
		Hashtable hashtable = new Hashtable();
		hashtable["name"] = base.transform.parent.parent.name;
		hashtable["target"] = base.transform.parent.parent.gameObject;
		SendMessageUpwards("ClickEventHandler", hashtable);
	}
}
