/*
 * Drives the shop and payment flows end to end. Each test boots a TestGame, sends UI commands
 * through Do, waits in game time, and then checks client statics such as PaymentData and
 * Global.userData against the server's player record. PaymentData, Global, EventCenter and the
 * platform settings are static and outlive a single game. Tests that change them therefore restore
 * them in finally, remove their listeners, or rely on Start waiting for a fresh catalogue. Post
 * calls server routes directly without the client, Server reads stored player values, and Tip
 * reads the current top tip.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class ShopTests
{
	/// <summary>
	/// Path of the cloned shop canvas; the tabs, list rows and description panel that the commands
	/// address all sit under it.
	/// </summary>
	const string Shop = "Canvas/UIShop(Clone)";

	/// <summary>Boots and waits for the catalogue (PaymentData is static, so an earlier game's copy stays until the reply).</summary>
	static TestGame Start()
	{
		TestGame game = new TestGame();
		// The server log records request paths with a trailing slash, so this waits until the
		// catalogue list request has arrived; the half-second of game time that follows gives the
		// game time to handle the reply before tests read PaymentData.
		Assert.True(game.host.WaitUntil(() => game.host.server.Log.Contains("paycenter/list/"), 5f));
		game.Do("wait 0.5");
		return game;
	}

	static long Server(TestGame game, string key)
	{
		// Reads a numeric field such as "diamond" from the player's record on the server, so a
		// test can compare what the server granted with what the client shows.
		return GameServer.GetLong(game.Player, key);
	}

	static JsonObject Post(TestGame game, string path, params string[] kv)
	{
		GameServer.Request r = new GameServer.Request { Path = path };
		r.Form["token"] = HTTP.token;
		// Pairs in kv become form fields, e.g. ("pid", "vip_30", "num", "1") gives pid=vip_30 and
		// num=1; the i + 1 bound drops an odd trailing key.
		for (int i = 0; i + 1 < kv.Length; i += 2)
			r.Form[kv[i]] = kv[i + 1];
		// The request goes straight to the server's handler, so the reply JSON comes back without
		// any client code running.
		return game.host.server.Handle(r);
	}

	static string Tip()
	{
		// Null when no TopTip is in the scene; otherwise the tip's current text.
		return Object.FindObjectOfType<TopTip>() == null ? null : Object.FindObjectOfType<TopTip>().text.text;
	}

	[Fact]
	public void CatalogueLoadsAtBootAndLogoutDropsIt()
	{
		using (TestGame game = Start())
		{
			Assert.True(PaymentData.IsDataBack());
			// With an empty type the list holds only the two diamond packs, in this order, while
			// the "money" type has three entries.
			Assert.Equal(new[] { "diamond_60", "diamond_300" }, PaymentData.GetItemList("").ConvertAll(i => i.pid));
			Assert.Equal(3, PaymentData.GetItemList("money").Count);
			Assert.Equal(60, PaymentData.GetItemByPid("diamond_60").buyNum);
			Assert.Equal("wanted_1", PaymentData.GetWanted().pid);
			Assert.Equal("speaker_3", PaymentData.GetSpeaker().pid);
			Assert.Equal("vip_30", PaymentData.GetVIP().pid);
			Assert.Equal(ShopType.Money, PaymentData.GetItemByPid("money_5k").buyType);
			// Logout clears the catalogue at once, and the following boot requests it again, so
			// IsDataBack turns true within ten seconds with no further calls.
			EventCenter.Invoke("Logout");
			Assert.False(PaymentData.IsDataBack());
			Assert.True(game.host.WaitUntil(() => PaymentData.IsDataBack(), 10f));
		}
	}

	[Fact]
	public void AFailedCatalogueRequestIsRetriedAfterADelayUntilItLoads()
	{
		using (TestGame game = Start())
		{
			GameServer server = game.host.server;
			// Counts exact log entries; the logged paths end in a slash, so "paycenter/get/" is
			// compared rather than the route key.
			System.Func<string, int> sent = path => server.Log.FindAll(p => p == path).Count;
			// The original handlers are kept so each failing route can be put back and the load
			// can then complete.
			System.Func<GameServer.Request, JsonObject> get = server.Routes["paycenter/get"];
			System.Func<GameServer.Request, JsonObject> list = server.Routes["paycenter/list"];
			server.Routes["paycenter/get"] = r => GameServer.Fail(1);
			EventCenter.Invoke("Logout");
			Assert.True(game.host.WaitUntil(() => Global.gameStatus == GameStatus.Playing, 10f));
			int before = sent("paycenter/get/");
			game.Do("wait 3");
			// Two to four requests in three seconds of game time show that the request is repeated
			// after a delay: it is neither dropped after one failure nor resent every frame.
			Assert.InRange(sent("paycenter/get/") - before, 2, 4);
			server.Routes["paycenter/get"] = get;
			// With get restored, the retries move on to the list request, which now fails in turn;
			// the catalogue must stay unloaded until both routes succeed.
			server.Routes["paycenter/list"] = r => GameServer.Fail(1);
			before = sent("paycenter/list/");
			game.Do("wait 3");
			Assert.InRange(sent("paycenter/list/") - before, 2, 4);
			Assert.False(PaymentData.IsDataBack());
			server.Routes["paycenter/list"] = list;
			Assert.True(game.host.WaitUntil(() => PaymentData.IsDataBack(), 2f));
		}
	}

	[Fact]
	public void ShopOpensSwitchesTabsShowsDescriptionAndCloses()
	{
		using (TestGame game = Start())
		{
			game.Do("click UI_Menu/Foot/Button");
			game.Do("wait 1");
			game.Do("click UI_Menu/Container/Items/Shop");
			game.Do("wait 2");
			// The first money pack shows its original amount with a thousands separator, and the
			// third shows its bonus flag.
			Assert.Contains("original: \"10,000\"", game.Do("show " + Shop + "/list/item0"));
			Assert.Contains("flag: \"+50%\"", game.Do("show " + Shop + "/list/item2"));
			game.Do("click " + Shop + "/tabItem");
			string titles = game.Do("show " + Shop + "/titles");
			Assert.Contains("wanted: \"2\"", titles);
			Assert.DoesNotContain("money", titles);
			Assert.Contains("Owned: 0", game.Do("show " + Shop + "/list/item1"));
			game.Do("click " + Shop + "/list/item1/detail");
			game.Do("wait 1");
			Assert.Contains("Fish feed your pets.", game.Do("show " + Shop + "/desc"));
			game.Do("click " + Shop + "/tabDiamond");
			Assert.Contains("60颗钻石", game.Do("show " + Shop + "/list/item0"));
			game.Do("key Escape");
			game.Do("wait 1");
			Assert.False(UIShop.active);
		}
	}

	[Fact]
	public void DiamondPurchaseOfTwoPortionsTakesGoodsAndDiamondsFromTheReply()
	{
		using (TestGame game = Start())
		{
			game.Do("run UIShop.Show 2");
			game.Do("click " + Shop + "/list/item1/btnBuy");
			game.Do("wait 1");
			game.Do("click UITencentVerify(Clone)/btnPlus");
			Assert.Contains("btnCount: \"20\"", game.Do("show UITencentVerify(Clone)"));
			game.Do("click UITencentVerify(Clone)/buy");
			game.Do("wait 1");
			// The seed starts at 120 diamonds, as the top-up test checks, so 100 means two
			// portions took 20; the client's diamonds and fish must match the server's.
			Assert.Equal(100, Global.userData.diamond);
			Assert.Equal(20, Global.userData.fishCount);
			Assert.Equal(100, Server(game, "diamond"));
			Assert.False(UIShop.active);
		}
	}

	[Fact]
	public void PlusStopsAtTheLastAffordablePortionAndShortDiamondsOpenTheDiamondTab()
	{
		using (TestGame game = Start())
		{
			// The dialog is opened directly for summon_1. Three plus presses reach 100, the
			// largest count that 120 diamonds can pay for, and plus is then disabled.
			UIShopVerify.Show(PaymentData.GetItemByPid("summon_1"));
			game.Do("wait 1");
			Button plus = game.host.Find("UITencentVerify(Clone)/btnPlus").GetComponent<Button>();
			for (int i = 0; i < 3; i++)
				game.Do("click UITencentVerify(Clone)/btnPlus");
			Assert.Contains("btnCount: \"100\"", game.Do("show UITencentVerify(Clone)"));
			Assert.False(plus.interactable);

			// With too few diamonds for vip_30, TradeGoods opens the shop on its diamond tab,
			// whose first row is the 60-diamond pack.
			ShopController.TradeGoods("vip_30");
			game.Do("wait 1");
			Assert.True(UIShop.active);
			Assert.Contains("original: \"60颗钻石\"", game.Do("show " + Shop + "/list/item0"));

			// Direct exchanges on the server: vip_30 is refused with ret 2 and diamond_60 with ret
			// 1.
			Assert.Equal(2, GameServer.GetInt(Post(game, "paycenter/exchange", "pid", "vip_30", "num", "1"), "ret"));
			Assert.Equal(1, GameServer.GetInt(Post(game, "paycenter/exchange", "pid", "diamond_60", "num", "1"), "ret"));
			// Verifying the refused trade shows the generic network error tip and leaves the
			// client's diamonds and vip unchanged.
			ShopController.VerifyTradeGoods("vip_30");
			game.Do("wait 1");
			Assert.Equal(Language.GetText("UI.NetworkError"), Tip());
			Assert.Equal(120, Global.userData.diamond);
			Assert.Equal(0, Global.userData.vip);
		}
	}

	[Fact]
	public void TopUpEndsUnpaidAndGrantsNothing()
	{
		using (TestGame game = Start())
		{
			// Buying from tab 3 on the default platform settings charges nothing, on the client or
			// the server.
			game.Do("run UIShop.Show 3");
			game.Do("click " + Shop + "/list/item0/btnBuy");
			game.Do("wait 1");
			Assert.Equal(120, Global.userData.diamond);
			Assert.Equal(120, Server(game, "diamond"));
			try
			{
				// Platform values are statics shared by all tests, so the store path is switched
				// on only inside try and put back in finally, even if an assertion fails.
				Application.platform = RuntimePlatform.Android;
				Global.platform = Platform.Oasis;
				ShopController.Pay("diamond_60", "store");
				game.Do("wait 1");
				// With no delivery, the store payment ends unpaid: the client reports to
				// report/info, shows the failure tip, and the server keeps 120 diamonds.
				Assert.Contains("report/info", game.host.server.Log);
				Assert.Equal("The payment failed.", Tip());
				Assert.Equal(120, Server(game, "diamond"));
			}
			finally
			{
				Application.platform = RuntimePlatform.WindowsPlayer;
				Global.platform = Platform.Tencent;
			}
		}
	}

	[Fact]
	public void StoreDeliveryIsCheckedByTheServerAndGrantedOnce()
	{
		using (TestGame game = Start())
		{
			try
			{
				Application.platform = RuntimePlatform.Android;
				Global.platform = Platform.Oasis;
				// finished is static and collects every purchase the store was told to finish, so
				// it is emptied before counting.
				Store.finished.Clear();
				ShopController.Pay("diamond_60", "store");
				game.Do("wait 1");
				Store.Deliver("diamond_60", "order-1");
				game.Do("wait 1");
				// The 120 seeded diamonds plus the 60 pack give 180 on the server.
				Assert.Equal(180, Server(game, "diamond"));
				Assert.Equal("Payment successful!", Tip());
				Assert.Equal(new[] { "diamond_60" }, Store.finished);

				// A purchase restored from an earlier session, after this session's purchase succeeded.
				Assert.Equal("order-2", GameServer.GetString(Post(game, "androidPay/order", "pid", "diamond_300"), "orderId"));
				// The second order, created on the server directly, is delivered: 180 + 300 gives
				// 480, and the client follows the server.
				Store.Deliver("diamond_300", "order-2");
				game.Do("wait 1");
				Assert.Equal(480, Server(game, "diamond"));
				Assert.Equal(480, Global.userData.diamond);

				// Delivering order-1 again grants nothing, yet the purchase is still finished, so
				// the list holds three entries.
				Store.Deliver("diamond_60", "order-1");
				game.Do("wait 1");
				Assert.Equal(480, Server(game, "diamond"));
				Assert.Equal(3, Store.finished.Count);
				// A direct delivery with signature "x" returns ret 3, and a query for the
				// delivered order-1 returns ret 2.
				Assert.Equal(3, GameServer.GetInt(Post(game, "androidPay/delivery", "receipt", "{\"orderId\":\"order-1\",\"productId\":\"diamond_60\"}", "signature", "x"), "ret"));
				Assert.Equal(2, GameServer.GetInt(Post(game, "paycenter/query", "orderId", "order-1"), "ret"));
			}
			finally
			{
				Application.platform = RuntimePlatform.WindowsPlayer;
				Global.platform = Platform.Tencent;
			}
		}
	}

	[Fact]
	public void QuickBuyOfASpeakerAndOfOneOfThreeOffersBuysWithDiamonds()
	{
		using (TestGame game = Start())
		{
			// The speaker offer shows a pack of three; buying it through the verify dialog leaves
			// 6 speakers and costs 10 diamonds, 120 down to 110.
			game.Do("run QuickBuyProp.BuySpeaker");
			Assert.Contains("count: \"X3\"", game.Do("show QuickBuyProp(Clone)"));
			game.Do("click QuickBuyProp(Clone)/buyButton");
			game.Do("wait 1");
			game.Do("click UITencentVerify(Clone)/buy");
			game.Do("wait 1");
			Assert.Equal(6, Global.userData.speaker);
			Assert.Equal(110, Global.userData.diamond);

			// The fish offer's second entry is the 30-fish pack; the heart offer's more button
			// opens the full shop.
			game.Do("run QuickBuy3Props.BuyFish");
			Assert.Contains("description: \"30 Fish\"", game.Do("show QuickBuy3Props(Clone)/items1"));
			game.Do("click QuickBuy3Props(Clone)/items1/button");
			game.Do("wait 1");
			game.Do("click UITencentVerify(Clone)/buy");
			game.Do("wait 1");
			Assert.Equal(30, Global.userData.fishCount);
			game.Do("run QuickBuy3Props.BuyHeart");
			game.Do("click QuickBuy3Props(Clone)/more");
			game.Do("wait 1");
			Assert.True(UIShop.active);
		}
	}

	[Fact]
	public void QuickPaymentOffersThePackThatCoversTheNeed()
	{
		using (TestGame game = Start())
		{
			ShortCutManager.quickPayMoeny = -8000;
			game.Do("run ShortCutManager.QuickPayMoney");
			Assert.Contains("content: \"10,000\"", game.Do("show UIQuickPayment(Clone)"));
			Assert.Equal("money_50k", PaymentData.GetItemByMoney4QuickPay(62000).pid);
			Assert.Equal("money_200k", PaymentData.GetItemByMoney4QuickPay(112000).pid);
			Global.userData.buyNum = 90;
			Assert.Equal("tili_120", PaymentData.NeedItemByTili().pid);
			Global.userData.buyNum = 50;
			Assert.Equal("tili_50", PaymentData.NeedItemByTili().pid);
		}
	}

	[Fact]
	public void WantedTicketIsBoughtUsedAndShared()
	{
		using (TestGame game = Start())
		{
			// Player 10002 is added on the server so the wanted screens, the share and the use
			// call can find their target.
			game.host.server.Players["10002"] = new JsonObject { ["uid"] = 10002, ["name"] = "Rival" };
			List<object> used = new List<object>();
			EventCenter.AddListener("OnWantedUse", used.Add);
			ShopListItem wanted = PaymentData.GetWanted();
			// With buyType set to None, the buy click must not throw; the log handler covers only
			// that click, and buyType is restored before the real purchase.
			wanted.buyType = ShopType.None;
			List<LogType> logged = new List<LogType>();
			Application.LogCallback log = (text, stack, type) => logged.Add(type);
			Application.logMessageReceived += log;
			game.Do("run UIWantedBuy.Show 10002 Rival");
			game.Do("click UI_Wanted_Buy(Clone)/buyButton");
			Application.logMessageReceived -= log;
			Assert.DoesNotContain(LogType.Exception, logged);
			wanted.buyType = ShopType.Wanted;
			game.Do("wait 0.5");
			game.Do("click UI_Wanted_Buy(Clone)/buyButton");
			game.Do("wait 1");
			game.Do("click UITencentVerify(Clone)/buy");
			game.Do("wait 2");
			Assert.Equal(new object[] { "10002" }, used);
			Assert.Contains(game.log, l => l.StartsWith("MSDK: WGSendToQQGameFriend to openid-carla: Help me catch a pirate! / I posted"));
			Assert.Equal(2, Global.userData.wantedCount);
			Assert.Contains("Rival", game.Do("show UI_Wanted_Share(Clone)"));
			game.Do("click UI_Wanted_Share(Clone)/share");
			Assert.Equal("Shared!", Tip());

			// A later trade must not repeat the use statistic, so tongji/use/ stays at one
			// request.
			ShopController.VerifyTradeGoods("fish_10");
			game.Do("wait 1");
			Assert.Single(game.host.server.Log.FindAll(p => p == "tongji/use/"));

			game.Do("run UIWantedUse.Show 10002 Rival");
			game.Do("click UI_Wanted_Use(Clone)/use");
			game.Do("wait 1");
			// Using a ticket takes one away on the client and adds an entry to the server's wanted
			// list, which then holds two.
			Assert.Equal(1, Global.userData.wantedCount);
			Assert.Equal(2, game.host.server.State["wanted"].AsArray().Count);
			// EventCenter is static, so the listener is removed before the game is disposed.
			EventCenter.RemoveListener("OnWantedUse", used.Add);

			int calls = 0;
			// The callback runs exactly once after Escape closes the message, even through the
			// further 2.5 seconds.
			UIWantedError.Show("No ticket", () => calls++);
			game.Do("wait 0.5");
			game.Do("key Escape");
			game.Do("wait 2.5");
			Assert.Equal(1, calls);
			// A message closed by the back key, or followed by a newer one, keeps its timer to itself.
			UIWantedError.Show("First");
			game.Do("key Escape");
			UIWantedError.Show("Second");
			game.Do("wait 1");
			// Third is checked 2.5 seconds after Second was shown and 1.5 seconds after its own
			// start, so a timer left over from First or Second must not close it.
			UIWantedError.Show("Third");
			game.Do("wait 1.5");
			Assert.Contains("Third", game.Do("show UI_WantedError(Clone)"));

			Global.isGuest = true;
			game.Do("run UIShop.Show 2");
			game.Do("click " + Shop + "/list/item0/btnBuy");
			game.Do("wait 1");
			Assert.Contains("connect [button]", game.Do("show UI_Wanted_ConnectFB(Clone)"));
		}
	}

	[Fact]
	public void InviteRewardIsSignedAndApplied()
	{
		using (TestGame game = Start())
		{
			game.Do("run UIShop.Show 1");
			// The invite button on tab 1 grants 35 energy and counts one invited friend; a request
			// with a bad sign is refused with ret 3.
			game.Do("click " + Shop + "/temporary/btnInvite");
			game.Do("wait 1");
			Assert.Equal(35, Global.wheelData.energy);
			Assert.Equal(1, FriendsController.GetInstance().InviteFriendsNum);
			Assert.Equal(3, GameServer.GetInt(Post(game, "userinvite/sendReward", "type", "1", "sign", "bad"), "ret"));
		}
	}

	[Fact]
	public void GiftBoxOpensInTwoStepsAndShowsTheReward()
	{
		using (TestGame game = Start())
		{
			game.Do("run GiftBox.Init");
			game.Do("wait 1");
			// The reward is set before opening, so the reward screen later shows 2,500 money and
			// 10 tili.
			GiftBox.nextRewardJson = JsonMapper.ToObject("{\"money\":2500,\"tili\":10}");
			game.Do("click GiftBox(Clone)/open");
			game.Do("wait 3");
			Assert.True(GiftBox.Instance.cannon.activeSelf);
			Assert.Equal("UI_FindNewIsland(Clone)\n  CannonInfo", game.Do("show UI_FindNewIsland(Clone)").Trim());
			game.Do("tap 10 10");
			game.Do("wait 1.5");
			Assert.Equal("UI_FindNewIsland(Clone)\n  IslandInfo", game.Do("show UI_FindNewIsland(Clone)").Trim());
			game.Do("wait 3.5");
			Assert.False(GiftBox.Instance.cannon.activeSelf);
			Assert.False(GiftBox.Instance.TilipingRoot.activeSelf);
			// ShowReward is started by hand; its info shows, then clears after three seconds, and
			// TilipingRoot comes back.
			CoroutineProxy.Start(GiftBox.Instance.ShowReward(null));
			game.Do("wait 1");
			Assert.Equal("UI_FindNewIsland(Clone)\n  RewardInfo\n    money: \"2,500\"\n    tili: \"10\"", game.Do("show UI_FindNewIsland(Clone)").Trim());
			game.Do("wait 3");
			Assert.Equal("UI_FindNewIsland(Clone)", game.Do("show UI_FindNewIsland(Clone)").Trim());
			Assert.True(GiftBox.Instance.TilipingRoot.activeSelf);
		}
	}

	[Fact]
	public void ActivityButtonsShowTheirBadgesFromTheStart()
	{
		using (TestGame game = Start())
		{
			Assert.Contains("redPoint", game.Do("show ActivityCenter/callBack"));
			Assert.Contains("redPoint", game.Do("show ActivityCenter/invite"));
			game.Do("click ActivityCenter/invite/Button");
			// After the reboot, the callBack badge must go because its server notice is off, and
			// the invite badge must stay gone after the click.
			game.host.server.State["activities"]["callBack"]["notice"] = false;
			EventCenter.Invoke("Logout");
			Assert.True(game.host.WaitUntil(() => Global.gameStatus == GameStatus.Playing, 10f));
			game.Do("wait 1");
			Assert.DoesNotContain("redPoint", game.Do("show ActivityCenter/callBack"));
			Assert.DoesNotContain("redPoint", game.Do("show ActivityCenter/invite"));
		}
	}

	[Fact]
	public void ActivityButtonCountsDownOpensItsScreenAndGoesAtExpiry()
	{
		using (TestGame game = Start())
		{
			// A discount activity with 4 seconds left is added, and the reboot makes the client
			// fetch it.
			game.host.server.State["activities"]["discount"] = new JsonObject { ["content"] = "Sale", ["remain_time"] = 4 };
			EventCenter.Invoke("Logout");
			Assert.True(game.host.WaitUntil(() => Global.gameStatus == GameStatus.Playing, 10f));
			game.Do("wait 1.5");
			Assert.Contains("content: \"Sale\"", game.Do("show ActivityCenter/discount"));
			Assert.Matches("time: \"00:00:0[1234]\"", game.Do("show ActivityCenter/discount"));
			game.Do("click ActivityCenter/discount/Button");
			game.Do("wait 1");
			Assert.True(UIShop.active);
			// Frames in step with real time, so a countdown check falls in the activity's last second.
			for (int i = 0; i < 28 && game.host.Find("ActivityCenter/discount") != null; i++)
			{
				// Sleeping 250 ms per 0.25-second wait keeps real and game time equal; 28 rounds
				// allow up to 7 seconds for the button to go.
				System.Threading.Thread.Sleep(250);
				game.Do("wait 0.25");
			}
			// Once expired, the discount button is removed while the Sea Monster activity stays.
			Assert.StartsWith("not found", game.Do("show ActivityCenter/discount"));
			Assert.Contains("Sea Monster", game.Do("show ActivityCenter"));
		}
	}
}
