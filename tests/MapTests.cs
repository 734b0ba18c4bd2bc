/*
 * Drives the fishing-map screen end to end through TestGame. Each test signs in fresh with Start,
 * opens the map from the footer menu with Open, and then checks the client singletons against the
 * server's player record, which it reads through MapState. Routes are swapped with server.Add to
 * force failures, and the server log shows which requests went out. Guide and panel flags are
 * statics that outlive a TestGame, so Start resets them first. Tests that edit the player record
 * sign out and back in so the client reloads it.
 */
using System.Text.Json.Nodes;
using UnityEngine;

public class MapTests
{
	// A fresh sign-in: the game's own sign-out drops an earlier test's map model; the guide's and the panel's statics are cleared as a new process has them.
	static TestGame Start()
	{
		MapShipGuide.needInit = true;
		MapShipGuide.isGuiding = false;
		MapShipGuide.canRaycast = true;
		ShipLevelUp.isBuying = false;
		TestGame game = new TestGame();
		// Signing out and waiting up to 10 seconds for Playing makes the client load the player
		// again from the server, so each test starts from the stored record and not from an
		// earlier test's model.
		EventCenter.Invoke("Logout");
		Assert.True(game.host.WaitUntil(() => Global.gameStatus == GameStatus.Playing, 10f));
		game.Do("wait 2");
		return game;
	}

	/// <summary>
	/// Takes the path a player would: footer button, then the Map item. The 3-second wait covers
	/// the map requests and island loading that callers assert on right afterwards.
	/// </summary>
	static void Open(TestGame game)
	{
		game.Do("click UI_Menu/Foot/Button");
		game.host.Wait(1f);
		game.Do("click UI_Menu/Container/Items/Map");
		game.host.Wait(3f);
	}

	static string TapShip(TestGame game, int island)
	{
		// The ship sits under the first child of the island's ShipPosition; its Chuan child is
		// clicked by full path because the click command takes a path.
		Transform chuan = game.host.Find("isLandRoot/" + island + "/ShipPosition").transform.GetChild(0).Find("Chuan");
		string r = game.Do("click " + GameHost.PathOf(chuan));
		game.host.Wait(1f);
		return r;
	}

	/// <summary>
	/// Returns the map object of the server-held player record; tests edit it before a new sign-in
	/// and read it back to check what the server stored.
	/// </summary>
	static JsonObject MapState(TestGame game)
	{
		return game.Player["map"].AsObject();
	}

	[Fact]
	public void OpenRequestsMapDataBuildsIslandsAndShowsFishCounter()
	{
		using (TestGame game = Start())
		{
			Open(game);
			Assert.Equal(CameraStatus.Map, Global.camera.status);
			Assert.Contains("static/mapConfig.json", game.host.server.Log);
			Assert.Contains("bigMap/getData", game.host.server.Log);
			Assert.Contains("bigMap/getFish", game.host.server.Log);
			// Only island 1 starts at level 1; the other four islands are at 0.
			Assert.Equal(new[] { 1, 0, 0, 0, 0 }, System.Array.ConvertAll(MapModel.Instance.IslandInfos, i => i.CurrentlLevel));
			Assert.Equal(5000, MapModel.Instance.IslandInfos[0].Ships[1].Money);
			string map = game.Do("show DaDiTu(Clone)");
			Assert.Contains("isLandRoot", map);
			Assert.Contains("ShipPosition", map);
			Assert.Contains("Chuan", map);
			Assert.NotNull(game.host.Find("isLandRoot/" + MapModel.Instance.IslandId));
			string ui = game.Do("show UI_Map(Clone)/UI/TotalFishUI");
			// At the starting levels the counter reads 500 per day.
			Assert.Contains("\"500\"", ui);
			Assert.Contains("\"/day\"", ui);
			// The label under FishCollect must show the controller's pending count, formatted with
			// Utils.FormatNum.
			Assert.Equal(Utils.FormatNum(CollectFishController.instance.fishCollect), UI_Map.Instance.FishCollect.transform.GetChild(1).GetComponent<UnityEngine.UI.Text>().text);
			Assert.True(MapModel.Instance.canMove);
			Assert.True(MapModel.Instance.CanLevelUpShips() > 0);
		}
	}

