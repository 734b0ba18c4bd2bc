/*
 * Keeps one message-centre window, loaded by Initialize, which must finish before Show(true) is
 * called. Each Show registers the window on the back stack, points UIMessageItem.hideMessage at
 * this window and reloads the list from msgcenter/list. Load rebuilds one row per message from a
 * Hashtable built by ToTable. Both Load and LoadCount refresh model.SystemRewardCount and fire
 * UpdateNoticeNum.
 */
using System;
using System.Collections;
using LitJson;
using UnityEngine;

/// <summary>
/// The message centre: the list of messages from msgcenter/list, a UIMessageItem row each.
/// A claimed row is removed; entering a dungeon closes the window.
/// </summary>
public class UIMessage : MonoBehaviour
{
	public static UIMessageModel model = new UIMessageModel();
	static UIMessage mInstance;
	static GameAssetRequest request;
	static GameAssetRequest itemRequest;
	public Popup popup;
	public Transform content;
	public Sprite[] sprites = new Sprite[0];
	GameObject clicked;

	public static IEnumerator Initialize()
	{
		if (mInstance != null)
			yield break;
		// The row prefab is loaded first because Load instantiates every row from itemRequest.
		itemRequest = GameAssets.LoadAsync<GameObject>("Message/UI_MessageItem");
		yield return itemRequest;
		request = GameAssets.LoadAsync<GameObject>("Message/UI_Message");
		yield return request;
		mInstance = Instantiate(request.asset as GameObject).GetComponent<UIMessage>();
		mInstance.name = "UI_Message";
	}

	public static void Show(bool show)
	{
		if (!show)
		{
			HidePanel();
			return;
		}
		CoroutineProxy.Start(mInstance.popup.Show(false));
		BackInfo info = new BackInfo(mInstance.name);
		info.close = HidePanel;
		EventCenter.Invoke("WindowChange", info);
		UIMessageItem.hideMessage = mInstance.OnHideMessage;
		mInstance.Load();
	}

	public static void HidePanel()
	{
		if (mInstance == null || !mInstance.popup.visible)
			return;
		EventCenter.Invoke("CloseWindow", new BackInfo(mInstance.name));
		CoroutineProxy.Start(mInstance.popup.Hide(false));
	}

	public static void OnWantedBuy()
	{
		if (mInstance != null)
			mInstance.Load();
	}

	public static Sprite GetSprite(string name)
	{
		foreach (Sprite sprite in mInstance.sprites)
		{
			if (sprite.name == name)
				return sprite;
		}
		return null;
	}

	public static void LoadCount()
	{
		// Needs no loaded window: only the reward count is taken from the reply, and no rows are
		// touched.
		HTTP.Submit("msgcenter/list", null, delegate(JsonData json) {
			model.SystemRewardCount = JsonUtils.GetInt(json, "reward", 0);
			EventCenter.Invoke("UpdateNoticeNum");
		});
	}

	void Load()
	{
		HTTP.Submit("msgcenter/list", null, delegate(JsonData json) {
			// On a failed reply the old rows stay and only the bad-network notice is shown.
			if (JsonUtils.GetInt(json, "ret", int.MinValue) != 0)
			{
				NetUtils.BadNetwork();
				return;
			}
			for (int i = content.childCount - 1; i >= 0; i--)
				Destroy(content.GetChild(i).gameObject);
			model.SystemRewardCount = JsonUtils.GetInt(json, "reward", 0);
			foreach (JsonData msg in JsonUtils.GetArray(json, "list"))
			{
				GameObject row = Instantiate(itemRequest.asset as GameObject);
				row.name = "msg" + JsonUtils.GetString(msg, "id");
				row.transform.SetParent(content, false);
				row.GetComponentInChildren<UIMessageItem>().SetData(ToTable(msg));
			}
			EventCenter.Invoke("UpdateNoticeNum");
		});
	}

	Hashtable ToTable(JsonData msg)
	{
		Hashtable ht = new Hashtable();
		foreach (string key in msg.Keys)
		{
			// Strings are copied as they are and any other value as its JSON text, so the number 5
			// becomes "5"; sub_msg is handled below.
			if (key != "sub_msg")
				ht[key] = msg[key].IsString ? (string)msg[key] : msg[key].ToJson();
		}
		// The icon name is replaced by the sprite with that name, or by null when no sprite
		// matches.
		ht["icon"] = GetSprite(JsonUtils.GetString(msg, "icon"));
		JsonData[] subs = JsonUtils.GetArray(msg, "sub_msg");
		// Sub-messages are converted the same way, recursively, and the key is set only when there
		// is at least one.
		if (subs.Length > 0)
		{
			Hashtable[] subMsg = new Hashtable[subs.Length];
			for (int i = 0; i < subs.Length; i++)
				subMsg[i] = ToTable(subs[i]);
			ht["sub_msg"] = subMsg;
		}
		return ht;
	}

	void ClickEventHandler(Hashtable ht)
	{
		clicked = (GameObject)ht["target"];
	}

	/// <summary>
	/// With close true the whole window hides; otherwise only the row last recorded by
	/// ClickEventHandler is destroyed.
	/// </summary>
	void OnHideMessage(bool close)
	{
		if (close)
			HidePanel();
		else if (clicked != null)
			Destroy(clicked);
	}

	void OnDestroy()
	{
		request.Unload();
		itemRequest.Unload();
	}
}
