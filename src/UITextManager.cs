/*
 * Writes a Hashtable value into this object's Text, or into a TextMesh when no Text is present.
 * With languageAttr set, the value is inserted into the localized format string instead of being
 * shown raw. The key attr + "_display" toggles the Text or the MeshRenderer.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UITextManager : MonoBehaviour
{
    #region 类变量
    public string attr;
    public string languageAttr;
    #endregion

    #region 私有类方法
    private void updateData(Hashtable data)
    {
        Text uText = gameObject.GetComponent<Text>();
        if(uText != null)
        {
            if(data.ContainsKey(attr))
            {
                // An empty languageAttr shows data[attr].ToString() directly.
                uText.text = string.IsNullOrEmpty(languageAttr) ? data[attr].ToString() : Utils.Format(Language.GetText(languageAttr), data[attr]);
            }

            if(data.ContainsKey(attr + "_display"))
            {
                uText.enabled = (bool)data[attr + "_display"];
            }
        }
        else
        {
            if (data.ContainsKey(attr))
            {
                TextMesh textMesh = gameObject.GetComponent<TextMesh>();
                if (textMesh != null)
                {
                    // The TextMesh path formats with string.Format rather than Utils.Format.
                    textMesh.text = string.IsNullOrEmpty(languageAttr) ? data[attr].ToString() : string.Format(Language.GetText(languageAttr), data[attr]);
                }
            }

            if (data.ContainsKey(attr + "_display"))
            {
                MeshRenderer meshRenderer =  gameObject.GetComponent<MeshRenderer>();
                if (meshRenderer != null)
                {
                    meshRenderer.enabled = (bool)data[attr + "_display"];
                }
            }
        }
    }
    #endregion
}