	[Fact]
	public void FailedMapDataSendsThePlayerBackToTheIsland()
	{
		using (TestGame game = Start())
		{
			// Replacing the route with a -500 failure makes the data request fail; the client must
			// undo the entry by dropping UI_Map, returning the camera to the island and unlocking
			// input.
			game.host.server.Add("bigMap/getData", r => GameServer.Fail(-500));
			Open(game);
			game.host.Wait(1.5f);
			Assert.Null(UI_Map.Instance);
			Assert.Equal(CameraStatus.Island, Global.camera.status);
			Assert.False(Global.locked);
		}
	}

	[Fact]
	public void DragTurnsTheMapIslandByIslandAndShowsFriendsPastTheOwnIsland()
	{
		using (TestGame game = Start())
		{
			Open(game);
			Assert.Equal(1, MapModel.Instance.CurrentIslandNum);
			// A drag of 500 turns one island (1 to 2). A drag of 900 turns two islands (2 to 4). A
			// drag of 900 the other way brings island 4 back to 1.
			game.Do("drag 0 500 0 0");
			game.host.Wait(2f);
			Assert.Equal(2, MapModel.Instance.CurrentIslandNum);
			game.Do("drag 0 900 0 0");
			game.host.Wait(2f);
			Assert.Equal(4, MapModel.Instance.CurrentIslandNum);
			// Past the player's own island the map shows friend markers, here on island 4.
			Assert.Contains("\"Mira\"", game.Do("show FriendForMap(Clone)"));
			Assert.Contains("4", game.Do("show isLandRoot"));
			game.Do("drag 0 0 0 900");
			game.host.Wait(2f);
			Assert.Equal(1, MapModel.Instance.CurrentIslandNum);

			// With canMove cleared, as an open ship panel leaves it, a drag must not change
			// Rotation.
			MapModel.Instance.canMove = false;
			float before = MapModel.Instance.Rotation;
			game.Do("drag 0 900 0 0");
			Assert.Equal(before, MapModel.Instance.Rotation);
		}
	}

	[Fact]
	public void RotationIsClampedAndGivesTheIslandNumber()
	{
		using (TestGame game = Start())
		{
			MapModel model = MapModel.Instance;
			// Rotation clamps on set: -1 reads back as minRotation and 10 as maxRotation. The
			// island number follows from the rotation: 0.02 gives 1, 0.1 gives 4 and 1 gives 5.
			model.Rotation = -1f;
			Assert.Equal(MapModel.minRotation, model.Rotation);
			model.Rotation = 10f;
			Assert.Equal(MapModel.maxRotation, model.Rotation);
			model.Rotation = 0.1f;
			Assert.Equal(4, model.GetCurrentIslandNumber());
			model.Rotation = 0.02f;
			Assert.Equal(1, model.GetCurrentIslandNumber());
			model.Rotation = 1f;
			Assert.Equal(5, model.GetCurrentIslandNumber());
		}
	}

	[Fact]
	public void FlingDistanceFollowsTheSpeed()
	{
		using (TestGame game = Start())
		{
			Open(game);
			// Fling length follows drag speed. A 300 drag from island 1 stops on 2, while a 1500
			// drag from 2 runs on to 5.
			game.Do("drag 0 300 0 0");
			game.host.Wait(2f);
			Assert.Equal(2, MapModel.Instance.CurrentIslandNum);
			game.Do("drag 0 1500 0 0");
			game.host.Wait(2f);
			Assert.Equal(5, MapModel.Instance.CurrentIslandNum);
		}
	}

