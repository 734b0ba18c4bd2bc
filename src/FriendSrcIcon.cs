using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The small platform icon on a friend row (WeChat, QQ or Facebook).
/// </summary>
public class FriendSrcIcon : MonoBehaviour
{
	public Sprite wechat;
	public Sprite qq;
	public Sprite facebook;

	public void SetIcon()
	{
		Sprite sprite = facebook;
		if (Global.platform == Platform.Tencent)
			sprite = Global.loginType == LoginType.WX ? wechat : qq;
		GetComponent<Image>().sprite = sprite;
	}
}
