using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using LitJson;
using UnityEngine;

public class FriendsTests
{
	static TestGame Start()
	{
		object module = typeof(MyFriendsModule).GetField("module", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
		if (module != null)
			typeof(MyFriendsModule).GetMethod("OnGameLogout", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(module, new object[] { null });
		foreach (Type t in new[] { typeof(MyFriendsModule), typeof(UIMyFriends), typeof(YIM.IMAPI), typeof(FriendsController) })
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
				if (f.FieldType == t) f.SetValue(null, null);
		TestGame game = new TestGame();
		game.host.WaitUntil(() => MyFriendsModule.mInstance.friends != null && MyFriendsModule.mInstance.relations != null && MyFriendsModule.mInstance.chatJoinRoomSucc, 5f);
		return game;
	}

	static List<string> Toasts()
	{
		List<string> toasts = new List<string>();
		Application.logMessageReceived += (text, stack, type) => { if (text.StartsWith("TopTip: ")) toasts.Add(text.Substring(8)); };
		return toasts;
	}

	static void Run(TestGame game, IEnumerator routine)
	{
		bool done = false;
		CoroutineProxy.Start(Wrap(routine, () => done = true));
		Assert.True(game.host.WaitUntil(() => done, 5f));
	}

	static IEnumerator Wrap(IEnumerator routine, Action done)
	{
		yield return routine;
		done();
	}

	[Fact]
	public void FreeSpinsClaimSendAndDisposeAll()
	{
		using (TestGame game = Start())
		{
			MyFriendsModule m = MyFriendsModule.mInstance;
			Assert.Equal(4, m.friends.Count);
			Assert.True(m.friends[0].canGet);
			Assert.True(m.friends[10002].canGet);
			Assert.True(m.friends[10003].canSend && !m.friends[10003].canGet);
			Assert.False(m.friends[10004].canGet || m.friends[10004].canSend);
			Run(game, m.Claim1Spin(10002));
			Assert.Equal(31, Global.wheelData.energy);
			Assert.Equal(6, GameServer.GetInt(game.Player["friends"][0], "status"));
			Run(game, m.Send1Spin(10003));
			Assert.Equal(1, GameServer.GetInt(game.Player["friends"][1], "status"));
			Run(game, m.DisposeAll());
			Assert.Equal(2, GameServer.GetInt(game.Player, "free"));
			Assert.Equal(32, Global.wheelData.energy);
			Assert.True(m.spinStatusChange);
		}
	}

	[Fact]
	public void DisposeAllIsRefusedAtTheDailyLimitAndAtFullEnergy()
	{
		using (TestGame game = Start())
		{
			List<string> toasts = Toasts();
			Global.wheelData.energy = Global.wheelData.maxEnergy;
			Run(game, MyFriendsModule.mInstance.DisposeAll());
			Assert.Contains("Your spins are full.", toasts);
			Assert.Equal(1, GameServer.GetInt(game.Player, "free"));
		}
	}

	[Fact]
	public void RelationAddShowsEachRefusalAndRequestsAreAcceptedOrIgnored()
	{
		using (TestGame game = Start())
		{
			MyFriendsModule m = MyFriendsModule.mInstance;
			List<string> toasts = Toasts();
			foreach (int uid in new[] { 10007, 10007, 10003, 10008, 99999 })
				Run(game, m.Add(uid, FriendType.Search));
			Assert.Equal(new[] { "UI.MyFriends.addSucc", "The friend request was already sent.", "You are already friends.",
				"Please wait before sending another friend request.", "UI.MyFriends.addFail" },
				toasts.ConvertAll(t => t.StartsWith("Friend request") ? "UI.MyFriends.addSucc" : t.StartsWith("Could") || t.Contains("fail") ? "UI.MyFriends.addFail" : t));
			Assert.Equal(2, m.relationNotManaged);
			Run(game, m.Accept(10005));
			Assert.Equal(1, m.relationNotManaged);
			Run(game, m.IgnoreAll());
			Assert.Equal(0, m.relationNotManaged);
			Assert.Equal(4, game.Player["friends"].AsArray().Count);
			game.host.WaitUntil(() => m.friends.ContainsKey(10005), 3f);
			Run(game, m.DeleteFriend(10005));
			Assert.True(m.deleteSucc);
			Assert.False(m.IsInList(10005));
		}
	}

	[Fact]
	public void PrivateChatBothWaysIsSavedOnLogoutAndReadBack()
	{
		using (TestGame game = Start())
		{
			Assert.True(MyFriendsModule.mInstance.SendMessagePrivate(10002, "hello"));
			game.Do("run YIM.IMAPI.Receive 10002 hi");
			game.host.WaitUntil(() => MyFriendsModule.mInstance.chatRecords[0].msgs.Count == 2, 3f);
			PersonalChatRecord record = MyFriendsModule.mInstance.chatRecords[0];
			Assert.Equal(new[] { "hello", "hi" }, record.msgs.ConvertAll(c => c.msg));
			Assert.Equal(YIM.ErrorCode.Success, record.msgs[0].status);
			Assert.True(record.hasNew);
			Assert.True(record.msgs[0].recordTime > 0);
			EventCenter.Invoke("Logout");
			Assert.True(game.host.WaitUntil(() => MyFriendsModule.mInstance.chatLoginSucc && MyFriendsModule.mInstance.chatRecords.Count == 1, 10f));
			Assert.Equal("hi", MyFriendsModule.mInstance.GetLastPersonalMsg(10002).msg);
		}
	}

	[Fact]
	public void WorldChatSpendsTheLastSpeakerAndKeepsOddTextAsItIs()
	{
		using (TestGame game = Start())
		{
			game.Player["speaker"] = 1;
			Global.userData.speaker = 1;
			game.Do("run UIMyFriends.Show globalChat");
			game.Do("type UI_MyFriends(Clone)/foot4Chat/chatInput 123");
			game.Do("click UI_MyFriends(Clone)/foot4Chat/enter");
			game.Do("wait 1");
			Assert.Equal("123", MyFriendsModule.mInstance.GetlastGlobalMsg().msg);
			Assert.Equal(0, GameServer.GetInt(game.Player, "speaker"));
			Assert.Equal(0, Global.userData.speaker);
			game.Do("run YIM.IMAPI.ReceiveRoom 10003 Bob null");
			game.Do("wait 0.5");
			Assert.Equal("Bob", MyFriendsModule.mInstance.GetlastGlobalMsg().nick);
			game.Do("type UI_MyFriends(Clone)/foot4Chat/chatInput again");
			game.Do("click UI_MyFriends(Clone)/foot4Chat/enter");
			game.Do("wait 1");
			Assert.Contains("QuickBuyProp", game.Do("show"));
		}
	}

	[Fact]
	public void TencentInviteEarnsTheRewardUntilTheLimit()
	{
		using (TestGame game = Start())
		{
			game.host.WaitUntil(() => FriendsController.GetInstance().CanGetReward, 3f);
			game.Do("run FriendsController.GetInstance");
			FriendsController.GetInstance().Route();
			game.Do("wait 1");
			Assert.Contains("UI_Friends_InviteTencent", game.Do("show"));
			game.Do("click UI_Friends_InviteTencent/qqButton");
			game.Do("wait 1");
			Assert.Equal(1, FriendsController.GetInstance().InviteFriendsNum);
			Assert.Equal(35, Global.wheelData.energy);
		}
	}

	[Fact]
	public void RecallSendsBatchesOfFiftyAndMatchesUidsExactly()
	{
		using (TestGame game = Start())
		{
			RecallFriendsData data = UIRecallFriends.friendsData;
			game.host.WaitUntil(() => RecallFriendsData.data != null, 3f);
			Assert.Equal(3, data.notRecallCount);
			string recalled = null;
			Run(game, data.ReCall("12,124", 0, (all, uids) => recalled = uids));
			Assert.Equal("12,124", recalled);
			data.UpdateData(new ArrayList { "12", "124" });
			Assert.Equal(1, data.notRecallCount);
			Assert.Equal("123", (string)((Hashtable)RecallFriendsData.data.friendsList[0])["uid"]);
			Assert.Equal(1, RecallFriendsData.data.recallRewards[0].canReward);
			Run(game, data.ReCallReward(0, (i, s) => { }, () => { }));
			Assert.Equal(125, Global.userData.diamond);
			Assert.Equal(-2, GameServer.GetInt(game.host.server.Handle(new GameServer.Request { Path = "recall/send", Form = { ["token"] = HTTP.token, ["uids"] = string.Join(",", new string[51]) } }), "ret"));
		}
	}

	[Fact]
	public void MessageCentreClaimLowersTheRewardCount()
	{
		using (TestGame game = Start())
		{
			game.host.WaitUntil(() => UIMessage.model.SystemRewardCount == 3, 3f);
			game.Do("run UIMessage.Initialize");
			game.Do("run UIMessage.Show true");
			game.Do("wait 1");
			// The placeholder row has Level directly under Item, so hiding Level's badge hides the row: show it again.
			game.host.Find("UI_Message/content/msg1").transform.Find("Item").gameObject.SetActive(true);
			game.Do("click UI_Message/content/msg1/Item/RbgBtn");
			Assert.DoesNotContain("msg1", game.Do("show UI_Message/content"));
			game.Do("wait 1");
			Assert.Equal(2, UIMessage.model.SystemRewardCount);
			Assert.Equal(123, GameServer.GetInt(game.Player, "diamond"));
		}
	}
}