	[Fact]
	public void TapOnAShipOpensTheUpgradePanelAndATapElsewhereClosesIt()
	{
		using (TestGame game = Start())
		{
			Open(game);
			// Tapping island 2's ship turns the map to it, freezes dragging and opens ShipLevelUp
			// with 4,000, 10,000, 20,000 and 2,400. With 50,000 coins no level is marked
			// CanNotBuy.
			TapShip(game, 2);
			Assert.Equal(2, MapModel.Instance.CurrentIslandNum);
			Assert.False(MapModel.Instance.canMove);
			string panel = game.Do("show ShipLevelUp(Clone)/shipLevels");
			Assert.Contains("\"4,000\"", panel);
			Assert.Contains("\"10,000\"", panel);
			Assert.Contains("\"20,000\"", panel);
			Assert.Contains("\"2,400\"", panel);
			Assert.DoesNotContain("CanNotBuy", panel);
			Assert.True(ShipLevelUp.instance.Status());

			// A second tap on the ship closes the panel and lets the map move again.
			TapShip(game, 2);
			Assert.False(ShipLevelUp.instance.Status());
			Assert.True(MapModel.Instance.canMove);

			// Setting the current island to 1 puts island 2 out of reach, so the tap shows the
			// unlock message instead of the panel.
			Global.islandData.islandId = 1;
			TapShip(game, 2);
			Assert.Contains("Unlocks when you reach island 2.", game.Do("show"));
		}
	}

	[Fact]
	public void FirstEntryOnASmallMapPutsTheShipsOnTheLoadedIslands()
	{
		using (TestGame game = Start())
		{
			// The stored record says island 3 was reached, with levels 3 and 1 on islands 1 and 2.
			// After a new sign-in the map opens on island 2, and island 3 still gets its
			// MapGangkou although it has no stored level.
			game.Player["maxPlanet"] = 3;
			MapState(game)["levels"] = new JsonObject { ["1"] = 3, ["2"] = 1 };
			EventCenter.Invoke("Logout");
			Assert.True(game.host.WaitUntil(() => Global.gameStatus == GameStatus.Playing, 10f));
			game.Do("wait 2");
			Open(game);
			Assert.Equal(2, MapModel.Instance.CurrentIslandNum);
			Assert.NotNull(game.host.Find("isLandRoot/3/ShipPosition").GetComponentInChildren<MapGangkou>());
			TapShip(game, 2);
			Assert.True(ShipLevelUp.instance.Status());
		}
	}

	[Fact]
	public void BuyLevelOneThenLevelTwo()
	{
		using (TestGame game = Start())
		{
			Open(game);
			TapShip(game, 2);
			// Level 1 on island 2 costs 4,000, so money goes from 50,000 to 46,000 on both client
			// and server. levels["2"] becomes 1, the panel closes and indicatorTime reads 2.
			game.Do("click ShipLevelUp(Clone)/button");
			game.host.Wait(2f);
			Assert.Equal(46000, Global.userData.money);
			Assert.Equal(46000, GameServer.GetLong(game.Player, "money"));
			Assert.Equal(1, MapModel.Instance.IslandInfos[1].CurrentlLevel);
			Assert.Equal(1, (int)MapState(game)["levels"]["2"]);
			Assert.False(ShipLevelUp.isBuying);
			Assert.False(ShipLevelUp.instance.Status());
			Assert.Equal(2, CollectFishController.instance.indicatorTime);

			TapShip(game, 2);
			// Level 2 costs 10,000 (46,000 to 36,000). The ship's MapGangkou level follows, and
			// the daily counter rises to 2,900.
			game.Do("click ShipLevelUp(Clone)/button");
			game.host.Wait(2f);
			Assert.Equal(36000, Global.userData.money);
			Assert.Equal(2, MapModel.Instance.IslandInfos[1].CurrentlLevel);
			Assert.Equal(2, game.host.Find("isLandRoot/2/ShipPosition").GetComponentInChildren<MapGangkou>().level);
			Assert.Contains("\"2,900\"", game.Do("show UI_Map(Clone)/UI/TotalFishUI"));
		}
	}

