/*
 * Tests boot and sign-in, the back-key window stack with its quit dialog, EventCenter dispatch and
 * JsonUtils lookups. Each game test opens a TestGame in a using block so it is torn down
 * afterwards. It drives the game through text commands passed to Do and checks Global state or the
 * fake server's request log. The last two tests call the static helpers directly, without a game.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class CoreTests
{
	[Fact]
	public void BootSignsInAndFillsGlobalFromTheSeed()
	{
		using (TestGame game = new TestGame())
		{
			Assert.Equal(10001, Global.userData.uid);
			Assert.Equal("Captain", Global.userData.nick);
			Assert.Equal(50000, Global.userData.money);
			Assert.Equal(120, Global.userData.diamond);
			Assert.Equal(30, Global.wheelData.energy);
			Assert.Equal(3, Global.loginType);
			Assert.Contains("user/login", game.host.server.Log);
		}
	}

	[Fact]
	public void LoginWithAnotherUserDataKeyIsRefused()
	{
		// The second argument turns off waiting for play, because with a key the server does not
		// accept, sign-in never reaches Playing.
		using (TestGame game = new TestGame("not-the-server-key", false))
		{
			game.host.WaitUntil(() => game.host.server.Log.Contains("user/login"), 5f);
			// The extra second lets the refused reply be handled. Status still Login and uid still
			// 0 then show that the refusal was not taken for a success.
			game.host.Wait(1f);
			Assert.Equal(GameStatus.Login, Global.gameStatus);
			Assert.Equal(0, Global.userData.uid);
		}
	}

	[Fact]
	public void EscapeOnEmptyStackShowsQuitDialogWhoseLogoutSignsInAgain()
	{
		using (TestGame game = new TestGame())
		{
			Assert.StartsWith("key", game.Do("key Escape"));
			Assert.Contains("UI_Quit(Clone)", game.Do("show Canvas"));
			game.Do("click UI_Quit(Clone)/logout");
			Assert.True(game.host.WaitUntil(() => Global.gameStatus == GameStatus.Playing, 10f));
			// Two logins: the one at boot and the one the logout button starts.
			Assert.Equal(2, game.host.server.Log.FindAll(p => p == "user/login").Count);
		}
	}

	[Fact]
	public void BackKeyClosesTheTopWindowAndCleanListEmptiesTheStack()
	{
		using (TestGame game = new TestGame())
		{
			List<string> closed = new List<string>();
			foreach (string name in new[] { "A", "B" })
			{
				BackInfo info = new BackInfo(name);
				info.close = () => closed.Add(name);
				EventCenter.Invoke("WindowChange", info);
			}
			// With A and then B pushed, Escape runs only the top entry's close, so closed holds
			// just B.
			game.Do("key Escape");
			Assert.Equal(new[] { "B" }, closed);
			// A close with isCleanList empties the stack without running A's close. The next
			// Escape therefore has nothing to close and opens the quit dialog instead.
			EventCenter.Invoke("CloseWindow", new BackInfo(null) { isCleanList = true });
			game.Do("key Escape");
			Assert.Equal(new[] { "B" }, closed);
			Assert.Contains("UI_Quit(Clone)", game.Do("show Canvas"));
		}
	}

	[Fact]
	public void EventCenterLetsAHandlerRemoveItselfAndGoesOnAfterAThrow()
	{
		List<string> calls = new List<string>();
		Action<object> once = null;
		// The handler once removes itself while the event is being dispatched. The expected list
		// shows three things: once runs on the first Invoke only, the throwing handler does not
		// stop always, and removing a lambda that was never added is harmless.
		once = o => { calls.Add("once"); EventCenter.RemoveListener("TestEvent", once); };
		Action<object> throws = o => { throw new InvalidOperationException("boom"); };
		Action<object> always = o => calls.Add("always:" + o);
		EventCenter.AddListener("TestEvent", once);
		EventCenter.AddListener("TestEvent", throws);
		EventCenter.AddListener("TestEvent", always);
		EventCenter.RemoveListener("TestEvent", o => { });
		EventCenter.Invoke("TestEvent", 1);
		EventCenter.Invoke("TestEvent", 2);
		EventCenter.RemoveListener("TestEvent", throws);
		EventCenter.RemoveListener("TestEvent", always);
		Assert.Equal(new[] { "once", "always:1", "always:2" }, calls);
	}

	[Fact]
	public void JsonUtilsGivesDefaultsAndReadsNumbersSentAsText()
	{
		// "n" holds a number sent as text and "big" does not fit in an int. This checks that
		// GetInt parses strings and that GetLong keeps the full value.
		JsonData json = JsonMapper.ToObject("{\"n\":\"42\",\"big\":5000000000,\"s\":7,\"list\":[1,2]}");
		Assert.Equal(9, JsonUtils.GetInt(null, "n", 9));
		Assert.Equal(9, JsonUtils.GetInt(json, "missing", 9));
		Assert.Equal(42, JsonUtils.GetInt(json, "n"));
		Assert.Equal(5000000000L, JsonUtils.GetLong(json, "big", 0));
		Assert.Equal("7", JsonUtils.GetString(json, "s"));
		Assert.Null(JsonUtils.GetJson(json, "missing"));
		// A missing array key gives an empty array rather than null.
		Assert.Empty((JsonData[])JsonUtils.GetArray(json, "missing"));
		Assert.Equal(2, ((JsonData[])JsonUtils.GetArray(json, "list")).Length);
		Assert.Equal(int.MinValue, JsonUtils.GetInt(null, "ret", int.MinValue));
	}
}
