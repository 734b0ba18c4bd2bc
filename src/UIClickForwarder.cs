using System.Collections;
using UnityEngine;

/// <summary>
/// On a list or menu item: its button calls Send(type), which passes
/// clickDelegate(Hashtable {type, targetName = this object's name, param, target}) up to the screen.
/// </summary>
public class UIClickForwarder : MonoBehaviour
{
    public string param = string.Empty;

    public void Send(string type)
    {
        Hashtable ht = new Hashtable();
        ht["type"] = type;
        ht["targetName"] = name;
        ht["param"] = param;
        ht["target"] = gameObject;
        SendMessageUpwards("clickDelegate", ht);
    }
}