	[Fact]
	public void RefusedOrUnaffordablePurchaseLeavesMoneyAndLevel()
	{
		using (TestGame game = Start())
		{
			// With 4,500 coins the map opens on island 2; money is then cut to 100 so the 4,000
			// level can't be paid.
			Global.userData.money = 4500;
			Open(game);
			Assert.Equal(2, MapModel.Instance.CurrentIslandNum);
			Global.userData.money = 100;
			TapShip(game, 2);
			game.Do("click ShipLevelUp(Clone)/button");
			// The quick-payment popup opens with the shortfall 100 − 4,000 = −3,900, no bigMap/buy
			// request is sent and the map stays movable.
			Assert.Contains("UIQuickPayment", game.Do("show"));
			Assert.Equal(-3900, ShortCutManager.quickPayMoeny);
			Assert.DoesNotContain("bigMap/buy", game.host.server.Log);
			Assert.False(ShipLevelUp.isBuying);
			Assert.True(MapModel.Instance.canMove);

			// The client holds 50,000 but the server holds 100, so the server refuses. The request
			// goes out, yet client money, island level and the stored levels stay as they were,
			// and the network-error text is shown.
			Global.userData.money = 50000;
			game.Player["money"] = 100;
			game.host.Wait(1f);
			TapShip(game, 2);
			game.Do("click ShipLevelUp(Clone)/button");
			game.host.Wait(1f);
			Assert.Contains("bigMap/buy", game.host.server.Log);
			Assert.Equal(50000, Global.userData.money);
			Assert.Equal(100, GameServer.GetLong(game.Player, "money"));
			Assert.Equal(0, MapModel.Instance.IslandInfos[1].CurrentlLevel);
			Assert.Null(MapState(game)["levels"]["2"]);
			Assert.Contains(Language.GetText("UI.NetworkError"), game.Do("show"));
			Assert.False(ShipLevelUp.isBuying);
		}
	}

	[Fact]
	public void FishAccruePerIndicatorTimeAndTheCollectButtonTakesThem()
	{
		using (TestGame game = Start())
		{
			Open(game);
			int start = CollectFishController.instance.fishCollect;
			// Six seconds add 3 fish, one every 2 seconds.
			game.host.Wait(6f);
			Assert.Equal(start + 3, CollectFishController.instance.fishCollect);

			// With only 2 fish pending, the collect button sends no bigMap/calFish request.
			CollectFishController.instance.fishCollect = 2;
			game.Do("click UI_Map(Clone)/FishCollect");
			Assert.DoesNotContain("bigMap/calFish", game.host.server.Log);

			CollectFishController.instance.fishCollect = 5;
			// At 5 fish the button's marker shows, and a tap moves all 5 to the player on both
			// sides. The counter then resets to 0 and ticks back to 1 within 2.5 seconds.
			Assert.True(UI_Map.Instance.FishCollect.transform.GetChild(0).GetChild(0).gameObject.activeSelf);
			game.Do("click UI_Map(Clone)/FishCollect");
			game.host.Wait(0.3f);
			Assert.Equal(5, Global.userData.fishCount);
			Assert.Equal(5, (int)game.Player["fish"]);
			Assert.True(game.host.WaitUntil(() => CollectFishController.instance.fishCollect == 0, 1f));
			Assert.True(game.host.WaitUntil(() => CollectFishController.instance.fishCollect == 1, 2.5f));
		}
	}

	[Fact]
	public void BackReleasesTheMapAndShowsTheIsland()
	{
		using (TestGame game = Start())
		{
			Open(game);
			// Back tears down UI_Map, MapScene and DaDiTu and returns the camera to the island; on
			// a second entry Escape does the same.
			game.Do("click UI_Map(Clone)/Back_FromMapToIsland");
			game.host.Wait(2f);
			Assert.Null(UI_Map.Instance);
			Assert.Null(MapScene.Instance);
			Assert.Equal(CameraStatus.Island, Global.camera.status);
			Assert.StartsWith("not found", game.Do("show DaDiTu(Clone)"));

			Open(game);
			game.Do("key Escape");
			game.host.Wait(2f);
			Assert.Null(UI_Map.Instance);
		}
	}

	[Fact]
	public void BuyMoneyOpensTheShop()
	{
		using (TestGame game = Start())
		{
			Open(game);
			// BuyMoney opens the shop, whose titles include the spin label.
			game.Do("click UI_Map(Clone)/UI/BuyMoney");
			game.host.Wait(1f);
			Assert.True(UIShop.active);
			Assert.Contains("spin: ", game.Do("show Canvas/UIShop(Clone)/titles"));
		}
	}

