using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One detail line in a message row's drop-down: an icon and a text.
/// </summary>
public class UIMessageDropDownItem : MonoBehaviour
{
	public Image Head;
	public Text subMsg;
}
