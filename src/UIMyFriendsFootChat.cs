/*
 * Footer of the friends window that sends chat text to the global channel or to one friend.
 * UIMyFriends calls Show with the partner's uid (0 for global) and Hide on panel switches; the
 * enter button picks the route from the window's current type and the stored uid, and only an
 * accepted send clears the input.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMyFriendsFootChat : MonoBehaviour
{
	[SerializeField] private UIMyFriends uiMyFriends;
	[SerializeField] private InputField chatInput;
	[SerializeField] private GameObject speaker;
	
	private Canvas canvas;
	private int chatingUID;
	
	private void Awake(){
		canvas = GetComponent<Canvas>();
		// Hiding only disables the canvas, so the object and its ChatHornChange listener stay
		// alive.
		canvas.enabled = false;
		EventCenter.AddListener("ChatHornChange", OnSpeakerNumUpdate);
	}
	
	void OnDestroy(){
		EventCenter.RemoveListener("ChatHornChange", OnSpeakerNumUpdate);
	}

	private void OnSpeakerNumUpdate(object obj){
		// The count is read from Global.userData, not from the event argument, so Show can refresh
		// it by passing null.
		speaker.GetComponentInChildren<Text>(true).text = Global.userData.speaker.ToString();
	}
	
	public void Show(int uid = 0){
		canvas.enabled = true;
		chatingUID = uid;
		// The speaker count is shown only for global chat (uid 0).
		speaker.SetActive(uid <= 0);
		OnSpeakerNumUpdate(null);
	}
	
	public void Hide(){
		canvas.enabled = false;
	}
	
	public void OnBtnEnterClick(){
		// Global sending needs a joined room and at least one speaker; with none, the buy flow
		// opens instead.
		if(uiMyFriends.type == UIMyFriends.showType.globalChat && MyFriendsModule.mInstance.chatJoinRoomSucc){
			if(Global.userData.speaker <= 0){
				QuickBuyProp.BuySpeaker();
				return;
			}
			// Whitespace-only input counts as empty and shows a tip instead of sending.
			if(string.IsNullOrEmpty(chatInput.text.Trim())){
				TopTip.Show(Language.GetText("UI.MyFriends.chatInput"));
				return;
			}
			Talk2World();
			return;
		}
		// Private sending needs a positive partner uid and a successful chat login; otherwise the
		// click does nothing.
		if(chatingUID > 0 && MyFriendsModule.mInstance.chatLoginSucc){
			if(string.IsNullOrEmpty(chatInput.text.Trim())){
				TopTip.Show(Language.GetText("UI.MyFriends.chatInput"));
				return ;
			}
			Talk2Person();
		}
	}
	
	private void Talk2World(){
		if(!MyFriendsModule.mInstance.SendMessageGlobal(chatInput.text)){
			TopTip.Show(Language.GetText("UI.Chat.sendFail"));
			return;
		}
		chatInput.text = string.Empty;
		// One speaker is spent only after the send call accepts the message.
		Global.userData.speaker --;
	}
	
	private void Talk2Person(){
		if(!MyFriendsModule.mInstance.SendMessagePrivate(chatingUID, chatInput.text)){
			TopTip.Show(Language.GetText("UI.Chat.sendFail"));
			return;
		}
		chatInput.text = string.Empty;
	}
	
	public void OnBtnSpeakerClick(){
		QuickBuyProp.BuySpeaker();
	}
}
