/*
 * Tests the friends module and its windows: claiming and sending free spins, friend requests,
 * private and world chat with the ticker, invites, recall and the message centre. Start resets the
 * singletons through reflection. It then boots a TestGame that has loaded friends and relations
 * and joined the chat room, so each test begins from the same server state. Most tests click
 * through UI paths built from W and Rows. They read back the rendered text, the module's state, or
 * the player record kept by GameServer. Toasts collects the TopTip lines the game logs, which is
 * how refusals and confirmations are checked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class FriendsTests
{
	/// <summary>
	/// W is the friends window root; Rows holds its list rows, addressed by index.
	/// </summary>
	const string W = "UI_MyFriends(Clone)/", Rows = W + "spins/vlist/m_Content/";

	static TestGame Start()
	{
		// Any instance left by an earlier test is logged out first. Then, on each of the four
		// types, every private static field typed as that same class is set to null. The new game
		// therefore builds fresh singletons.
		object module = typeof(MyFriendsModule).GetField("module", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
		if (module != null)
			typeof(MyFriendsModule).GetMethod("OnGameLogout", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(module, new object[] { null });
		foreach (Type t in new[] { typeof(MyFriendsModule), typeof(UIMyFriends), typeof(YIM.IMAPI), typeof(FriendsController) })
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
				if (f.FieldType == t) f.SetValue(null, null);
		TestGame game = new TestGame();
		// Waits up to five seconds for the friends list, the relations and the chat room join,
		// then two more seconds.
		game.host.WaitUntil(() => MyFriendsModule.mInstance.friends != null && MyFriendsModule.mInstance.relations != null && MyFriendsModule.mInstance.chatJoinRoomSucc, 5f);
		game.Do("wait 2");
		return game;
	}

	static List<string> Toasts()
	{
		List<string> toasts = new List<string>();
		// Keeps the text after the 8-character "TopTip: " prefix of each toast logged from this
		// point on.
		Application.logMessageReceived += (text, stack, type) => { if (text.StartsWith("TopTip: ")) toasts.Add(text.Substring(8)); };
		return toasts;
	}

	static void Do(TestGame game, params string[] commands)
	{
		foreach (string c in commands)
			game.Do(c);
	}

	static void OpenFriends(TestGame game)
	{
		Do(game, "click UI_Menu/Foot/Button", "wait 1", "click UI_Menu/Container/Items/FreeSpins", "wait 1");
	}

	[Fact]
	public void FreeSpinsRowsClaimSendDisposeAllAndSearch()
	{
		using (TestGame game = Start())
		{
			OpenFriends(game);
			string rows = game.Do("show " + Rows.TrimEnd('/'));
			Assert.Contains("\"Free Spins\"", rows);
			// Splitting on the invite button's text and subtracting one counts three invite rows.
			Assert.Equal(3, rows.Split("invite [button]").Length - 1);
			Assert.Contains("hook", game.Do("show " + Rows + "3"));
			Assert.Contains("send", game.Do("show " + Rows + "2"));
			// Claims from rows 1 and 2. Energy rises only from 30 to 31, the server records
			// statuses 6 and 1 for the first two friends, and row 2 then shows socket where it
			// showed send.
			Do(game, "click " + Rows + "1/prefabFriend(Clone)/get", "wait 1", "click " + Rows + "2/prefabFriend(Clone)/get", "wait 1");
			Assert.Equal(31, Global.wheelData.energy);
			Assert.Equal(6, GameServer.GetInt(game.Player["friends"][0], "status"));
			Assert.Equal(1, GameServer.GetInt(game.Player["friends"][1], "status"));
			Assert.Contains("socket", game.Do("show " + Rows + "2"));
			// Send-all raises the server's free count to 2 and energy to 32.
			Do(game, "click " + W + "despose/disposeAll", "wait 1");
			Assert.Equal(2, GameServer.GetInt(game.Player, "free"));
			Assert.Equal(32, Global.wheelData.energy);
			// After the last query, b, Bob stays and Anna is gone.
			Do(game, "click " + W + "despose/search", "type " + W + "spins/searchFriend a", "wait 1", "type " + W + "spins/searchFriend b", "wait 1");
			rows = game.Do("show " + Rows.TrimEnd('/'));
			Assert.Contains("Bob", rows);
			Assert.DoesNotContain("Anna", rows);
			Do(game, "click " + W + "bg/close", "wait 1");
			Assert.False(UIMyFriends.active);
		}
	}

	[Fact]
	public void ClaimIsRefusedAtFullEnergy()
	{
		using (TestGame game = Start())
		{
			List<string> toasts = Toasts();
			// At full energy, both a single claim and send-all are refused with the same toast,
			// and the server's free count stays at 1.
			Global.wheelData.energy = Global.wheelData.maxEnergy;
			OpenFriends(game);
			Do(game, "click " + Rows + "1/prefabFriend(Clone)/get", "click " + W + "despose/disposeAll", "wait 1");
			Assert.Equal(2, toasts.FindAll(t => t == "Your spins are full.").Count);
			Assert.Equal(1, GameServer.GetInt(game.Player, "free"));
		}
	}

	[Fact]
	public void RequestsAcceptAddIgnoreAndDeleteThroughTheMenu()
	{
		using (TestGame game = Start())
		{
			string add = W + "newFriends/";
			OpenFriends(game);
			Do(game, "click " + W + "despose/disposeAll", "wait 1");
			List<string> toasts = Toasts();
			Do(game, "click " + W + "spins/addFriend", "wait 1", "click " + add + "vlist/m_Content/0/prefabRelationItem(Clone)/btn", "wait 1");
			Assert.Contains("accept", game.Do("show " + add + "vlist/m_Content/0"));
			// Five add attempts: a new uid, the same uid again, a current friend (10003), another
			// too soon after, and 99999, whose toast text is not checked.
			foreach (string uid in new[] { "10007", "10007", "10003", "10008", "99999" })
				Do(game, "type " + add + "inviteInput " + uid, "click " + add + "add", "wait 0.5");
			Assert.Equal(new[] { "Friend request sent!", "The friend request was already sent.", "You are already friends.",
				"Please wait before sending another friend request." }, toasts.GetRange(0, 4).ToArray());
			Assert.Equal(5, toasts.Count);
			// Ignore-all with its confirmation leaves no unmanaged relation and one request in the
			// player record.
			Do(game, "click " + add + "ignoreAll", "wait 1", "click " + W + "ignore/ok", "wait 1");
			Assert.Equal(0, MyFriendsModule.mInstance.relationNotManaged);
			Assert.Single(game.Player["requests"].AsArray());
			Do(game, "click " + W + "title/back", "wait 1", "click " + Rows + "2/prefabFriend(Clone)/head", "wait 1", "click " + W + "moreOption/button", "wait 1");
			// The delete dialog may be a spawned prefabDelete(Clone) or the window's own
			// prefabDelete child, so the path follows whichever is active.
			string dialog = game.host.Find("prefabDelete(Clone)") != null && game.host.Find("prefabDelete(Clone)").activeInHierarchy ? "prefabDelete(Clone)/" : W + "prefabDelete/";
			Do(game, "click " + dialog + "ok", "wait 1");
			Assert.False(MyFriendsModule.mInstance.IsInList(10003));
			Assert.DoesNotContain("Bob", game.Do("show " + Rows.TrimEnd('/')));
			// A second send-all sends only to the friend accepted since the first.
			Do(game, "click " + W + "despose/disposeAll", "wait 1");
			Assert.False(MyFriendsModule.mInstance.friends[10005].canSend);
		}
	}

	[Fact]
	public void PrivateChatBothWaysIsSavedOnLogoutAndReadBack()
	{
		using (TestGame game = Start())
		{
			OpenFriends(game);
			// Sends hello to friend 10002 and has the chat stub deliver hi back from 10002.
			Do(game, "click " + Rows + "1/prefabFriend(Clone)/chat", "type " + W + "foot4Chat/chatInput hello", "click " + W + "foot4Chat/enter", "wait 0.5",
				"run YIM.IMAPI.Receive 10002 hi", "wait 1");
			string chat = game.Do("show " + W + "chatContent/vlist/m_Content");
			Assert.Contains("\"hello\"", chat);
			Assert.Contains("\"hi\"", chat);
			PersonalChatRecord record = MyFriendsModule.mInstance.chatRecords[0];
			Assert.Equal(YIM.ErrorCode.Success, record.msgs[0].status);
			Assert.True(record.msgs[0].recordTime > 0);
			Do(game, "click " + W + "title/back", "click " + W + "tab/buttons/chats", "wait 1");
			Assert.Contains("msg: \"hi\"", game.Do("show " + W + "privateChatList"));
			// Logout makes the module log in to chat again and reload the history saved for this
			// uid. That history must hold the one conversation, ending in hi.
			EventCenter.Invoke("Logout");
			Assert.True(game.host.WaitUntil(() => MyFriendsModule.mInstance.chatLoginSucc && MyFriendsModule.mInstance.chatRecords.Count == 1, 10f));
			Assert.Equal("hi", MyFriendsModule.mInstance.GetLastPersonalMsg(10002).msg);
		}
	}

	[Fact]
	public void ChatGoesOnAfterAnAudioMessageAndASendStatusBeforeTheRoomIsJoined()
	{
		using (TestGame game = Start())
		{
			MyFriendsModule m = MyFriendsModule.mInstance;
			// With global cleared, a send status for the unknown id 99 arrives, followed by a peer
			// message of the base type with no text. A later text message must still be recorded.
			m.global = null;
			m.OnSendMessageStatus(99, YIM.ErrorCode.Success);
			m.OnRecvMessage(new YIM.MessageInfoBase { ChatType = YIM.ChatType.ChatTypePeerToPeer, SenderID = 10002 });
			Do(game, "wait 0.5", "run YIM.IMAPI.Receive 10002 hi", "wait 1");
			Assert.Equal("hi", m.GetLastPersonalMsg(10002).msg);
		}
	}

	[Fact]
	public void AChatLoginOrJoinFailedWhileLoadingIsNotTakenForSuccess()
	{
		using (TestGame game = Start())
		{
			MyFriendsModule m = MyFriendsModule.mInstance;
			// Failure codes arriving during Loading must leave both success flags false, even
			// after two seconds.
			Global.gameStatus = GameStatus.Loading;
			m.OnLogout();
			m.OnLogin(YIM.ErrorCode.NotLogin, 10001);
			m.OnJoinRoomResponse(YIM.ErrorCode.NotLogin, YIM.GroupEvent.Join, 1001);
			Do(game, "wait 2");
			Assert.False(m.chatLoginSucc);
			Assert.False(m.chatJoinRoomSucc);
		}
	}

	[Fact]
	public void AnUnreadableChatHistoryIsLeftClosed()
	{
		using (TestGame game = Start())
		{
			// The history file for this uid is overwritten with text that is not a history, before
			// logout reloads it.
			string path = Application.persistentDataPath + "/" + Global.userData.uid + ".data";
			System.IO.File.WriteAllText(path, "not a chat history");
			EventCenter.Invoke("Logout");
			Assert.True(game.host.WaitUntil(() => MyFriendsModule.mInstance.chatLoginSucc, 10f));
			Assert.Empty(MyFriendsModule.mInstance.chatRecords);
			// Opening the file with FileShare.None throws if the module still holds it open, so
			// this checks that the handle was released.
			new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None).Dispose();
		}
	}

	[Fact]
	public void SendAllMarksOnlyTheFriendsItSentTo()
	{
		using (TestGame game = Start())
		{
			MyFriendsModule m = MyFriendsModule.mInstance;
			BindingFlags f = BindingFlags.Instance | BindingFlags.NonPublic;
			// Drives the private send-all steps by reflection. A failed spin send leaves isFBSucc
			// false, and a failed Tencent callback still sets isSendComplete.
			typeof(MyFriendsModule).GetMethod("OnSendSpins", f).Invoke(m, new object[] { false });
			Assert.False((bool)typeof(MyFriendsModule).GetField("isFBSucc", f).GetValue(m));
			typeof(MyFriendsModule).GetMethod("OnSendAllSpinsSTencentCallBack", f).Invoke(m, new object[] { false });
			Assert.True((bool)typeof(MyFriendsModule).GetField("isSendComplete", f).GetValue(m));
			// With puid set to "10003", RequestSendAll marks only friend 10003 as no longer
			// sendable, while 10002 keeps canSend.
			typeof(MyFriendsModule).GetField("puid", f).SetValue(m, "10003");
			CoroutineProxy.Start((IEnumerator)typeof(MyFriendsModule).GetMethod("RequestSendAll", f).Invoke(m, null));
			Do(game, "wait 1");
			Assert.False(m.friends[10003].canSend);
			Assert.True(m.friends[10002].canSend);
		}
	}

	[Fact]
	public void WorldChatSpendsSpeakersThenOffersToBuyAndTheTickerOpensIt()
	{
		using (TestGame game = Start())
		{
			Do(game, "click ActivityCenter/chat/Button", "wait 1", "click " + W + "tab/buttons/world");
			// The free spins panels are off (their canvases): world chat shows only its own.
			Assert.DoesNotContain("disposeAll", game.Do("show UI_MyFriends(Clone)"));
			// Each world message spends a speaker. With none left, the fourth message is not sent,
			// so "three" is the last global message and the quick-buy offer opens.
			foreach (string text in new[] { "123", "two", "three", "four" })
				Do(game, "type " + W + "foot4Chat/chatInput " + text, "click " + W + "foot4Chat/enter", "wait 0.5");
			Assert.Equal("three", MyFriendsModule.mInstance.GetlastGlobalMsg().msg);
			Assert.Contains("\"123\"", game.Do("show " + W + "chatContent/vlist/m_Content"));
			Assert.Equal(0, GameServer.GetInt(game.Player, "speaker"));
			Assert.Contains("QuickBuyProp", game.Do("show"));
			// After the window closes, Finn's room message shows on the ticker with a [World]
			// prefix.
			Do(game, "key Escape", "key Escape", "click " + W + "bg/close", "wait 1", "run YIM.IMAPI.ReceiveRoom 10007 Finn ahoy", "wait 1");
			Assert.Contains("\"[World]Finn: ahoy\"", game.Do("show UI_ChatTip(Clone)"));
			Do(game, "click UI_ChatTip(Clone)/tip/panel", "wait 1");
			Assert.Equal(UIMyFriends.showType.globalChat, UIMyFriends.showingPanel);
			List<string> toasts = Toasts();
			// Row 3 is Finn's message. Its head opens the options, whose button sends a friend
			// request.
			Do(game, "click " + W + "chatContent/vlist/m_Content/3/prefabChatOthers(Clone)/head", "wait 1", "click " + W + "moreOption/button", "wait 1");
			Assert.Equal(new[] { "Friend request sent!" }, toasts.ToArray());
			// Turning the chat switcher off in Settings stops the ticker: canShow is false and the
			// next room message is not shown.
			Do(game, "click " + W + "bg/close", "wait 1", "click UI_Menu/Foot/Button", "wait 1", "click UI_Menu/Container/Items/Settings", "wait 1", "click chatSwitcher", "wait 3",
				"run YIM.IMAPI.ReceiveRoom 10007 Finn again", "wait 1");
			Assert.False(UIChatTip.canShow);
			Assert.DoesNotContain("again", game.Do("show UI_ChatTip(Clone)"));
		}
	}

	[Fact]
	public void InvitesTencentRewardFacebookListAndNothingLeft()
	{
		using (TestGame game = Start())
		{
			// Waits until the invite reward is available. One QQ invite then gives a reward of 5,
			// taking energy from 30 to 35.
			game.host.WaitUntil(() => FriendsController.GetInstance().CanGetReward, 3f);
			Do(game, "click UI_Menu/Foot/Button", "wait 1", "click UI_Menu/Container/Items/Invite", "wait 1", "click UI_Friends_InviteTencent/qqButton", "wait 1");
			Assert.Equal(1, FriendsController.GetInstance().InviteFriendsNum);
			Assert.Equal(5, FriendsController.GetInstance().GetRewardNum);
			Assert.Equal(35, Global.wheelData.energy);
			List<string> logs = new List<string>();
			Application.LogCallback log = (text, stack, type) => logs.Add(text);
			Application.logMessageReceived += log;
			// Picks row 1, cell 1 of the Facebook invite list. The invite is seen only as the
			// logged FB.AppRequest line to fb-11.
			Do(game, "click UI_Friends_InviteTencent/close", "wait 1", "run UIFriendsInviteList.Show", "wait 2",
				"click UI_Friends_InviteList/virtualList/m_Content/1/1", "click UI_Friends_InviteList/Container/Wrapper/invite", "wait 1");
			Application.logMessageReceived -= log;
			Assert.Contains("FB.AppRequest " + Language.GetText("FB.request.Invite") + " to fb-11", logs);
			Do(game, "run UINoFriendsToInvite.Show", "wait 1");
			Assert.Contains("close [button]", game.Do("show UI_friends_NoFriendsToInvite"));
			Do(game, "click UI_friends_NoFriendsToInvite/close", "wait 1");
			Assert.StartsWith("not found", game.Do("show UI_friends_NoFriendsToInvite"));
		}
	}

	[Fact]
	public void RecallTwoFriendsClaimABoxAndReadTheTips()
	{
		using (TestGame game = Start())
		{
			Do(game, "click ActivityCenter/callBack/Button", "wait 2", "click UI_RecallFriends/virtualList/m_Content/2/2");
			// A cancelled platform dialog recalls nobody; the next try does.
			Msdk.WGPlatform.NextShareResult = 1001;
			Do(game, "click UI_RecallFriends/recall", "wait 2");
			Assert.Equal(0, GameServer.GetInt(game.Player["recall"], "recalled"));
			Do(game, "click UI_RecallFriends/recall", "wait 2");
			string rows = game.Do("show UI_RecallFriends/virtualList/m_Content");
			Assert.Contains("Jon", rows);
			Assert.DoesNotContain("Hank", rows);
			Assert.Equal(2, GameServer.GetInt(game.Player["recall"], "recalled"));
			Do(game, "click UI_RecallFriends/giftBoxs/1", "wait 1", "click UI_RecallFriends/giftBoxs/2", "wait 1");
			Assert.Contains("content: \"10 Diamonds\"", game.Do("show UI_RecallFriends/giftBoxs"));
			Do(game, "click UI_RecallFriends/tips", "wait 1");
			Assert.Equal(125, Global.userData.diamond);
			Assert.Contains("You can call back up to 10 friends.", game.Do("show UI_RecallDetail(Clone)"));
		}
	}

	[Fact]
	public void RecallSendsBatchesOfFiftyAndMatchesUidsExactly()
	{
		using (TestGame game = Start())
		{
			RecallFriendsData data = UIRecallFriends.friendsData;
			game.host.WaitUntil(() => RecallFriendsData.data != null, 3f);
			// Neither 12 nor 124 equals 123, so matching is exact and 123 stays among the friends
			// not recalled.
			data.UpdateData(new ArrayList { "12", "124" });
			Assert.Equal(1, data.notRecallCount);
			Assert.Equal("123", (string)((Hashtable)RecallFriendsData.data.friendsList[0])["uid"]);
			// Joining 51 empty strings gives fifty commas and 51 uids, one over the batch limit of
			// fifty, and the server answers ret -2.
			Assert.Equal(-2, GameServer.GetInt(game.host.server.Handle(new GameServer.Request { Path = "recall/send", Form = { ["token"] = HTTP.token, ["uids"] = string.Join(",", new string[51]) } }), "ret"));
		}
	}

	[Fact]
	public void MessageCentreClaimReportDetailsAndBadge()
	{
		using (TestGame game = Start())
		{
			Do(game, "click UI_Menu/Foot/Button", "wait 1");
			// The badge starts at 3 and drops to 1 once msg1 and msg4 are cleared.
			Assert.Contains("\"3\"", game.Do("show UI_Menu/Container/Items/News/Notice"));
			Do(game, "click UI_Menu/Container/Items/News", "wait 1", "click UI_Message/content/msg1/Item/RbgBtn", "wait 1",
				"click UI_Message/content/msg5/Item/Arrow", "wait 1", "click UI_Message/content/msg4/Item/askButton", "wait 1");
			// Claiming msg1 raises the server's diamonds to 123. Expanding msg5 shows the
			// wanted-order report among the rows.
			Assert.Equal(123, GameServer.GetInt(game.Player, "diamond"));
			Assert.Equal(1, UIMessage.model.SystemRewardCount);
			string rows = game.Do("show UI_Message/content");
			Assert.DoesNotContain("msg1", rows);
			Assert.DoesNotContain("msg4", rows);
			Assert.Contains("Carla was attacked by your wanted order!", rows);
			Do(game, "key Escape", "wait 1");
			Assert.Contains("\"1\"", game.Do("show UI_Menu/Container/Items/News/Notice"));
		}
	}

	[Fact]
	public void PrivateChatShowsAMessageFromASenderNoLongerAFriend()
	{
		using (TestGame game = Start())
		{
			OpenFriends(game);
			Do(game, "click " + Rows + "1/prefabFriend(Clone)/chat", "run YIM.IMAPI.Receive 10002 hi", "wait 1", "click " + W + "title/back");
			// Anna leaves the friends list in the frame her chat opens, before its rows are filled.
			game.host.Find(W.TrimEnd('/')).GetComponent<UIMyFriends>().ShowPrivateChat(10002);
			MyFriendsModule.mInstance.friends.Remove(10002);
			Do(game, "wait 1");
			string chat = game.Do("show " + W + "chatContent/vlist/m_Content");
			Assert.Contains("\"hi\"", chat);
			// The row still shows the sender's name from the friend record taken when the chat
			// opened, though the friend has since been removed.
			Assert.Contains("\"Anna\"", chat);
		}
	}

	[Fact]
	public void ChatTickerTakesCameraMovesWithoutAChatButton()
	{
		using (TestGame game = new TestGame(waitForPlaying: false))
		{
			// Removing the chat activity before sign-in boots a game with no chat button. Moving
			// the camera to the map must then not make a CameraStatus handler fail.
			game.host.server.State["activities"].AsObject().Remove("chat");
			Assert.True(game.host.WaitUntil(() => Global.gameStatus == GameStatus.Playing, 10f));
			Do(game, "wait 2", "click UI_Menu/Foot/Button", "wait 1", "click UI_Menu/Container/Items/Map", "wait 3");
			Assert.Equal(CameraStatus.Map, Global.camera.status);
			Assert.DoesNotContain("EventCenter: a handler of \"CameraStatus\" failed.", game.log);
		}
	}

	[Fact]
	public void InvitePanelsRunTheirCloseCallbacks()
	{
		using (TestGame game = Start())
		{
			// Each panel's close button must call the callback passed to Show exactly once.
			int closed = 0;
			UIFriendsTencent.Show(() => closed++);
			Do(game, "wait 1", "click UI_Friends_InviteTencent/close", "wait 1");
			UINoFriendsToInvite.Show(() => closed++);
			Do(game, "wait 1", "click UI_friends_NoFriendsToInvite/close", "wait 1");
			Assert.Equal(2, closed);
		}
	}

	[Fact]
	public void MessageItemsResetAndReusedWithoutSubMessages()
	{
		using (TestGame game = Start())
		{
			Do(game, "click UI_Menu/Foot/Button", "wait 1", "click UI_Menu/Container/Items/News", "wait 1");
			UIMessageItem plain = game.host.Find("UI_Message/content/msg2/Item").GetComponent<UIMessageItem>();
			plain.Reset();
			// Reset on a message with no sub-messages sets its layout height to 124.
			Assert.Equal(124f, plain.transform.parent.GetComponent<UnityEngine.UI.LayoutElement>().preferredHeight);
			UIMessageItem item = game.host.Find("UI_Message/content/msg5/Item").GetComponent<UIMessageItem>();
			// Reuses msg5's item for a type-6 message with no sub-messages. Its arrow leaves the
			// spinner closed and no ArrowUp appears.
			item.SetData(Utils.Hash("type", 6, "title", "News", "name", "", "time", "15:00", "msg", "Hello", "wanted", 0, "uid", 0, "head", "head/1"));
			Do(game, "click UI_Message/content/msg5/Item/Arrow", "wait 1");
			Assert.Equal(UIMessageItem.SpinnerStatus.SpinnerClose, item.CurrentSpinnerStatus);
			Assert.DoesNotContain("ArrowUp", game.Do("show UI_Message/content/msg5"));
		}
	}

	[Fact]
	public void ChatTickerGoesOnWhenAFriendLeavesWithAMessageWaiting()
	{
		using (TestGame game = Start())
		{
			// A room message is waiting on the ticker when a private message from 10002 arrives
			// and 10002 is then deleted. The ticker must move past "ahoy" without a
			// KeyNotFoundException.
			Do(game, "run YIM.IMAPI.ReceiveRoom 10007 Finn ahoy");
			YIM.IMAPI.Receive(10002, "hi");
			Do(game, "wait 0.1");
			EventCenter.Invoke("FriendListChanged", LitJson.JsonMapper.ToObject("{\"action\":\"del\",\"uid\":10002}"));
			Do(game, "wait 3");
			Assert.DoesNotContain(game.log, line => line.StartsWith("KeyNotFoundException"));
			Assert.DoesNotContain("ahoy", game.Do("show UI_ChatTip(Clone)"));
		}
	}
}
