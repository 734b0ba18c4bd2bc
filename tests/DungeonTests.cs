/*
 * Exercises the sea-monster dungeon from end to end: entering from a message or the activity
 * button, summoning, attacks and pushes from friends, joining and inviting, rules, rewards, the
 * guide, and the raw parsers. Most tests boot a game through Start and drive it with Do commands
 * such as run, click, wait and show. They then read results from DungeonData.dataBase, the
 * rendered UI text, or the fake server's state and log. The parser tests skip the game and feed
 * LitJson objects straight into Parse and ParseWebsocket.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using LitJson;
using UnityEngine;

public class DungeonTests
{
	/// <summary>
	/// Clears the static dataBase so that the one present after new DungeonData() starts empty
	/// rather than carrying an earlier test's boss.
	/// </summary>
	static TestGame Start()
	{
		DungeonData.dataBase = null;
		DungeonSceneManager.data = new DungeonData();
		return new TestGame();
	}

	/// <summary>
	/// Enters dungeon 0, opens the summon popup and confirms it. It then waits a second so the
	/// dungeon/create reply is applied before the test reads it.
	/// </summary>
	static TestGame Summoned()
	{
		TestGame game = Start();
		game.Do("run DungeonSceneManager.EnterDungeon 0");
		game.Do("run UIDungeonUseSummon.Init");
		game.Do("click UI_DungeonUseSummon(Clone)/Container/Enter");
		game.Do("wait 1");
		return game;
	}

	[Fact]
	public void MessageClaimEntersTheDungeonAndShowsTheOwnBossHpBar()
	{
		using (TestGame game = Start())
		{
			game.Do("wait 2");
			// A type-400 message from player 10002 is added to the player record before the
			// message centre is opened. Its id of 5 gives it the row msg5.
			game.Player["messages"] = JsonNode.Parse("[{\"id\":5,\"type\":400,\"name\":\"Marina\",\"time\":\"14:00\",\"msg\":\"Help!\",\"wanted\":0,\"uid\":10002,\"star\":0,\"head\":\"head/2\"}]");
			game.Do("click UI_Menu/Foot/Button");
			game.Do("wait 1");
			game.Do("click UI_Menu/Container/Items/News");
			game.Do("wait 2");
			// Claiming the message enters the dungeon. The values read next come from the server's
			// reply for the player's own boss, d10001.
			game.Do("click UI_Message/content/msg5/Item/RbgBtn");
			game.Do("wait 2");
			Assert.Equal("d10001", DungeonData.dataBase.id);
			Assert.Equal(10, DungeonData.dataBase.shellNum);
			Assert.Equal(1, DungeonData.dataBase.summonConsume);
			Assert.Equal(20000, DungeonData.dataBase.remainTime);
			Assert.Equal(100, DungeonData.dataBase.attackInfo.maxPerfect);
			string shown = game.Do("show UI_DungeonBattle(Clone)/hpManager");
			Assert.Contains("\"4200/5000\"", shown);
			// 4200 of 5000 hp is 0.84, shown as 84%.
			Assert.Contains("\"84%\"", shown);
		}
	}

	[Fact]
	public void SummonOpensTheBattleAndARefusedSummonKeepsThePopup()
	{
		using (TestGame game = Summoned())
		{
			Assert.Contains("dungeon/create", game.host.server.Log);
			Assert.StartsWith("d10001-", DungeonData.dataBase.joinId);
			// The summon costs summonConsume, which is 1 stone, leaving the player with none.
			Assert.Equal(0, GameServer.GetInt(game.Player, "summon"));
			Assert.True(UIDungeonBattle.mInstance.inBattle);
			Assert.Contains("\"5000/5000\"", game.Do("show UI_DungeonBattle(Clone)/hpManager"));
			Assert.Null(game.host.Find("UI_DungeonUseSummon(Clone)"));

			// A second summon with no stones left: the create request stores 2 as its result, the
			// popup stays open with its prompt, and the loading overlay is not left on.
			game.Do("run UIDungeonUseSummon.Init");
			game.Do("click UI_DungeonUseSummon(Clone)/Container/Enter");
			Assert.Equal(2, DungeonSceneManager.data.requestReturn[DungeonData.Classify.create]);
			Assert.Contains("Use 1 summon stones to call the Sea Monster?", game.Do("show UI_DungeonUseSummon(Clone)"));
			Assert.False(Global.loadingActive);
		}
	}

	[Fact]
	public void AttacksAndFriendsPushesLowerTheHp()
	{
		using (TestGame game = Summoned())
		{
			// Two shots of 300 and 250 cost one shell each. Hp becomes 5000 - 550 = 4450, shells
			// become 10 - 2 = 8, and the player's damage entry sums to 550.
			game.Do("run DungeonSceneManager.data.Request attack {\"hurt\":300,\"hurtType\":1}");
			game.Do("run DungeonSceneManager.data.Request attack {\"hurt\":250,\"hurtType\":2}");
			Assert.Equal(4450, DungeonData.dataBase.joinRemainHp);
			Assert.Equal(8, DungeonData.dataBase.shellNum);
			Assert.Equal(550, DungeonData.dataBase.damageList[0].damage);
			Assert.Contains("\"4450/5000\"", game.Do("show UI_DungeonBattle(Clone)/hpManager"));

			List<object> attacks = new List<object>();
			EventCenter.AddListener("DungeonFriendAttack", attacks.Add);
			string id = DungeonData.dataBase.joinId;
			// A friend's push for the joined boss. Its ramain_hp key, with that spelling, sets hp
			// to 3850. Its damage of 600 is raised as DungeonFriendAttack and shown as -600.
			game.Do("run DungeonSceneManager.data.ParseWebsocket {\"type\":\"attack\",\"dungeon_id\":\"" + id + "\",\"ramain_hp\":3850,\"damage\":600,\"uid\":\"10002\",\"name\":\"Marina\"}");
			Assert.Equal(3850, DungeonData.dataBase.joinRemainHp);
			Assert.Equal(new object[] { 600 }, attacks);
			// The friend now heads the damage list, with 600 against the player's 550.
			Assert.Equal("Marina", DungeonData.dataBase.damageList[0].name);
			Assert.Contains("\"-600\"", game.Do("show UI_DungeonBattle(Clone)/friendDamage"));

			// An over push records the rank and the reward for the result screen.
			game.Do("run DungeonSceneManager.data.ParseWebsocket {\"type\":\"over\",\"dungeon_id\":\"" + id + "\",\"rank\":2,\"status\":1,\"damage\":550,\"reward\":{\"money\":1000}}");
			Assert.Equal(2, DungeonData.dataBase.DungeonRewardPush.myRank);
			Assert.Equal(1000, (int)DungeonData.dataBase.DungeonRewardPush.rewardJson["money"]);
		}
	}

	[Fact]
	public void JoinFriendsBossesInviteAndDetail()
	{
		using (TestGame game = Start())
		{
			game.Do("run DungeonSceneManager.data.Request friendsScheduleInfo");
			DungeonFriendsInfo friend = DungeonData.dataBase.friendsInfo[0];
			Assert.Single(DungeonData.dataBase.friendsInfo);
			Assert.Equal("d10002", friend.id);
			Assert.Equal(50, friend.percent);

			// Joining a friend's boss switches joinId, hp and the damage list to that boss.
			game.Do("run DungeonSceneManager.data.Request join {\"id\":\"d10002\"}");
			Assert.Equal("d10002", DungeonData.dataBase.joinId);
			Assert.Equal(3000, DungeonData.dataBase.joinRemainHp);
			Assert.Equal(2, DungeonData.dataBase.damageList.Count);

			game.Do("run DungeonSceneManager.data.Request inviteList");
			Assert.Equal("qq-10003", DungeonData.dataBase.friendsInviteInfo[1].siteuid);
			// Invited uids are stored on the player's own boss, d10001, in the fake server's
			// state, as a JSON array of strings.
			game.Do("run DungeonSceneManager.data.Request inviteFriend {\"list\":\"10002,10003\",\"all\":\"\"}");
			Assert.Equal("[\"10002\",\"10003\"]", game.host.server.State["dungeon"]["bosses"]["d10001"]["invited"].ToJsonString());

			DungeonData.dataBase.damageList.Clear();
			// Detail refills the damage list for d10002 after it was cleared, so the names come
			// from that reply.
			game.Do("run DungeonSceneManager.data.Request detail {\"id\":\"d10002\"}");
			Assert.Equal("Bo", DungeonData.dataBase.damageList[1].name);
			// A hit of 3000 equals the 3000 hp left on d10002. The boss falls and a QQ game
			// message goes out to friend qq-10002, which is checked in the game log.
			game.Do("run DungeonSceneManager.data.Request attack {\"hurt\":3000,\"hurtType\":1}");
			Assert.Contains(game.log, l => l.StartsWith("MSDK: WGSendToQQGameFriend to qq-10002: The Sea Monster is defeated! / We defeated"));
		}
	}

	[Fact]
	public void RulesFillThePlaceholdersAndRefreshTheTimedRowsWithTheirOwnText()
	{
		using (TestGame game = Start())
		{
			game.Do("run DungeonSceneManager.EnterDungeon 0");
			game.Do("run UIDungeonRules.Init");
			string shown = game.Do("show UI_DungeonRules(Clone)/list");
			Assert.Contains("Use 1 summon stones to call the Sea Monster to your island.", shown);
			Assert.Contains("You get 10 free cannon shells", shown);
			Assert.Contains("leaves after 24 hours", shown);
			// A remainTime of 20000 s is 5 h 33 min 20 s, so the first render shows 05:33:20 or
			// just under.
			Assert.Contains("Time remaining: 05:33:", shown);
			game.Do("wait 2");
			shown = game.Do("show UI_DungeonRules(Clone)/list");
			// After two seconds the timed rows are redrawn in place. There is still one "Time
			// remaining" row, the battle-end row keeps its own sentence, and the countdown has
			// moved past 05:33:20.
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(shown, "Time remaining"));
			Assert.Contains("when the battle ends, in 05:33:", shown);
			Assert.DoesNotContain("05:33:20", shown);
		}
	}

	[Fact]
	public void RewardListShowsTheRowsAndClaimingRecordsTheDailyTask()
	{
		using (TestGame game = Start())
		{
			// Loads the reward rows before the list window is built from them.
			game.Do("run DungeonSceneManager.data.Request rewardList");
			game.Do("run UIDungeonRewardList.Init");
			Assert.Contains("\"Marina defeated the Sea Monster and got 500 Coins.\"", game.Do("show UI_DungeonRewardList(Clone)/listBox/list"));

			List<object> records = new List<object>();
			EventCenter.AddListener("DailyTaskRecord", records.Add);
			// Claiming d9001 raises DailyTaskRecord with id "dungeon" and adds its 500 coins to
			// 50000. The reward is then gone from the next rewardList.
			game.Do("run DungeonSceneManager.data.Request getreward {\"id\":\"d9001\"}");
			Assert.Equal("dungeon", ((Hashtable)records[0])["id"]);
			Assert.Equal(50500, GameServer.GetLong(game.Player, "money"));
			game.Do("run DungeonSceneManager.data.Request rewardList");
			Assert.Empty(DungeonData.dataBase.rewardInfo);
		}
	}

	[Fact]
	public void ActivityButtonShowsTheUnlockNoticeBelowTheIslandThenEntersTheDungeon()
	{
		using (TestGame game = Start())
		{
			game.Do("wait 2");
			game.Do("click ActivityCenter/dungeon/Button");
			game.Do("wait 1");
			// Before the island id is set to 4, the button shows the unlock notice instead of
			// entering.
			Assert.Contains("The dungeon opens at island 4.", game.Do("show UI_DungeonUnlock(Clone)"));
			game.Do("key Escape");
			game.Do("wait 1");
			Assert.Null(game.host.Find("UI_DungeonUnlock(Clone)"));

			// At island 4 the same button enters the dungeon and shows the player's own boss at
			// 4200/5000.
			Global.islandData.islandId = 4;
			game.Do("click ActivityCenter/dungeon/Button");
			game.Do("wait 2");
			Assert.Contains("\"4200/5000\"", game.Do("show UI_DungeonBattle(Clone)/hpManager"));
		}
	}

	[Fact]
	public void GuideShowsTheBubblesThenTheFingerUntilAClick()
	{
		using (TestGame game = Start())
		{
			game.Do("run DungeonSceneManager.EnterDungeon 0");
			game.Do("run DungeonGuide.Init");
			game.Do("run DungeonGuide.guide.Show");
			Assert.Contains("Use a summon stone to call the Sea Monster!", game.Do("show DungeonGuide(Clone)"));
			Assert.True(DungeonGuide.guide.summonGuide.activeSelf);
			// After three seconds a tap dismisses the summon bubble and brings the shoot bubble.
			// Five seconds later the shoot bubble is gone and the pointing finger shows, and the
			// next tap hides the finger.
			game.Do("wait 3");
			game.Do("tap 10 10");
			Assert.False(DungeonGuide.guide.summonGuide.activeSelf);
			Assert.True(DungeonGuide.guide.shootGuide.activeSelf);
			game.Do("wait 5");
			Assert.False(DungeonGuide.guide.shootGuide.activeSelf);
			Assert.True(DungeonGuide.guide.click.gameObject.activeSelf);
			game.Do("tap 10 10");
			Assert.False(DungeonGuide.guide.click.gameObject.activeSelf);
		}
	}

	[Fact]
	public void EntranceParsingKeepsDefaultsForMissingFields()
	{
		DungeonData.dataBase = null;
		DungeonData data = new DungeonData();
		// A reply with only my_dungeon and hp leaves every other field at its default: 0 time
		// left, 0 max attacks and no reward push id.
		data.Parse(DungeonData.Classify.entrance, JsonMapper.ToObject("{\"ret\":0,\"data\":{\"my_dungeon\":\"d1\",\"hp\":900}}"));
		Assert.Equal("d1", DungeonData.dataBase.id);
		Assert.Equal(900, DungeonData.dataBase.totalHp);
		Assert.Equal(0, DungeonData.dataBase.remainTime);
		Assert.Equal(0, DungeonData.dataBase.attackInfo.max);
		Assert.Null(DungeonData.dataBase.DungeonRewardPush.Id);

		// With dungeon_info present, the same hp of 900 yields a totalHp of 4500, and rank 3 goes
		// into DungeonRewardPush.
		data.Parse(DungeonData.Classify.entrance, JsonMapper.ToObject("{\"ret\":0,\"data\":{\"hp\":900,\"dungeon_info\":{\"dungeon_id\":\"d1\",\"rank\":3}}}"));
		Assert.Equal(4500, DungeonData.dataBase.totalHp);
		Assert.Equal(3, DungeonData.dataBase.DungeonRewardPush.myRank);
	}

	[Fact]
	public void AttackPayloadIsEncodedWithTheDigitTableAndSignedWithTheSalt()
	{
		// "1" + "0300" + "02" + "1700000000" with 0->3 1->4 2->6 3->9 4->7 5->2 6->1 7->0 8->5 9->8.
		Assert.Equal(new[] { 300, 2 }, GameServer.DecodeAttack("4393336" + "4033333333"));
		using (TestGame game = Summoned())
		{
			// The client's own attack: 5000 - 1234 = 3766.
			game.Do("run DungeonSceneManager.data.Request attack {\"hurt\":1234,\"hurtType\":2}");
			Assert.Equal(3766, DungeonData.dataBase.joinRemainHp);

			string id = DungeonData.dataBase.joinId, payload = "4393336" + "4033333333";
			GameServer.Request bad = new GameServer.Request { Path = "dungeon/attack" };
			GameServer.Request good = new GameServer.Request { Path = "dungeon/attack" };
			foreach (GameServer.Request r in new[] { bad, good })
			{
				// Each request gets a fresh session token, the same dungeon id and the same
				// payload. Only the salt in the MD5 sign differs.
				r.Form["token"] = game.host.server.NewSession("10001");
				r.Form["dungeon_id"] = id;
				r.Form["data"] = payload;
				r.Form["sign"] = GameServer.Md5Hex(payload + id + (r == bad ? "another salt" : "SIGN_SALT_PLACEHOLDER"));
			}
			// A sign made with another salt is answered with ret 3 and deals no damage. The good
			// request then takes only its own 300 from 3766, leaving 3466.
			Assert.Equal(3, GameServer.GetInt(game.host.server.Handle(bad), "ret"));
			Assert.Equal(3466, GameServer.GetInt(game.host.server.Handle(good)["data"], "remain_hp"));
		}
	}

	[Fact]
	public void StaleAttackRepliesAndPushesForAnotherBossAreIgnored()
	{
		DungeonData.dataBase = null;
		DungeonData data = new DungeonData();
		DungeonData.dataBase.joinId = "d1";
		DungeonData.dataBase.joinRemainHp = 1000;
		// This reply's remain_hp of 1200 is above the 1000 already known. Hp, total hp and the
		// damage list all stay as they were.
		data.Parse(DungeonData.Classify.attack, JsonMapper.ToObject("{\"ret\":0,\"data\":{\"hp\":5000,\"remain_hp\":1200,\"attack_num\":10,\"player_list\":[{\"uid\":\"1\",\"damage\":5}]}}"));
		Assert.Equal(1000, DungeonData.dataBase.joinRemainHp);
		Assert.Equal(0, DungeonData.dataBase.joinTotalHp);
		Assert.Empty(DungeonData.dataBase.damageList);

		List<object> attacks = new List<object>();
		EventCenter.AddListener("DungeonFriendAttack", attacks.Add);
		// The first push is for another boss, d2. The second is for d1 but reports 1100, above the
		// known 1000. Neither changes hp or raises DungeonFriendAttack.
		data.ParseWebsocket(JsonMapper.ToObject("{\"type\":\"attack\",\"dungeon_id\":\"d2\",\"ramain_hp\":500,\"damage\":500,\"uid\":\"2\"}"));
		data.ParseWebsocket(JsonMapper.ToObject("{\"type\":\"attack\",\"dungeon_id\":\"d1\",\"ramain_hp\":1100,\"damage\":50,\"uid\":\"2\"}"));
		// The listener is removed so that later events are not collected into this list.
		EventCenter.RemoveListener("DungeonFriendAttack", attacks.Add);
		Assert.Equal(1000, DungeonData.dataBase.joinRemainHp);
		Assert.Empty(attacks);
	}
}
