/*
 * Shows a confirmation popup and counts in PlayerPrefs, per user, how often it has been shown. It
 * registers with the window system when shown and raises a close event when hidden; a static
 * reference lets other code close it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMyFriendsTip : MonoBehaviour {
	[SerializeField] private Popup popUp;
	[SerializeField] private Text btn;
	[SerializeField] private Toggle toggle;
	[SerializeField] private UpdatePayIcon payIcon;

	private ShopListItem item;
	private static UIMyFriendsTip tip;

	private void Awake() {
		// The static reference points to the last instance that woke.
		tip = this;
		popUp.independent = true;
	}

	public void ShowTip() {
		CoroutineProxy.Start(popUp.Show(false));
		var backInfo = new BackInfo(name);
		backInfo.close = HidePanel;
		EventCenter.Invoke("WindowChange", backInfo);
		btn.text = Language.GetText("UI.Speaker.Confirm");
		toggle.gameObject.SetActive(true);
		toggle.isOn = false;
		payIcon.gameObject.SetActive(false);
		transform.SetAsLastSibling();
		string key = string.Format("{0}SpeakerTip", Global.userData.uid);
		// The key is the user's uid followed by "SpeakerTip"; the first show stores 1, and each
		// later show adds one.
		PlayerPrefs.SetInt(key, PlayerPrefs.HasKey(key)? PlayerPrefs.GetInt(key) + 1: 1);
	}

	public void OnBtnClick() {
		string key = string.Format("{0}SpeakerTip", Global.userData.uid);
		if (toggle.isOn) {
			// Ticking the toggle overwrites the counter with 3 instead of adding one.
			PlayerPrefs.SetInt(key, 3);
		}
		HidePanel();
	}

	public static void Hide() {
		if (tip == null || !tip.popUp.gameObject.activeInHierarchy) {
			return;
		}
		tip.HidePanel();
	}

	public void HidePanel() {
		StartCoroutine(popUp.Hide(false));
		var info = new BackInfo(name);
		EventCenter.Invoke("CloseWindow", info);
	}
}
