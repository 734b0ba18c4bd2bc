/*
 * Exercises the footer menu and the screens it opens through TestGame's command strings, and tests
 * the VirtualList component on its own. Start only waits for the signed-in game. Restart stops the
 * host and starts it again from the same settings.json, so tests can check what survives a
 * restart. OpenMenuItem opens the menu and taps one item by its name under Container/Items.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class MenuTests
{
	static TestGame Start()
	{
		TestGame game = new TestGame();
		game.Do("wait 2");
		return game;
	}

	static void Restart(TestGame game)
	{
		game.host.Stop();
		// Reusing the folder's settings.json is what carries saved settings and the chosen
		// language across the restart.
		game.host.Start(Path.Combine(game.folder, "settings.json"));
		Assert.True(game.host.WaitUntil(() => Global.gameStatus == GameStatus.Playing, 10f));
		game.Do("wait 2");
	}

	static void OpenMenuItem(TestGame game, string item)
	{
		game.Do("click UI_Menu/Foot/Button");
		game.Do("click UI_Menu/Container/Items/" + item);
		game.Do("wait 2");
	}

	[Fact]
	public void FootButtonOpensTheMenuWithThePlayersFiguresAndTheBackKeyClosesIt()
	{
		using (TestGame game = Start())
		{
			// The open menu shows the default player: Captain, 50,000 coins, 120 diamonds, 30 tili
			// and level 12.
			game.Do("click UI_Menu/Foot/Button");
			string menu = game.Do("show UI_Menu");
			Assert.True(UIMenu.isShow);
			Assert.Contains("Name: \"Captain\"", menu);
			Assert.Contains("money: \"50,000\"", menu);
			Assert.Contains("diamond: \"120\"", menu);
			Assert.Contains("tili: \"30\"", menu);
			Assert.Contains("level: \"12\"", menu);
			Assert.Contains("Items", menu);
			// Nothing sets the pet badge, so it stays hidden.
			Assert.DoesNotContain("Notice", game.Do("show UI_Menu/Container/Items/Pet"));
			// The menu's own popup leaves its button alone, so the button closes the menu too.
			game.Do("wait 3");
			game.Do("click UI_Menu/Foot/Button");
			game.Do("wait 3");
			Assert.False(UIMenu.isShow);
			// Escape also closes an open menu and removes its Container from the hierarchy.
			game.Do("click UI_Menu/Foot/Button");
			game.Do("wait 3");
			game.Do("key Escape");
			game.Do("wait 1");
			Assert.False(UIMenu.isShow);
			Assert.DoesNotContain("Container", game.Do("show UI_Menu"));
		}
	}

	[Fact]
	public void MenuItemClosesTheMenuOpensItsScreenAndTheBackKeyReturnsToTheMenu()
	{
		using (TestGame game = Start())
		{
			// The leaderboard item shows only with the gift code on: signed in again with it.
			game.Player["showGiftCode"] = true;
			EventCenter.Invoke("Logout");
			Assert.True(game.host.WaitUntil(() => Global.gameStatus == GameStatus.Playing, 10f));
			game.Do("wait 2");
			OpenMenuItem(game, "Leaderboards");
			Assert.False(UIMenu.isShow);
			// While an item's screen is open the footer button is disabled and input stays
			// unlocked; Escape closes the screen and brings the menu back.
			Assert.False(game.host.Find("UI_Menu/Foot/Button").GetComponent<Button>().interactable);
			Assert.StartsWith("LeaderboardPanel(Clone)", game.Do("show LeaderboardPanel(Clone)"));
			Assert.False(Global.locked);
			game.Do("key Escape");
			game.Do("wait 3");
			Assert.Null(game.host.Find("LeaderboardPanel(Clone)"));
			Assert.True(UIMenu.isShow);

			// Four windows closed after the menu's own (settings and three of its panels) leave the menu in place.
			game.Do("click UI_Menu/Container/Items/Settings");
			foreach (string panel in new[] { "helpButton", "feedbackButton", "bigAboutButton" })
			{
				game.Do("click SettingsPanel(Clone)/" + panel);
				game.Do("key Escape");
			}
			game.Do("key Escape");
			game.Do("wait 3");
			Assert.Contains("Items", game.Do("show UI_Menu"));
		}
	}

	[Fact]
	public void NameInTheMenuOpensTheVIPScreen()
	{
		using (TestGame game = Start())
		{
			game.Do("click UI_Menu/Foot/Button");
			game.Do("click UI_Menu/Container/myName");
			game.Do("wait 2");
			Assert.False(UIMenu.isShow);
			Assert.StartsWith("UI_VIP(Clone)", game.Do("show UI_VIP(Clone)"));
		}
	}

	[Fact]
	public void GuestsRenameIsKeptByTheServer()
	{
		using (TestGame game = new TestGame(waitForPlaying: false))
		{
			// The guest flag is set on the server record before sign-in finishes, so the client
			// signs in as a guest; the typed name must reach the server's record.
			game.host.server.FindPlayer("10001")["isGuest"] = true;
			Assert.True(game.host.WaitUntil(() => Global.gameStatus == GameStatus.Playing, 10f));
			game.Do("wait 2");
			OpenMenuItem(game, "ChangeName");
			game.Do("type UI_ChangeName(Clone)/input Bosun");
			game.Do("click UI_ChangeName(Clone)/okButton");
			game.Do("wait 1");
			Assert.Equal("Bosun", GameServer.GetString(game.Player, "name"));
		}
	}

	[Fact]
	public void SettingsPersistAcrossARestartAndTheMuteButtonSurvivesTheSliders()
	{
		using (TestGame game = Start())
		{
			OpenMenuItem(game, "Settings");
			Assert.Contains("userId: \"User ID: 10001\"", game.Do("show SettingsPanel(Clone)"));
			// Sliding music to 0 sets musicOff, and 0.5 clears it. After the restart the sound
			// mute must still be on, although the sound slider shows 0.8.
			game.Do("slide SettingsPanel(Clone)/musicSlider 0");
			Assert.True(Settings.musicOff);
			game.Do("slide SettingsPanel(Clone)/musicSlider 0.5");
			Assert.False(Settings.musicOff);
			game.Do("click SettingsPanel(Clone)/soundOffButton");
			Assert.True(Settings.soundOff);
			Restart(game);
			OpenMenuItem(game, "Settings");
			Assert.Equal(0.5f, Settings.music);
			Assert.True(Settings.soundOff);
			Assert.Contains("soundSlider [slider 0.8]", game.Do("show SettingsPanel(Clone)"));
		}
	}

	[Fact]
	public void DisconnectSignsInAgainWithOneMenu()
	{
		using (TestGame game = Start())
		{
			OpenMenuItem(game, "Settings");
			// Disconnect signs in again. Afterwards exactly one UIMenu and one UIChatTip exist,
			// settings is gone, and tapping ClickArea closes the menu with isPopup false.
			game.Do("click SettingsPanel(Clone)/disconnetButton");
			Assert.True(game.host.WaitUntil(() => Global.gameStatus == GameStatus.Playing, 10f));
			game.Do("wait 2");
			Assert.Single(Object.FindObjectsOfType<UIMenu>());
			Assert.Single(Object.FindObjectsOfType<UIChatTip>());
			Assert.Null(game.host.Find("SettingsPanel(Clone)"));
			game.Do("click UI_Menu/Foot/Button");
			Assert.True(UIMenu.isShow);
			game.Do("click UI_Menu/Container/ClickArea");
			game.Do("wait 1");
			Assert.False(Global.isPopup);
		}
	}

	[Fact]
	public void RatingPostsTheScoreAndShowsRewardOnceThenThanks()
	{
		using (TestGame game = Start())
		{
			const string stars = "UI_RatePanel(Clone)/Container/BackGround/Box1/";
			// The panel opens with score 3, and a star tap sets it to 5. OK posts it as rateMark
			// and shows box3. The diamond reward (120 to 130) arrives only when the panel is
			// closed.
			game.Do("run UIRatePanel.Show Rate 0");
			game.Do("wait 1");
			Assert.Equal(3, UIRatePanel.score);
			game.Do("click Canvas/" + stars + "StarContainer/Stars/5");
			Assert.Equal(5, UIRatePanel.score);
			game.Do("click Canvas/" + stars + "OK");
			game.Do("wait 1");
			UIRatePanel panel = Object.FindObjectOfType<UIRatePanel>();
			Assert.True(panel.box3.activeSelf);
			Assert.Equal(5, (int)game.Player["rateMark"]);
			Assert.Equal(120, Global.userData.diamond);
			game.Do("click Canvas/UI_RatePanel(Clone)/Container/BackGround/Close");
			Assert.Equal(130, Global.userData.diamond);
			Assert.False(UIRatePanel.isActive);

			// A second rating posts the default 3 and shows box2 instead of box3.
			game.Do("run UIRatePanel.Show Rate 0");
			game.Do("wait 1");
			game.Do("click Canvas/" + stars + "OK");
			game.Do("wait 1");
			Assert.True(panel.box2.activeSelf);
			Assert.Equal(3, (int)game.Player["rateMark"]);

			// With the server stopped, OK must show the request-failed message.
			game.host.server.Stop();
			game.Do("run UIRatePanel.Show Rate 0");
			game.Do("wait 1");
			game.Do("click Canvas/" + stars + "OK");
			Assert.Contains("The request failed", game.Do("show Canvas"));
		}
	}

	[Fact]
	public void LanguagePickedThroughTheFeedbackCommandIsKeptForTheNextStart()
	{
		using (TestGame game = Start())
		{
			OpenMenuItem(game, "Settings");
			game.Do("click SettingsPanel(Clone)/feedbackButton");
			// Typing #language into feedback turns on the language selector, and every option must
			// have a Language resource. Picking option 1 requests a quit; after the restart German
			// is current and the settings text is German.
			game.Do("type FeedbackPanel(Clone)/content #language");
			Assert.True(FeedbackPanel.Commond.showLanguage);
			LanguageSelector selector = Object.FindObjectOfType<LanguageSelector>();
			Assert.All(selector.languageDrop.options, o => Assert.NotNull(Resources.Load<TextAsset>("Language/" + o.text)));
			game.Do("slide LanguageSelector(Clone)/languageDrop 1");
			Assert.True(Application.quitRequested);
			Restart(game);
			Assert.Equal("German", Language.CurrentLanguage);
			OpenMenuItem(game, "Settings");
			Assert.Contains("userId: \"Benutzer-ID: 10001\"", game.Do("show SettingsPanel(Clone)"));
			// showLanguage is static, so it is cleared for the tests that follow.
			FeedbackPanel.Commond.showLanguage = false;
		}
	}

	[Fact]
	public void VirtualListFillsOnlyVisibleRowsAndRecyclesThemWhenTheCountChanges()
	{
		// Builds a list outside the game: a 100-high mask over 1000-high content, rows at most 50
		// high, with callbacks that record which indexes are requested and released.
		EngineHost.Reset();
		Global.assets = new GlobalAssets();
		Global.assets.Load();
		VirtualList.Initialize();
		GameObject listObject = new GameObject("List", typeof(RectTransform), typeof(ScrollRect));
		GameObject mask = new GameObject("Mask", typeof(RectTransform), typeof(RectMask2D));
		mask.transform.SetParent(listObject.transform, false);
		((RectTransform)mask.transform).sizeDelta = new Vector2(100, 100);
		GameObject content = new GameObject("Content", typeof(RectTransform), typeof(VerticalLayoutGroup));
		content.transform.SetParent(mask.transform, false);
		((RectTransform)content.transform).sizeDelta = new Vector2(100, 1000);
		content.transform.localPosition = new Vector3(0, -450, 0);
		listObject.GetComponent<ScrollRect>().content = (RectTransform)content.transform;
		VirtualList list = listObject.AddComponent<VirtualList>();
		list.itemMaxWidth = 100;
		list.itemMaxHeight = 50;
		List<int> requested = new List<int>();
		List<int> released = new List<int>();
		list.requestItem = i => { requested.Add(i); return new GameObject("Row" + i, typeof(RectTransform)).transform; };
		list.releaseItem = (row, i) => released.Add(i);

		list.itemCount = 20;
		// After 20 frames with 20 items, only rows 0 to 2 have been requested.
		for (int i = 0; i < 20; i++)
			EngineHost.Frame();
		Assert.Equal(new[] { 0, 1, 2 }, requested);
		List<VirtualListItem> made = new List<VirtualListItem>(content.GetComponentsInChildren<VirtualListItem>());

		// Cutting the count to 2 releases rows 0, 1 and 2 at once. The rows left under content are
		// ones made earlier, not new ones.
		list.itemCount = 2;
		Assert.Equal(new[] { 0, 1, 2 }, released);
		Assert.Equal(2, list.itemCount);
		Assert.All(content.GetComponentsInChildren<VirtualListItem>(), item => Assert.Contains(item, made));
	}
}
