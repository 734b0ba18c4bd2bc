/*
 * Draws one chat bubble: the sender's nick, head, level and VIP styling, plus a message box sized
 * to its text. Init takes the sender's details from the current user, a friend entry, a kept chat
 * record, or the global message itself. It then sizes the bubble and shows the fail icon unless
 * the status is YOK. The first bubble to lay out stores the nick width and box padding in static
 * fields that every later bubble reuses. A ChatRequestFail event carrying this bubble's request ID
 * also turns the fail icon on.
 */
using UnityEngine;
using UnityEngine.UI;
using YIM;

public class UIMyFriendsChat : MonoBehaviour
{
	[SerializeField] private Text text;
	[SerializeField] private Text nick;
	[SerializeField] private RectTransform rect;
	[SerializeField] private HeadImage head;
	[SerializeField] private GameObject failIcon;
	[SerializeField] private GameObject vipIcon;
	[SerializeField] private GameObject lv;
	[SerializeField] private Image headBG;
	[SerializeField] private Image lvBG;
	[SerializeField] private Sprite headNotVIPBG;
	[SerializeField] private Sprite headVIPBG;
	[SerializeField] private Sprite lvNotVIPBG;
	[SerializeField] private Sprite lvVIPBG;

	/// <summary>
	/// These fields are shared by all bubbles and captured from the first bubble's layout; zero
	/// means not yet captured.
	/// </summary>
	private static Vector2 backgroundDeltaSize = Vector2.zero;
	private static Vector2 textMin;
	private static Vector2 textMax;
	private static float nickWidth = 0;
	/// <summary>
	/// Black means not yet captured; SetNick stores the prefab's non-VIP nick colour here on first
	/// use.
	/// </summary>
	private static Color nickColor = Color.black;
	
	private int uid;
	private ulong requestID;
	
	public int senderID{
		get{
			return uid;
		}
	}
	
	private void Awake(){
		EventCenter.AddListener("ChatRequestFail", OnRequestFail);
		// The first bubble's nick width becomes the width limit for every nick.
		if(nickWidth == 0){
			nickWidth = nick.rectTransform.sizeDelta.x;
		}
	}

	private void OnRequestFail(object obj){
		// The event object is unboxed as a ulong request ID; bubbles ignore IDs that are not
		// theirs.
		if(requestID != (ulong)obj){
			return;
		}
		failIcon.SetActive(true);
	}

	public void Init(ChatMsg msg){
		uid = msg.senderID;
		requestID = msg.requestID;

		// The current user's own bubble always shows the level, taken from the user's stars.
		if(uid == Global.userData.uid){
			SetNick(Global.userData.nick, Global.userData.vipStatus == VIPStatus.vip);
			head.SetHead(Global.userData.head, Global.userData.headUrl);
			lv.SetActive(true);
			lv.GetComponentInChildren<Text>().text = Global.userData.stars.ToString();
		}else if(!MyFriendsModule.mInstance.friends.ContainsKey(msg.senderID)){
			// A sender no longer in the friends list shows the nick and head kept with the chat.
			PersonalChatRecord record = MyFriendsModule.mInstance.chatRecords.Find(r => r.uid == msg.senderID);
			SetNick(record.nick, record.isVIP);
			head.SetHead(0, record.headUrl);
			lv.SetActive(false);
		}else{
			MyFriendData friend = MyFriendsModule.mInstance.friends[msg.senderID];
			SetNick(friend.nick, friend.isVIP);
			head.SetHead(0, friend.headUrl);
			lv.SetActive(friend.hasStarInfo);
			if(lv.activeSelf){
				lv.GetComponentInChildren<Text>().text = friend.star.ToString();
			}
		}
		ChangeSize(msg.msg);
		failIcon.SetActive(msg.status != ErrorCode.YOK);
	}
	
	public void Init(GlobalChatMsg msg){
		uid = msg.senderID;
		requestID = msg.requestID;
		SetNick(msg.nick, msg.isVIP);
		head.SetHead(0, msg.headUrl);
		ChangeSize(msg.msg);
		failIcon.SetActive(msg.status != ErrorCode.YOK);
		lv.SetActive(msg.hasStarInfo);
		if(lv.activeSelf){
			lv.GetComponentInChildren<Text>().text = msg.star.ToString();
		}
	}

	private void SetNick(string name, bool isVIP){
		if(nickColor == Color.black){
			nickColor = nick.color;
		}
		nick.text = name;
		RectTransform nickTrans = nick.rectTransform;
		// A nick wider than the limit loses whole trailing words. For example, "Big Red Fox" tries
		// "Big Red", then "Big", and stops once it fits or no space remains after the first
		// character, so a single long word stays as it is.
		if(nick.preferredWidth > nickWidth){
			int last = 0;
			do{
				last = nick.text.LastIndexOf(" ");
				if(last <= 0)break;
				nick.text = nick.text.Substring(0, last);
			}while(nick.preferredWidth > nickWidth);
		}
		nickTrans.sizeDelta = new Vector2(nick.preferredWidth, nickTrans.sizeDelta.y);
		// Only nicks placed left of their anchor are moved, further left for VIP (-160) than for
		// others (-125).
		if(nickTrans.anchoredPosition.x < 0){
			nickTrans.anchoredPosition = new Vector2(isVIP ? -160 : -125, nickTrans.anchoredPosition.y);
		}

		vipIcon.SetActive(isVIP);
		headBG.sprite = isVIP ? headVIPBG : headNotVIPBG;
		lvBG.sprite = isVIP ? lvVIPBG : lvNotVIPBG;
		nick.color = isVIP ? VIPName.vipColor : nickColor;
	}

	private void ChangeSize(string msg){
		// The bubble keeps a fixed padding around the text, measured once from the prefab. Width
		// is the text's preferred width plus 10, clamped to 0..264, so a preferred width of 400
		// gives 264.
		if(backgroundDeltaSize == Vector2.zero){
			backgroundDeltaSize = rect.sizeDelta - text.rectTransform.sizeDelta;
			textMin = Vector2.zero;
			textMax = new Vector2(264, int.MaxValue);
		}
		text.text = msg;
		float width = Mathf.Clamp(text.preferredWidth + 10, textMin.x, textMax.x);
		Vector2 textSize = new Vector2(width, textMin.y);
		// The width must be applied before preferredHeight is read, so that the height reflects
		// wrapping at that width.
		text.rectTransform.sizeDelta = textSize;
		textSize.y = Mathf.Clamp(text.preferredHeight + 10, textMin.y, textMax.y);
		text.rectTransform.sizeDelta = textSize;
		rect.sizeDelta = textSize + backgroundDeltaSize;
		// The row is the bubble height plus 60, and never less than 130.
		GetComponent<LayoutElement>().preferredHeight = Mathf.Max(130, rect.sizeDelta.y + 60);
	}
	
	public void OnHeadClick(){
		// Extra options open only in global chat, and only for senders that IsInList rejects.
		if(UIMyFriends.showingPanel != UIMyFriends.showType.globalChat
			|| MyFriendsModule.mInstance.IsInList(uid)){
			return;
		}
		UIMyFriendMoreOption.Show(head.transform.position, uid);
		AudioPlayer.Play("UIClick.mp3");
	}
	
	void OnDestroy(){
		EventCenter.RemoveListener("ChatRequestFail", OnRequestFail);
	}
}
