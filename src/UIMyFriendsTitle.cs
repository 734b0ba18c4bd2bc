/*
 * Shows either a fixed title or a nickname, and colors the nickname with the VIP color or the
 * color it had at startup.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMyFriendsTitle : MonoBehaviour {
	[SerializeField] private Text nick;
	[SerializeField] private GameObject title;

	private Canvas canvas;
	private Color nickColor;

	private void Awake() {
		canvas = GetComponent<Canvas>();
		canvas.enabled = false;
		// Cached so that non-VIP names go back to the original color after a VIP name was shown.
		nickColor = nick.GetComponentInChildren<Text>().color;
	}

	public void Show(string nick = null, bool isVIP = false) {
		canvas.enabled = true;
		if (string.IsNullOrEmpty(nick)) {
			title.SetActive(true);
			this.nick.text = string.Empty;
		} else {
			title.SetActive(false);
			this.nick.text = nick;
			this.nick.color = isVIP? VIPName.vipColor: nickColor;
		}
	}

	public void Hide() {
		canvas.enabled = false;
	}
}
