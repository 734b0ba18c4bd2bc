/*
 * Exercises the social SDK wrapper, the login flow, the in-game log console and a few data and
 * developer classes. SDK calls log what they would send, so Logged gathers the lines written
 * during an action and the tests match them. Await turns a callback-style call into a nullable
 * result within two seconds of game time. Each test owns its TestGame, and handlers added to the
 * static log event are removed again so that later tests don't see them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using LitJson;
using Msdk;
using UnityEngine;
using UnityEngine.UI;

public class TencentTests
{
	// Every log line while the action runs (and until the game time runs out).
	static List<string> Logged(Action action, List<LogType> types = null)
	{
		List<string> lines = new List<string>();
		// types gets one entry per line, in step with lines, so both lists share indices.
		Application.LogCallback log = (condition, stack, type) => { lines.Add(condition); if (types != null) types.Add(type); };
		Application.logMessageReceived += log;
		// Removing the handler in finally means an assertion failing inside the action still
		// leaves no handler behind.
		try { action(); }
		finally { Application.logMessageReceived -= log; }
		return lines;
	}

	static bool? Await(TestGame game, Action<Action<bool>> send)
	{
		bool? result = null;
		send(ok => result = ok);
		// Null means the callback did not come within two seconds; the wait's own result is
		// ignored, so the caller can tell a missing answer from false.
		game.host.WaitUntil(() => result != null, 2f);
		return result;
	}

	[Fact]
	public void SharePhotoSendsTheTypesPictureToQzoneOnQqAndToTheTimelineOnWechat()
	{
		using (TestGame game = new TestGame())
		{
			bool? result = null;
			// On the default QQ login, the wanted-order picture goes to QZone.
			List<string> log = Logged(() => result = Await(game, cb => TencentDelegate.Instance.SharePhoto(TencentShareType.WantedOrder, cb)));
			Assert.True(result);
			Assert.Contains("MSDK: WGSendToQQWithPhoto QQScene_QZone: /syhm_share_wanted.jpg", log);

			// After a logout and a WX login, loginType changes and the BOSS picture goes to the
			// timeline scene.
			TencentDelegate.Instance.OnLogout();
			TencentUserData user = null;
			TencentDelegate.Instance.Login((int)atLoginType.LoginType_WX, u => user = u, null);
			Assert.True(game.host.WaitUntil(() => user != null, 2f));
			Assert.Equal((int)atLoginType.LoginType_WX, Global.loginType);
			log = Logged(() => result = Await(game, cb => TencentDelegate.Instance.SharePhoto(TencentShareType.BOSS, cb)));
			Assert.True(result);
			Assert.Contains(log, l => l.StartsWith("MSDK: WGSendToWeixinWithPhoto WechatScene_Timeline: image 0 bytes (MSG_friend_exceed, WECHAT_SNS_JUMP_APP)"));
		}
	}

	[Fact]
	public void InviteAndHeartsGoThroughTheSdkAndAListIsSentOneAtATime()
	{
		using (TestGame game = new TestGame())
		{
			List<string> log = Logged(() =>
			{
				Assert.True(Await(game, cb => TencentDelegate.Instance.InviteFriend("Join", "Come", cb)));
				Assert.True(Await(game, cb => TencentDelegate.Instance.SendHeartToFriend("f1", "Heart", "For you", "Dungeon", cb)));
			});
			// The invite goes to a session, with an ADTAG and the player's openid in its link and
			// the share icon at the end; the heart goes to the friend with the picture URL that
			// Utils builds for "Dungeon".
			Assert.Contains(log, l => l.StartsWith("MSDK: WGSendToQQ QQScene_Session: Join / Come (") && l.Contains("ADTAG=gameobj.msg_invite&originuin=local-player-1") && l.EndsWith("/syhm_share_icon.jpg)"));
			Assert.Contains(log, l => l.StartsWith("MSDK: WGSendToQQGameFriend to f1: Heart / For you (") && l.Contains("ADTAG=gameobj.msg_heart") && l.EndsWith(Utils.GetSharePicUrl("Dungeon") + ")"));

			List<string> sends = new List<string>();
			bool? done = null;
			// Split(':')[1] keeps the text between the first two colons, e.g. "MSDK:
			// WGSendToQQGameFriend to a: Heart" gives " WGSendToQQGameFriend to a".
			Application.LogCallback count = (c, s, t) => { if (c.StartsWith("MSDK: WGSendToQQGameFriend")) sends.Add(c.Split(':')[1]); };
			Application.logMessageReceived += count;
			TencentDelegate.Instance.SendHeartToFriend(new List<string> { "a", "b", "c" }, "Heart", "For you", "Dungeon", ok => done = ok);
			// Only the first friend is sent at once; the others follow one by one, in list order,
			// before the callback reports success.
			Assert.Single(sends);
			game.host.WaitUntil(() => done != null, 2f);
			Application.logMessageReceived -= count;
			Assert.True(done);
			Assert.Equal(new[] { " WGSendToQQGameFriend to a", " WGSendToQQGameFriend to b", " WGSendToQQGameFriend to c" }, sends);
		}
	}

	[Fact]
	public void OpenUrlOpensTheSdkBrowser()
	{
		using (TestGame game = new TestGame())
		{
			// The run command's reply starts with "ran", and the URL must reach
			// Application.lastOpenedURL unchanged.
			Assert.StartsWith("ran", game.Do("run TencentDelegate.OpenUrl http://report.local/ask?id=7"));
			Assert.Equal("http://report.local/ask?id=7", Application.lastOpenedURL);
		}
	}

	[Fact]
	public void LogoutEventSignsOutOfTheSdkAndTheBootSignsInAgain()
	{
		using (TestGame game = new TestGame())
		{
			List<string> log = Logged(() =>
			{
				EventCenter.Invoke("Logout", null);
				Assert.True(game.host.WaitUntil(() => Global.gameStatus == GameStatus.Playing, 10f));
			});
			// Logout signs out of the SDK, then the boot tries ePlatform_None before QQ; the
			// server sees user/login twice, once at boot and once after the logout.
			Assert.Equal(new[] { "MSDK: WGLogout", "MSDK: WGLogin ePlatform_None", "MSDK: WGLogin ePlatform_QQ" }, log.FindAll(l => l.StartsWith("MSDK: WGLog")));
			Assert.Equal(2, game.host.server.Log.FindAll(p => p == "user/login").Count);
			Assert.Equal(TencentLoginStatus.Finish, TencentDelegate.Instance.CurLoginStatus);
		}
	}

	[Fact]
	public void LoginFormIsSignedAndLoginReportsCancelFailureAndTimeOutOnceEach()
	{
		using (TestGame game = new TestGame())
		{
			TencentUserData user = Global.tencentUserData;
			// The fields must come in this order and end with sig, the MD5 of loginType, openid,
			// token and Config.UserDataKey joined by bars, e.g.
			// "3|local-player-1|local-access-token|" plus the key.
			string body = System.Text.Encoding.UTF8.GetString(TencentDelegate.CreateMsdkLoginForm(user).data);
			Assert.StartsWith("loginType=3&openid=local-player-1&accessToken=local-access-token&gender=&name=Captain&pictureLarge=", body);
			Assert.EndsWith("&sig=" + Utils.StringToMD5("3|local-player-1|local-access-token|" + Config.UserDataKey), body);

			// Flags 1001 and 2002 report true, while -1 and NeverAnswer report false, the last
			// only after Config.DefaultTimeout. The extra half-second confirms each failure is
			// reported exactly once.
			foreach (int flag in new[] { 1001, 2002, -1, WGPlatform.NeverAnswer })
			{
				List<bool> fails = new List<bool>();
				bool succeeded = false;
				WGPlatform.NextLoginResult = flag;
				TencentDelegate.Instance.Login((int)atLoginType.LoginType_QQ, u => succeeded = true, fails.Add);
				game.host.WaitUntil(() => fails.Count > 0, Config.DefaultTimeout + 1f);
				game.host.Wait(0.5f);
				Assert.Equal(new[] { flag == 1001 || flag == 2002 }, fails);
				Assert.False(succeeded);
				Assert.Equal(TencentLoginStatus.Failed, TencentDelegate.Instance.CurLoginStatus);
			}
		}
	}

	[Fact]
	public void LogConsoleShowsColouredTimedLinesAndItsButtonsWork()
	{
		using (TestGame game = new TestGame())
		{
			// The commands open the settings and then feedback, where typing #logger opens the log
			// console.
			foreach (string c in new[] { "wait 1", "click UI_Menu/Foot/Button", "click UI_Menu/Container/Items/Settings", "wait 2", "click SettingsPanel(Clone)/feedbackButton", "type FeedbackPanel(Clone)/content #logger" })
				game.Do(c);
			Debug.Log("plain line");
			Debug.Log("HTTP rank/get/1");
			Debug.LogWarning("a warning");
			Debug.LogError("an error");
			string shown = game.Do("show Logger(Clone)/panel/content/textList/Text0");
			// Each line starts with a blue stamp of four digits, a dot and three digits; warnings
			// are yellow, errors red, and lines starting with HTTP are left out.
			Assert.Matches(@"<color=#0000ffff>\[\d{4}\.\d{3}\]</color>plain line\\n", shown);
			Assert.Contains("<color=#FFFF00>a warning</color>", shown);
			Assert.Contains("<color=#FF0000>an error</color>", shown);
			Assert.DoesNotContain("rank/get/", shown);

			// Hold turns its button red, Alpha sets the content to 0.4, Hide leaves only the Show
			// button, and swipe down brings the panel back.
			game.Do("click Logger(Clone)/panel/buttons/Hold");
			Assert.Equal(Color.red, game.host.Find("Logger(Clone)/panel/buttons/Hold").GetComponent<Image>().color);
			game.Do("click Logger(Clone)/panel/buttons/Alpha");
			Assert.Equal(0.4f, game.host.Find("Logger(Clone)/panel/content").GetComponent<CanvasGroup>().alpha);
			game.Do("click Logger(Clone)/panel/buttons/Hide");
			Assert.Equal("Logger(Clone)\n  Show [button]", game.Do("show Logger(Clone)").Trim());
			game.Do("swipe down");
			Assert.NotNull(game.host.Find("Logger(Clone)/panel"));

			// Both texts full: lines are dropped until Clear, then they show again.
			Debug.Log(new string('x', 9990));
			// Two 9990-character lines take up both texts, so "dropped" finds no room; Clear
			// empties them, and new lines show again.
			Debug.Log(new string('y', 9990));
			Debug.Log("dropped");
			Assert.DoesNotContain("dropped", game.Do("show Logger(Clone)/panel/content/textList"));
			game.Do("click Logger(Clone)/panel/buttons/Clear");
			Debug.Log("after clear");
			shown = game.Do("show Logger(Clone)/panel/content/textList");
			Assert.Contains("after clear", shown);
			Assert.DoesNotContain("xxx", shown);

			// Close destroys the console and turns off FeedbackPanel's showLogger flag.
			game.Do("click Logger(Clone)/panel/buttons/Close");
			Assert.Null(game.host.Find("Logger(Clone)"));
			Assert.False(FeedbackPanel.Commond.showLogger);
		}
	}

	[Fact]
	public void StatisticsParseReadsCountersWithZeroForMissingKeys()
	{
		StatisticsData data = new StatisticsData();
		// attack_money exceeds the int range, so fireGet must hold a long; counters with no key
		// read as 0, and Parse(null) keeps the earlier values.
		data.Parse(JsonMapper.ToObject("{\"attack_total\":5,\"attack_money\":12345678901,\"steal_succ\":2,\"stealed_total\":4}"));
		Assert.Equal(5, data.fireTimes);
		Assert.Equal(12345678901L, data.fireGet);
		Assert.Equal(2, data.stealSucTimes);
		Assert.Equal(4, data.StoledTimes);
		Assert.Equal(0, data.damageTimes);
		Assert.Equal(0, data.defensedTimes);
		data.Parse(null);
		Assert.Equal(5, data.fireTimes);
	}

	[Fact]
	public void AvatarTestShowsAnImageOfAnotherTypeFromTheDownloadedBytes()
	{
		using (TestGame game = new TestGame())
		using (HttpListener avatar = new HttpListener())
		{
			// Binding to port 0 yields a free loopback port, which is released and then used for
			// the HttpListener's prefix.
			System.Net.Sockets.TcpListener free = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
			free.Start();
			string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
			free.Stop();
			avatar.Prefixes.Add(url);
			avatar.Start();
			avatar.GetContextAsync().ContinueWith(c =>
			{
				// The copy leaves BlankPng's array as it was; byte 19 is the lowest byte of the
				// big-endian IHDR width, so the sprite's width of 3 shows the downloaded bytes
				// were decoded as a PNG despite the image/jpg header.
				byte[] png = (byte[])GameServer.BlankPng().Clone();
				png[19] = 3; // the header's width
				c.Result.Response.ContentType = "image/jpg";
				c.Result.Response.OutputStream.Write(png, 0, png.Length);
				c.Result.Response.Close();
			});
			// Every WWW request is redirected to the listener, keeping its path and query, so
			// LuffyTest downloads the patched bytes.
			WWW.MapUrl = uri => new Uri(url + uri.PathAndQuery.TrimStart('/'));
			game.Do("run LuffyTest");
			game.Do("wait 1");
			Assert.Equal(3, game.host.Find("LuffyTest/image").GetComponent<Image>().sprite.texture.width);
		}
	}

	[Fact]
	public void DeveloperScriptsRunWhenPutIntoTheScene()
	{
		using (TestGame game = new TestGame())
		{
			List<LogType> types = new List<LogType>();
			List<string> log = Logged(() =>
			{
				// Each script is added to the scene by name and must answer "added"; the clicks
				// and the S key then exercise them, and no error or exception may be logged.
				foreach (string type in new[] { "LuffyTest", "LanguageChars", "CliffTest2", "CheckIsland", "TestButtonHandler", "BallController", "BallMove", "GetHeight", "DrawBezier" })
					Assert.Equal("added " + type, game.Do("run " + type));
				game.Do("wait 1");
				game.Do("click CheckIsland/islandButton");
				game.Do("click CheckIsland/islandButton");
				game.Do("click CheckIsland/buildingButton");
				game.Do("click TestButtonHandler");
				game.Do("click BallMove");
				game.Do("key S");
			}, types);
			Assert.DoesNotContain(LogType.Error, types);
			Assert.DoesNotContain(LogType.Exception, types);

			Assert.NotNull(game.host.Find("LuffyTest/image").GetComponent<Image>().sprite);
			// LuffyTest's request must reach the server, 1.txt must hold a single no-break space,
			// the island buttons must switch to island 2 and change its data, and DrawBezier must
			// put its first ball at Popup.markDrop1.
			Assert.Contains("qqapp/YOUR_APP_ID/YOUR_USER_OPENID/100", game.host.server.Log);
			Assert.Equal("\u00a0", File.ReadAllText(Path.Combine(game.folder, "Assets", "1.txt")));
			Assert.Equal(2, Global.selfIsland.data.islandId);
			Assert.Equal(1, Global.selfIsland.data.buildings[4]);
			Assert.NotNull(game.host.Find("Island/Island2"));
			Assert.Equal(2, Global.islandData.buildings[0]);
			Assert.Contains("GameObject Size:(1.0, 1.0, 1.0)", log);
			Assert.Equal(Popup.markDrop1, (Vector2)game.host.Find("DrawBezier/balls/Ball1").transform.position);
		}
	}
}
