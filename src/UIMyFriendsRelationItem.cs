/*
 * Draws one friend-request row and lets the player accept it; tapping the background of an
 * accepted row opens a private chat.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIMyFriendsRelationItem : MonoBehaviour {
	[SerializeField] private Text nick;
	[SerializeField] private GameObject btn;
	[SerializeField] private GameObject accept;
	[SerializeField] private HeadImage head;
	[SerializeField] private Text lv;

	private RelationData data;

	public void Init(RelationData data) {
		this.data = data;
		nick.text = data.nick;
		nick.GetComponent<VIPName>().SetVIPStatus(data.isVIP);
		// The accept button shows only for unhandled requests, and the accepted marker shows only
		// for accepted ones.
		btn.SetActive(data.status == RelationData.inviteStatus.notManage);
		accept.SetActive(data.status == RelationData.inviteStatus.accept);
		head.SetHead(0, data.headUrl);
		lv.text = data.star.ToString();
	}

	public void OnBtnclick() {
		StartCoroutine(Accept());
	}

	private IEnumerator Accept() {
		Global.loadingActive = true;
		yield return MyFriendsModule.mInstance.Accept(data.uid);
		Global.loadingActive = false;
		// Runs Init again on the same data so the row shows whatever status the accept call left.
		Init(data);
	}

	public void OnBGClick() {
		if (data.status == RelationData.inviteStatus.accept) {
			GetComponentInParent<UIMyFriends>().ShowPrivateChat(data.uid);
		}
	}
}