	[Fact]
	public void StarChaserStartingBeforeStartQuiltyIsTurnedToTheCamera()
	{
		// This test runs without Start. A StarChaser added before StartQuilty exists must still
		// face the camera within 0.1 degree after a second.
		using (TestGame game = new TestGame())
		{
			GameObject fan = new GameObject("Fan");
			fan.transform.position = new Vector3(5, 0, 0);
			fan.AddComponent<StarChaser>();
			new GameObject("Quilty").AddComponent<StartQuilty>();
			game.Do("wait 1");
			Assert.True(Vector3.Angle(fan.transform.forward, Global.camera.transform.position - fan.transform.position) < 0.1f);
		}
	}

	[Fact]
	public void ShipTutorialLeadsToIslandOneItsShipAndTheFishCollect()
	{
		using (TestGame game = Start())
		{
			// An empty levels object starts the ship tutorial at SeaArea on island 1. The 5 stored
			// fish make collecting possible for its last step.
			MapState(game)["levels"] = new JsonObject();
			MapState(game)["collectFish"] = 5;
			Open(game);
			Assert.Equal(MapShipGuideStatus.SeaArea, MapShipGuide.Instance.CurrentMapShipGuideStatus);
			Assert.Equal(1, MapModel.Instance.CurrentIslandNum);
			Assert.True(CollectFishController.instance.CanCollect());
			// Each step moves the guide on: the ship tap leads to UIShip, the purchase to
			// FishCollect, and the collect tap ends it by destroying the guide and restoring its
			// statics. Level 1 is stored, yet money stays at 50,000.
			TapShip(game, 1);
			Assert.Equal(MapShipGuideStatus.UIShip, MapShipGuide.Instance.CurrentMapShipGuideStatus);
			game.Do("click ShipLevelUp(Clone)/button");
			game.host.Wait(2f);
			Assert.Equal(MapShipGuideStatus.FishCollect, MapShipGuide.Instance.CurrentMapShipGuideStatus);
			Assert.Contains("Tap a fishing boat", game.Do("show MapGuide(Clone)"));
			game.Do("click UI_Map(Clone)/FishCollect");
			game.host.Wait(1f);
			Assert.Null(MapShipGuide.Instance);
			Assert.False(MapShipGuide.isGuiding);
			Assert.True(MapShipGuide.canRaycast);
			Assert.Equal(1, (int)MapState(game)["levels"]["1"]);
			Assert.Equal(50000, Global.userData.money);
		}
	}

	[Fact]
	public void IslandsLoadWhereTheMapTurnsAndFailedLoadsAreRetried()
	{
		using (TestGame game = Start())
		{
			Open(game);
			// Turning to island 5 must load that island, held at index 4.
			game.Do("run MapOperate.Instance.MoveToIsLand 5");
			game.host.Wait(0.5f);
			Assert.NotNull(MapScene.Instance.isLands[4]);
		}
		using (TestGame game = Start())
		{
			// Empty files named after two bundles, with those bundles unloaded, make island 2 and
			// the first scene part fail to load. Once the files are deleted, a drag must retry and
			// load both.
			string island = System.IO.Path.Combine(game.folder, "map_island_2"), scene = System.IO.Path.Combine(game.folder, "map_scene_1");
			System.IO.File.WriteAllBytes(island, new byte[0]);
			System.IO.File.WriteAllBytes(scene, new byte[0]);
			AssetBundleManager.Unload("map_island_2", true);
			AssetBundleManager.Unload("map_scene_1", true);
			Open(game);
			Assert.Null(MapScene.Instance.isLands[1]);
			Assert.Null(MapScene.Instance.MapSceneParts[0]);
			System.IO.File.Delete(island);
			System.IO.File.Delete(scene);
			game.Do("drag 0 500 0 0");
			game.host.Wait(2f);
			Assert.NotNull(MapScene.Instance.isLands[1]);
			Assert.NotNull(MapScene.Instance.MapSceneParts[0].Scene);
		}
	}

