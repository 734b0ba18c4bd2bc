/*
 * Drives one message card in a scrolling list. SetData reads a Hashtable, fills the texts, icon
 * and head, and SetShow picks the backgrounds and buttons from the message type and the wanted
 * flag. For types 2 to 5, AnalysisSubMsg loads a shared drop-down prefab and fills up to three
 * sub-message rows. Opening or closing the drop-down tweens the card and its parent LayoutElement,
 * scrolls the content to keep the card visible, and holds Global.locked until the tween ends.
 * Button handlers post HTTP requests, then hide the message through the static hideMessage
 * callback and lower the reward count.
 */
using System;
using System.Collections;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class UIMessageItem : MonoBehaviour
{
	/// <summary>
	/// 普通卡片背景
	/// </summary>
	public GameObject NormalBg;

	/// <summary>
	/// 特殊卡片背景
	/// </summary>
	public GameObject SpecialBg;

	/// <summary>
	/// 右边背景
	/// </summary>
	public GameObject Rbg;

	/// <summary>
	/// 右边按钮背景
	/// </summary>
	public GameObject RbgBtn;

	/// <summary>
	/// Instance of the shared drop-down prefab, created by InitDropDownList; stays null until the
	/// card first receives sub-messages.
	/// </summary>
	private GameObject SpinnerDropDown;

	/// <summary>
	/// 悬赏图标
	/// </summary>
	public Image WantedImage;

	/// <summary>
	/// 悬赏点击之后的颜色
	/// </summary>
	public Color WantedPressColor;

	/// <summary>
	/// 悬赏按钮
	/// </summary>
	public GameObject wantedButton;

	/// <summary>
	/// 询问按钮
	/// </summary>
	public GameObject askButton;

	/// <summary>
	/// 图标
	/// </summary>
	public Image Icon;

	/// <summary>
	/// 头像
	/// </summary>
	public ImgUtils Head;

	/// <summary>
	/// 名称
	/// </summary>
	public Text Name;

	/// <summary>
	/// 消息
	/// </summary>
	public Text Msg;

	/// <summary>
	/// 时间
	/// </summary>
	public Text Time;

	/// <summary>
	/// 等级
	/// </summary>
	public Text Level;

	/// <summary>
	/// Caption of the right-hand button: SetData uses dungeon texts for types 400 and 401 and a
	/// generic "get" text for every other type.
	/// </summary>
	public Text RbgBtnText;

	/// <summary>
	/// 是否悬赏
	/// </summary>
	private int wanted;

	/// <summary>
	/// Sent as the "id" field by Reward and Ask; SetData assigns it only for types 102, 103, 104,
	/// 106 and 1001.
	/// </summary>
	private int id;

	/// <summary>
	/// Message type from ht["type"]; it decides which extra keys SetData reads, which layout
	/// SetShow shows, and which request Reward sends.
	/// </summary>
	private int type;

	/// <summary>
	/// 宠物的头像
	/// </summary>
	public Image[] pets;

	/// <summary>
	/// Parent transform for the drop-down instance.
	/// </summary>
	[SerializeField]
	private Transform uiMessageDropDownRoot;

	/// <summary>
	/// The first three children of the drop-down instance. Rows are filled from the end:
	/// sub-message i goes to index i + 3 - Count, so with Count 2 the entries use indexes 1 and 2.
	/// </summary>
	private UIMessageDropDownItem[] uiMessageDropDownItems;

	/// <summary>
	/// Loaded once and shared by every card; the request is kept so ResourceUnload can release it.
	/// </summary>
	private static GameObject uiMessage_DropDownItems_Prefab;

	private static GameAssetRequest request;

	/// <summary>
	/// Assigned from outside; Reward and Ask call it after success, passing true only when entering
	/// a dungeon.
	/// </summary>
	public static UnityAction<bool> hideMessage = null;

	public enum SpinnerStatus
	{
		SpinnerOpen,
		SpinnerClose
	}

	/// <summary>
	/// tjType for types 5 and 7; ReportClick appends it to "tongji_" and OnWantedClick passes it to
	/// UIWantedBuy.
	/// </summary>
	private string subType = string.Empty;

	/// <summary>
	/// Sender uid; OnWantedUse compares against it and type 101 sends it as "fuid".
	/// </summary>
	private string uid = string.Empty;

	private string wantedName = string.Empty;

	/// <summary>
	/// Set only for type 1001; OnAskClick does nothing while it is empty.
	/// </summary>
	private string askUrl = string.Empty;

	/// <summary>
	/// Number of sub-messages. InitSpinnerSize indexes four-entry tables with it, so it must stay
	/// between 0 and 3.
	/// </summary>
	private int Count;

	/// <summary>
	/// Fourth child of the drop-down, wired to SpinnerCloseBtn.
	/// </summary>
	private GameObject ArrowDown;

	private GameObject ArrowDown_Jiantou;

	[SerializeField]
	private GameObject ArrowUp;

	/// <summary>
	/// The drop-down starts collapsed.
	/// </summary>
	private SpinnerStatus mCurrentSpinnerStatus = SpinnerStatus.SpinnerClose;

	/// <summary>
	/// The max values are recomputed from Count by InitSpinnerSize; the min values keep the
	/// collapsed height 124 and the drop-down y 150.
	/// </summary>
	private float maxHeight = 124f;

	private float maxSpinnerDropDownPosition_y = 150f;

	private float minHeight = 124f;

	private float minSpinnerDropDownPosition_y = 150f;

	/// <summary>
	/// Shared by all cards: the card whose drop-down was opened last. Reset clears it.
	/// </summary>
	private static UIMessageItem mCurrentOpenSpinnerItem;

	public SpinnerStatus CurrentSpinnerStatus
	{
		get
		{
			return mCurrentSpinnerStatus;
		}
		set
		{
			// A card without sub-messages ignores every open or close request.
			if (Count <= 0)
			{
				return;
			}
			switch (value)
			{
			case SpinnerStatus.SpinnerOpen:
				// Asking to open a card that is already open closes it, so the open button
				// toggles.
				if (mCurrentSpinnerStatus != value)
				{
					SpinnerOpen();
				}
				else
				{
					SpinnerClose();
				}
				break;
			case SpinnerStatus.SpinnerClose:
				SpinnerClose();
				break;
			default:
				break;
			}
		}
	}

	public static UIMessageItem CurrentOpenSpinnerItem
	{
		get
		{
			return mCurrentOpenSpinnerItem;
		}
		set
		{
			// When a card with a different GameObject name is assigned, the previous card closes
			// first, so two differently named cards are never both open.
			if (mCurrentOpenSpinnerItem != null && mCurrentOpenSpinnerItem.name != value.name)
			{
				mCurrentOpenSpinnerItem.SpinnerCloseBtn();
			}
			mCurrentOpenSpinnerItem = value;
		}
	}

	/// <summary>
	/// Restores the default look: normal background, right panel, no buttons, and pets hidden. A
	/// reused card keeps nothing from its previous message.
	/// </summary>
	private void init()
	{
		NormalBg.SetActive(true);
		SpecialBg.SetActive(false);
		Rbg.SetActive(true);
		RbgBtn.SetActive(false);
		wantedButton.SetActive(false);
		askButton.SetActive(false);
		for (int i = 0; i < pets.Length; i++)
		{
			pets[i].gameObject.SetActive(false);
		}
		// A reused item has no sub-messages until AnalysisSubMsg counts the new message's.
		Count = 0;
		// With Count 0 this hides both arrows and sets the expanded height back to 124.
		InitSpinnerSize();
	}

	/// <summary>
	/// The card listens for wanted use only while it is active.
	/// </summary>
	private void OnEnable()
	{
		EventCenter.AddListener("OnWantedUse", OnWantedUse);
	}

	private void OnDisable()
	{
		EventCenter.RemoveListener("OnWantedUse", OnWantedUse);
	}

	/// <summary>
	/// The keys icon, type, name, time, msg, wanted and uid are read for every type. A missing
	/// name, time, msg or uid throws on ToString.
	/// </summary>
	public void SetData(Hashtable ht)
	{
		init();
		Icon.sprite = ht["icon"] as Sprite;
		Icon.SetNativeSize();
		type = Convert.ToInt32(ht["type"]);
		Name.text = ht["name"].ToString();
		Time.text = ht["time"].ToString();
		wantedName = ht["name"].ToString();
		Msg.text = ht["msg"].ToString();
		wanted = Convert.ToInt32(ht["wanted"]);
		uid = ht["uid"].ToString();
		if (type == 400 || type == 401)
		{
			RbgBtnText.text = (type == 400 ? Language.GetText("UI.msg.DungeonBtnDsc") : Language.GetText("UI.msg.DungeonBtnDsc.Reward"));
		}
		else
		{
			RbgBtnText.text = Language.GetText("UI.msg.get");
		}
		// These types hide the star-level panel; every other type shows ht["star"].
		if (type == 101 || type == 102 || type == 103 || type == 104 || type == 106 || type == 6 || type == 400 || type == 401 || type == 1001)
		{
			Level.text = "+∞";
			Level.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			Level.text = Convert.ToInt32(ht["star"]).ToString();
			Level.transform.parent.gameObject.SetActive(true);
		}
		if (type == 101)
		{
			int count = Convert.ToInt32(ht["count"]);
			int tili = Convert.ToInt32(ht["tili"]);
		}
		else if (type == 102)
		{
			id = Convert.ToInt32(ht["id"]);
			// Type 102 writes into the caller's Hashtable, so Head.updateData at the end shows
			// this fixed name and head.
			ht["name"] = Language.GetText("UI.FreeSpins.Boom");
			ht["head"] = "head/27";
		}
		else if (type == 103)
		{
			id = Convert.ToInt32(ht["id"]);
		}
		else if (type == 104)
		{
			id = Convert.ToInt32(ht["id"]);
		}
		else if (type == 106)
		{
			id = Convert.ToInt32(ht["id"]);
			Name.text = ht["title"].ToString();
		}
		else if (type == 1)
		{
			int attackCount = Convert.ToInt32(ht["attackCount"]);
			int uidCount = Convert.ToInt32(ht["uidCount"]);
		}
		else if (type == 2)
		{
			int buidingId = Convert.ToInt32(ht["buidingId"]);
			Hashtable[] subMsgs = (Hashtable[])ht["sub_msg"];
			if (subMsgs != null)
			{
				// The coroutine may wait for the prefab to load, so the rows can still be empty
				// when SetData returns.
				StartCoroutine(AnalysisSubMsg(subMsgs));
			}
		}
		else if (type == 3)
		{
			int buidingId = Convert.ToInt32(ht["buidingId"]);
			Hashtable[] subMsgs = (Hashtable[])ht["sub_msg"];
			if (subMsgs != null)
			{
				StartCoroutine(AnalysisSubMsg(subMsgs));
			}
		}
		else if (type == 4)
		{
			int buidingId = Convert.ToInt32(ht["buidingId"]);
			Hashtable[] subMsgs = (Hashtable[])ht["sub_msg"];
			if (subMsgs != null)
			{
				StartCoroutine(AnalysisSubMsg(subMsgs));
			}
		}
		else if (type == 5)
		{
			subType = ht["tjType"].ToString();
			Name.text = ht["name"].ToString();
			Hashtable[] subMsgs = (Hashtable[])ht["sub_msg"];
			if (subMsgs != null)
			{
				StartCoroutine(AnalysisSubMsg(subMsgs));
			}
		}
		else if (type == 6)
		{
			Name.text = ht["title"].ToString();
		}
		else if (type == 7)
		{
			subType = ht["tjType"].ToString();
		}
		else if (type != 8)
		{
			if (type != 9)
			{
				if (type != 10)
				{
					if (type == 400 || type == 401)
					{
						Name.text = ht["name"].ToString();
					}
					else if (type == 1001)
					{
						askUrl = ht["askUrl"].ToString();
						id = Convert.ToInt32(ht["id"]);
					}
				}
			}
		}
		// SetShow runs after init, so a type that matches none of its cases keeps init's default
		// layout.
		SetShow();
		Head.updateData(ht);
	}

	/// <summary>
	/// A wanted flag of 1 takes priority over the type. Reward types come next and get the
	/// right-hand button; type 1001 gets the ask button.
	/// </summary>
	private void SetShow()
	{
		if (wanted == 1)
		{
			SpecialBg.SetActive(true);
			wantedButton.SetActive(true);
			NormalBg.SetActive(false);
			Rbg.SetActive(false);
			RbgBtn.SetActive(false);
			askButton.SetActive(false);
		}
		else if (type == 101 || type == 102 || type == 103 || type == 104 || type == 106 || type == 400 || type == 401)
		{
			Rbg.SetActive(false);
			RbgBtn.SetActive(true);
			SpecialBg.SetActive(true);
			NormalBg.SetActive(false);
			wantedButton.SetActive(false);
			askButton.SetActive(false);
		}
		else if (type == 1001)
		{
			SpecialBg.SetActive(true);
			wantedButton.SetActive(false);
			NormalBg.SetActive(false);
			Rbg.SetActive(false);
			RbgBtn.SetActive(false);
			askButton.SetActive(true);
		}
	}

	/// <summary>
	/// A click report is sent on every click, but the open report only after the guest check
	/// passes. With no wanted uses left the buy dialog opens; otherwise the use dialog opens.
	/// </summary>
	public void OnWantedClick()
	{
		ReportClick();
		Debug.Log("onwanted click");
		if (Global.isGuest && !Global.GuestOpenWanted)
		{
			CoroutineProxy.Start(UIWantedConnectFB.Show());
			return;
		}
		ReportOpen();
		if (Global.userData.wantedCount <= 0)
		{
			UIWantedBuy.useImmediately = true;
			CoroutineProxy.Start(UIWantedBuy.Show(uid, wantedName, subType));
		}
		else if (Global.userData.wantedCount > 0)
		{
			CoroutineProxy.Start(UIWantedUse.Show(uid, wantedName));
		}
	}

	public void OnAskClick()
	{
		if (!askUrl.Equals(string.Empty))
		{
			CoroutineProxy.Start(Ask());
		}
	}

	/// <summary>
	/// A reply without "ret" reads as int.MinValue and counts as a failure. On ret 0 the card hides
	/// its ask button and message, lowers the reward count, refreshes the badge, and opens askUrl.
	/// </summary>
	private IEnumerator Ask()
	{
		WWWForm form = new WWWForm();
		form.AddField("id", id);
		Global.loadingActive = true;
		HTTPOperation operation = HTTP.Submit("msgcenter/report", form);
		yield return operation;
		LitJson.JsonData json = operation.GetJsonData();
		Global.loadingActive = false;
		if (JsonUtils.GetInt(json, "ret", int.MinValue) == 0)
		{
			askButton.SetActive(false);
			hideMessage(false);
			UIMessage.model.SystemRewardCount--;
			EventCenter.Invoke("UpdateNoticeNum");
			TencentDelegate.Instance.OpenUrl(askUrl);
		}
		else
		{
			NetUtils.BadNetwork();
		}
	}

	/// <summary>
	/// Fire-and-forget: the response is not awaited.
	/// </summary>
	private void ReportClick()
	{
		WWWForm form = new WWWForm();
		form.AddField("type", "tongji");
		form.AddField("subType", "tongji_" + subType);
		HTTP.Submit("report/unity/", form);
	}

	private void ReportOpen()
	{
		WWWForm form = new WWWForm();
		form.AddField("type", "tongji");
		HTTP.Submit("report/unity/", form);
	}

	/// <summary>
	/// Raised with a uid. Every card from that sender switches back to the normal look and shows
	/// the wanted icon.
	/// </summary>
	private void OnWantedUse(object obj)
	{
		string usedUid = (string)obj;
		if (uid == usedUid)
		{
			NormalBg.SetActive(true);
			SpecialBg.SetActive(false);
			wantedButton.SetActive(false);
			Rbg.SetActive(true);
			RbgBtn.SetActive(false);
			askButton.SetActive(false);
			Icon.sprite = UIMessage.GetSprite("wanted");
			Icon.SetNativeSize();
		}
	}

	/// <summary>
	/// The pointer handlers tint the wanted icon while it is pressed and restore white on release.
	/// </summary>
	public void OnPointerDown()
	{
		WantedImage.color = WantedPressColor;
	}

	public void OnPointerUp()
	{
		WantedImage.color = Color.white;
	}

	public void OnGetClick()
	{
		CoroutineProxy.Start(Reward());
	}

	/// <summary>
	/// Type 101 posts "fuid", types 102 to 106 post "id" and also need a "data" key, and types 400
	/// and 401 enter the dungeon without a request. Other types do nothing.
	/// </summary>
	private IEnumerator Reward()
	{
		if (type == 101)
		{
			WWWForm form = new WWWForm();
			form.AddField("fuid", uid);
			Global.loadingActive = true;
			HTTPOperation operation = HTTP.Submit("userinvite/eachReward/", form);
			yield return operation;
			LitJson.JsonData json = operation.GetJsonData();
			Global.loadingActive = false;
			if (JsonUtils.GetInt(json, "ret", int.MinValue) == 0)
			{
				hideMessage(false);
				UserProperty.Update(json);
				UIMessage.model.SystemRewardCount--;
				EventCenter.Invoke("UpdateNoticeNum");
			}
			else
			{
				NetUtils.BadNetwork();
			}
		}
		else if (type == 102 || type == 103 || type == 104 || type == 106)
		{
			WWWForm form = new WWWForm();
			form.AddField("id", id);
			Global.loadingActive = true;
			HTTPOperation operation = HTTP.Submit("msgcenter/reward", form);
			yield return operation;
			LitJson.JsonData json = operation.GetJsonData();
			Global.loadingActive = false;
			if (JsonUtils.GetInt(json, "ret", int.MinValue) == 0 && json.Keys.Contains("data"))
			{
				hideMessage(false);
				json = json["data"];
				UserProperty.Update(json);
				UIMessage.model.SystemRewardCount--;
				EventCenter.Invoke("UpdateNoticeNum");
			}
			else
			{
				// Logs the reason (-1 no data, -2 already claimed, anything else unknown), then
				// shows the network error in every failure case.
				switch (JsonUtils.GetInt(json, "ret", int.MinValue))
				{
				case -1:
					Debug.LogError("消息中心，没有数据:" + -1);
					break;
				case -2:
					Debug.LogError("消息中心，已经领过了,服务器错误:" + -2);
					break;
				default:
					Debug.LogError("消息中心，未知原因:" + JsonUtils.GetInt(json, "ret", int.MinValue));
					break;
				}
				NetUtils.BadNetwork();
			}
		}
		else if (type == 400 || type == 401)
		{
			hideMessage(true);
			CoroutineProxy.Start(DungeonSceneManager.EnterDungeon(type));
		}
	}

	/// <summary>
	/// The sound plays only when Count &gt; 0, matching the setter, which ignores cards without
	/// sub-messages.
	/// </summary>
	public void SpinnerOpenBtn()
	{
		CurrentSpinnerStatus = SpinnerStatus.SpinnerOpen;
		if (Count > 0)
		{
			AudioPlayer.Play("UIClick.mp3");
		}
	}

	/// <summary>
	/// Needs InitDropDownList to have run. The card's parent is the row, the row's parent is the
	/// scroll content, and the content's parent is the viewport.
	/// </summary>
	private void SpinnerOpen()
	{
		SpinnerDropDown.gameObject.SetActive(true);
		float duration = 0.2f;
		EaseType easeType = EaseType.Linear;
		RectTransform content = base.transform.parent.parent as RectTransform;
		RectTransform row = base.transform.parent as RectTransform;
		float viewHeight = content.parent.GetComponent<RectTransform>().rect.height;
		float preferredHeight = uiMessageDropDownItems[0].GetComponent<LayoutElement>().preferredHeight;
		// If another card is open, its rows will collapse, so the growth is reduced by its Count.
		// For example, opening 2 rows while a 3-row card is open changes the height by -1 ×
		// preferredHeight.
		int closingRows = ((CurrentOpenSpinnerItem != null && CurrentOpenSpinnerItem.CurrentSpinnerStatus == SpinnerStatus.SpinnerOpen) ? CurrentOpenSpinnerItem.Count : 0);
		Vector2 rowSize = new Vector2(0f, row.sizeDelta.y + (Count - closingRows) * preferredHeight);
		Vector2 contentSize = new Vector2(0f, content.sizeDelta.y + (Count - closingRows) * preferredHeight);
		// viewTop and viewBottom are the top and bottom of the visible viewport in content coordinates.
		// rowTop and rowBottom are this item's top and expanded bottom.
		float viewTop = -content.anchoredPosition.y;
		float viewBottom = viewTop - viewHeight;
		float rowTop = row.anchoredPosition.y + row.sizeDelta.y / 2f;
		float rowBottom = rowTop - rowSize.y;
		// Example: viewTop 0 and viewHeight 600 give viewBottom -600. With rowTop -500 and rowSize
		// 300, rowBottom is -800, so scroll is 200 and the content moves up until the row's bottom
		// meets the viewport's bottom.
		float scroll = 0f;
		// Scrolls the content only as far as needed to keep the expanded item inside the viewport.
		// scroll stays 0 when it already fits.
		if (rowTop > viewTop)
		{
			scroll = viewTop - rowTop;
		}
		else if (rowBottom < viewBottom)
		{
			scroll = viewBottom - rowBottom;
		}
		// Stops any running scroll tween on the content so the new target is not fought over.
		HOTween.Kill(content);
		HOTween.To(content, duration, new TweenParms().Prop("anchoredPosition3D", content.anchoredPosition3D + scroll * Vector3.up).Ease(easeType));
		Vector3 anchoredPosition3D = SpinnerDropDown.GetComponent<RectTransform>().anchoredPosition3D;
		anchoredPosition3D.y = maxSpinnerDropDownPosition_y;
		// Locked until the drop-down tween finishes; all three tweens share the same duration.
		Global.locked = true;
		HOTween.To(base.transform.parent.GetComponent<LayoutElement>(), duration, new TweenParms().Prop("preferredHeight", maxHeight).Ease(easeType));
		// The width stays fixed at 530; only the height changes.
		HOTween.To(GetComponent<RectTransform>(), duration, new TweenParms().Prop("sizeDelta", new Vector2(530f, maxHeight)).Ease(easeType));
		HOTween.To(SpinnerDropDown.GetComponent<RectTransform>(), duration, new TweenParms().Prop("anchoredPosition3D", anchoredPosition3D).Ease(easeType).OnComplete(delegate
		{
			Global.locked = false;
		}));
		mCurrentSpinnerStatus = SpinnerStatus.SpinnerOpen;
		ArrowDown.SetActive(true);
		ArrowUp.SetActive(false);
		// The status is already set to open, and the setter closes a previously open card with a
		// different name.
		CurrentOpenSpinnerItem = this;
	}

	public void SpinnerCloseBtn()
	{
		CurrentSpinnerStatus = SpinnerStatus.SpinnerClose;
		if (Count > 0)
		{
			AudioPlayer.Play("UIClick.mp3");
		}
	}

	/// <summary>
	/// The drop-down is hidden only when its tween completes, so it stays visible while it slides.
	/// Unlike opening, closing does not scroll the content.
	/// </summary>
	private void SpinnerClose()
	{
		Global.locked = true;
		Vector3 anchoredPosition3D = SpinnerDropDown.GetComponent<RectTransform>().anchoredPosition3D;
		anchoredPosition3D.y = minSpinnerDropDownPosition_y;
		EaseType easeType = EaseType.Linear;
		float duration = 0.2f;
		HOTween.To(base.transform.parent.GetComponent<LayoutElement>(), duration, new TweenParms().Prop("preferredHeight", minHeight).Ease(easeType));
		HOTween.To(GetComponent<RectTransform>(), duration, new TweenParms().Prop("sizeDelta", new Vector2(530f, minHeight)).Ease(easeType));
		HOTween.To(SpinnerDropDown.GetComponent<RectTransform>(), duration, new TweenParms().Prop("anchoredPosition3D", anchoredPosition3D).Ease(easeType).OnComplete(delegate
		{
			SpinnerDropDown.gameObject.SetActive(false);
			Global.locked = false;
		}));
		mCurrentSpinnerStatus = SpinnerStatus.SpinnerClose;
		ArrowDown.SetActive(false);
		ArrowUp.SetActive(true);
	}

	/// <summary>
	/// Sets the arrows and the expanded size for the current Count. For example, Count 2 gives
	/// maxHeight 326 and drop-down y -50.
	/// </summary>
	private void InitSpinnerSize()
	{
		if (Count > 0)
		{
			ArrowDown.SetActive(true);
			ArrowUp.SetActive(true);
		}
		else
		{
			// ArrowDown exists only after the drop-down is built.
			if (ArrowDown != null)
			{
				ArrowDown.SetActive(false);
			}
			ArrowUp.SetActive(false);
		}
		// Indexed by Count (0 to 3): the expanded height and the drop-down y for that many rows.
		int[] heights = new int[4] { 124, 231, 326, 416 };
		float[] dropDownYs = new float[4] { 150f, 42f, -50f, -145f };
		maxSpinnerDropDownPosition_y = dropDownYs[Count];
		maxHeight = heights[Count];
	}

	/// <summary>
	/// Fills pets[i] and one drop-down row per sub-message. Subtype 0 uses sprite 0; the others use
	/// the sprite at petId. An unknown subType, or a dfType other than 1 or 2, leaves that row's
	/// text as it was.
	/// </summary>
	private IEnumerator AnalysisSubMsg(Hashtable[] hts)
	{
		// Count has to be set before InitSpinnerSize and before the loop, because both index by
		// it.
		Count = hts.Length;
		if (Count > 0)
		{
			yield return InitDropDownList();
		}
		InitSpinnerSize();
		for (int i = 0; i < Count; i++)
		{
			int subType = Convert.ToInt32(hts[i]["subType"]);
			int petId = 0;
			switch (subType)
			{
			case 0:
			{
				int tj = Convert.ToInt32(hts[i]["tj"]);
				string tName = hts[i]["tName"].ToString();
				pets[i].gameObject.SetActive(true);
				pets[i].sprite = Global.assets.wantedAndPetIcon.sprites[0];
				// Row index example: with Count 1, entry 0 writes row 2.
				uiMessageDropDownItems[i + (3 - Count)].Head.sprite = Global.assets.wantedAndPetIcon.sprites[0];
				uiMessageDropDownItems[i + (3 - Count)].subMsg.text = string.Format(Language.GetText("UI.msg.wantedBeAttacked"), tName);
				break;
			}
			case 1:
				petId = Convert.ToInt32(hts[i]["petId"]);
				pets[i].gameObject.SetActive(true);
				pets[i].sprite = Global.assets.wantedAndPetIcon.sprites[petId];
				uiMessageDropDownItems[i + (3 - Count)].Head.sprite = Global.assets.wantedAndPetIcon.sprites[petId];
				uiMessageDropDownItems[i + (3 - Count)].subMsg.text = string.Format(Language.GetText("UI.msg.GoldFish"), hts[i]["petAddMoney"]);
				break;
			case 2:
			{
				petId = Convert.ToInt32(hts[i]["petId"]);
				int shield = Convert.ToInt32(hts[i]["shield"]);
				pets[i].gameObject.SetActive(true);
				pets[i].sprite = Global.assets.wantedAndPetIcon.sprites[petId];
				uiMessageDropDownItems[i + (3 - Count)].Head.sprite = Global.assets.wantedAndPetIcon.sprites[petId];
				uiMessageDropDownItems[i + (3 - Count)].subMsg.text = Language.GetText("UI.msg.ElectricEelAttack");
				break;
			}
			case 3:
			{
				int dfType = Convert.ToInt32(hts[i]["dfType"]);
				petId = Convert.ToInt32(hts[i]["petId"]);
				pets[i].gameObject.SetActive(true);
				pets[i].sprite = Global.assets.wantedAndPetIcon.sprites[petId];
				uiMessageDropDownItems[i + (3 - Count)].Head.sprite = Global.assets.wantedAndPetIcon.sprites[petId];
				if (dfType == 2)
				{
					uiMessageDropDownItems[i + (3 - Count)].subMsg.text = Language.GetText("UI.msg.TurtleProtect");
				}
				else if (dfType == 1)
				{
					uiMessageDropDownItems[i + (3 - Count)].subMsg.text = Language.GetText("UI.msg.ShieldProtect");
				}
				break;
			}
			case 4:
				petId = Convert.ToInt32(hts[i]["petId"]);
				pets[i].gameObject.SetActive(true);
				pets[i].sprite = Global.assets.wantedAndPetIcon.sprites[petId];
				uiMessageDropDownItems[i + (3 - Count)].Head.sprite = Global.assets.wantedAndPetIcon.sprites[petId];
				uiMessageDropDownItems[i + (3 - Count)].subMsg.text = string.Format(Language.GetText("UI.msg.Octopus"));
				break;
			case 5:
				petId = Convert.ToInt32(hts[i]["petId"]);
				pets[i].gameObject.SetActive(true);
				pets[i].sprite = Global.assets.wantedAndPetIcon.sprites[petId];
				uiMessageDropDownItems[i + (3 - Count)].Head.sprite = Global.assets.wantedAndPetIcon.sprites[petId];
				uiMessageDropDownItems[i + (3 - Count)].subMsg.text = Language.GetText("UI.msg.repairBuilding");
				break;
			case 6:
				petId = Convert.ToInt32(hts[i]["petId"]);
				pets[i].gameObject.SetActive(true);
				pets[i].sprite = Global.assets.wantedAndPetIcon.sprites[petId];
				uiMessageDropDownItems[i + (3 - Count)].Head.sprite = Global.assets.wantedAndPetIcon.sprites[petId];
				uiMessageDropDownItems[i + (3 - Count)].subMsg.text = Language.GetText("UI.msg.SharkAttack");
				break;
			}
		}
	}

	/// <summary>
	/// Collapses the card at once without tweening and clears the shared open-card reference.
	/// </summary>
	public void Reset()
	{
		// An item whose message had no sub-messages never created its drop-down.
		if (SpinnerDropDown != null)
		{
			Vector3 anchoredPosition3D = SpinnerDropDown.GetComponent<RectTransform>().anchoredPosition3D;
			anchoredPosition3D.y = minSpinnerDropDownPosition_y;
			SpinnerDropDown.GetComponent<RectTransform>().anchoredPosition3D = anchoredPosition3D;
		}
		// Sets the collapsed size directly, even for cards without sub-messages.
		base.transform.parent.GetComponent<LayoutElement>().preferredHeight = minHeight;
		base.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(530f, minHeight);
		// Through the setter, which does nothing when Count is 0.
		CurrentSpinnerStatus = SpinnerStatus.SpinnerClose;
		mCurrentOpenSpinnerItem = null;
	}

	private void AddPet(Sprite petSprite)
	{
	}

	private void AddSubMsg()
	{
	}

	/// <summary>
	/// Runs the build when either the drop-down or its rows are missing. The prefab is loaded only
	/// for the first card that needs it. The first three children become rows, the fourth becomes
	/// ArrowDown wired to SpinnerCloseBtn, and the instance starts inactive.
	/// </summary>
	private IEnumerator InitDropDownList()
	{
		if (SpinnerDropDown == null || uiMessageDropDownItems == null)
		{
			if (uiMessage_DropDownItems_Prefab == null)
			{
				request = GameAssets.LoadAsync<GameObject>("Message/UI_Message_DropDowns");
				yield return request;
				uiMessage_DropDownItems_Prefab = request.asset as GameObject;
			}
			if (SpinnerDropDown != null)
			{
				UnityEngine.Object.Destroy(SpinnerDropDown);
			}
			if (uiMessageDropDownItems != null)
			{
				for (int j = 0; j < 3; j++)
				{
					if (uiMessageDropDownItems[j] != null)
					{
						UnityEngine.Object.Destroy(uiMessageDropDownItems[j]);
					}
				}
			}
			SpinnerDropDown = UnityEngine.Object.Instantiate(uiMessage_DropDownItems_Prefab);
			SpinnerDropDown.transform.SetParent(uiMessageDropDownRoot, false);
			uiMessageDropDownItems = new UIMessageDropDownItem[3];
			for (int i = 0; i < 3; i++)
			{
				uiMessageDropDownItems[i] = SpinnerDropDown.transform.GetChild(i).GetComponent<UIMessageDropDownItem>();
			}
			ArrowDown = SpinnerDropDown.transform.GetChild(3).gameObject;
			ArrowDown.transform.GetComponent<Button>().onClick.AddListener(SpinnerCloseBtn);
			SpinnerDropDown.SetActive(false);
			ArrowDown_Jiantou = ArrowDown.transform.GetChild(0).gameObject;
			ArrowDown_Jiantou.SetActive(true);
		}
	}

	/// <summary>
	/// Releases the shared prefab request if a load was started.
	/// </summary>
	public static void ResourceUnload()
	{
		if (request != null)
		{
			request.Unload();
		}
	}
}