	[Fact]
	public void FailedMapDataSkipsTheMapAndAnIslandGainedLaterGrowsTheData()
	{
		using (TestGame game = Start())
		{
			Open(game);
			game.Do("click UI_Map(Clone)/Back_FromMapToIsland");
			game.host.Wait(2f);
			// With requestSuccess cleared, the map isn't entered: scene parts stay uninitialized
			// and no UI_Map appears.
			MapModel.Instance.requestSuccess = false;
			Open(game);
			Assert.False(MapScene.Instance.IsInitAllParts);
			Assert.Null(UI_Map.Instance);
		}
		using (TestGame game = Start())
		{
			// The working route is kept so it can be put back. After a failed entry the player
			// gains islands up to 6, and CanLevelUpShips reads 0 while data is missing. The next
			// successful entry grows IslandInfos to six.
			var getData = game.host.server.Routes["bigMap/getData"];
			game.host.server.Add("bigMap/getData", r => GameServer.Fail(-500));
			Open(game);
			game.host.Wait(1.5f);
			Global.userData.maxIslandId = Global.islandData.islandId = 6;
			game.Player["maxPlanet"] = 6;
			Assert.Equal(0, MapModel.Instance.CanLevelUpShips());
			game.host.server.Add("bigMap/getData", getData);
			Open(game);
			Assert.Equal(CameraStatus.Map, Global.camera.status);
			Assert.Equal(6, MapModel.Instance.IslandInfos.Length);
		}
	}

	[Fact]
	public void ShipTutorialWaitsForFishAndItsStoppedMoveFreesTheInput()
	{
		using (TestGame game = Start())
		{
			MapState(game)["levels"] = new JsonObject();
			Open(game);
			Assert.Equal(MapShipGuideStatus.SeaArea, MapShipGuide.Instance.CurrentMapShipGuideStatus);
			// Moving to island 3 during the tutorial and announcing the Map camera again leaves
			// input locked. Hiding the guide while PetGuide is guiding, then clearing that flag,
			// must still unlock input within 2 seconds.
			game.Do("run MapOperate.Instance.MoveToIsLand 3");
			EventCenter.Invoke("CameraStatus", (int)CameraStatus.Map);
			game.host.Wait(0.5f);
			Assert.True(Global.locked);
			PetGuide.isGuiding = true;
			MapShipGuide.Instance.CurrentMapShipGuideStatus = MapShipGuideStatus.Hide;
			PetGuide.isGuiding = false;
			game.host.Wait(2f);
			Assert.False(Global.locked);
		}
		using (TestGame game = Start())
		{
			// Starting on island 1 with no levels, the map is entered and left across two
			// sign-ins, and a third entry must still reach the Map camera.
			game.Player["planet"] = 1;
			MapState(game)["levels"] = new JsonObject();
			EventCenter.Invoke("Logout");
			Assert.True(game.host.WaitUntil(() => Global.gameStatus == GameStatus.Playing, 10f));
			game.Do("wait 2");
			Open(game);
			game.Do("click UI_Map(Clone)/Back_FromMapToIsland");
			game.host.Wait(2f);
			EventCenter.Invoke("Logout");
			Assert.True(game.host.WaitUntil(() => Global.gameStatus == GameStatus.Playing, 10f));
			game.Do("wait 2");
			Open(game);
			game.Do("click UI_Map(Clone)/Back_FromMapToIsland");
			game.host.Wait(2f);
			Open(game);
			Assert.Equal(CameraStatus.Map, Global.camera.status);
		}
	}

	[Fact]
	public void OneFishLoopTicksAfterASecondEntryAndWithoutTheCounter()
	{
		using (TestGame game = Start())
		{
			Open(game);
			game.Do("click UI_Map(Clone)/Back_FromMapToIsland");
			game.host.Wait(2f);
			Open(game);
			TapShip(game, 2);
			game.Do("click ShipLevelUp(Clone)/button");
			game.host.Wait(2f);
			int start = CollectFishController.instance.fishCollect;
			game.host.Wait(6f);
			Assert.Equal(start + 3, CollectFishController.instance.fishCollect);

			// After a second entry and a purchase the count still rises 3 per 6 seconds, not
			// double. With the counter and the private mFishCountText cleared by reflection, the
			// loop keeps ticking at 2 fish per 4 seconds.
			UI_Map.Instance.FishCollect = null;
			typeof(CollectFishController).GetField("mFishCountText", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(CollectFishController.instance, null);
			start = CollectFishController.instance.fishCollect;
			game.host.Wait(4f);
			Assert.Equal(start + 2, CollectFishController.instance.fishCollect);
		}
	}
}
