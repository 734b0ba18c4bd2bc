/*
 * Tests several UI widgets and helpers by building GameObjects directly, advancing a simulated
 * engine with EngineHost, and sending clicks through EventSystem.HostClick. Each test then checks
 * the widget's visible state or the shared Global flags. Popup and Global keep static state, so
 * the popup test clears it and supplies its own mask asset before it starts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WidgetTests
{
	/// <summary>
	/// xUnit creates a new instance for each test, so the engine host is reset before every test.
	/// </summary>
	public WidgetTests()
	{
		EngineHost.Reset();
	}

	[Fact]
	public void MultiKeyDictionaryIndexerAddsWhileContainsKeyDoesNot()
	{
		MultiKeyDictionary<string, int, string> dict = new MultiKeyDictionary<string, int, string>();
		Assert.False(dict.ContainsKey("a", 1));
		Assert.Empty(dict);
		// Indexing with only the outer key "a" creates its inner map, which ContainsKey did not
		// do, so the assignment then adds the pair.
		dict["a"][1] = "one";
		Assert.True(dict.ContainsKey("a", 1));
		Assert.False(dict.ContainsKey("a", 2));
		// Reading dict["b"] also adds an empty inner map, so Count reaches 2: one each for "a" and
		// "b".
		Assert.Empty(dict["b"]);
		Assert.Equal(2, dict.Count);
	}

	[Fact]
	public void DungeonHpBarFollowsRemainingHp()
	{
		GameObject go = new GameObject("HP");
		DungeonHpManager hp = go.AddComponent<DungeonHpManager>();
		hp.hpObj = new GameObject("Bar", typeof(RectTransform));
		hp.hpObj.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 20);
		hp.Hp = new GameObject("Hp").AddComponent<Text>();
		hp.percentTXT = new GameObject("Percent").AddComponent<Text>();
		hp.totalHp = 1000;
		hp.remainHp = 250;
		hp.percent = 25;
		// The width 200 is scaled by 250/1000 to 50, and the height of 20 is unchanged.
		hp.UpdateLength();
		Assert.Equal(new Vector2(50, 20), hp.hpObj.GetComponent<RectTransform>().sizeDelta);
		Assert.Equal("250/1000", hp.Hp.text);
		Assert.Equal("25%", hp.percentTXT.text);
		// The full width is kept from the first call, so the bar can grow again.
		hp.remainHp = 1000;
		hp.UpdateLength();
		// At 1000/1000 the stored full width of 200 comes back.
		Assert.Equal(200, hp.hpObj.GetComponent<RectTransform>().sizeDelta.x);
	}

	[Fact]
	public void TextColorGradientColoursOnlyWhileEnabled()
	{
		GameObject go = new GameObject("Title");
		go.AddComponent<Text>();
		TextColorGradient gradient = go.AddComponent<TextColorGradient>();
		gradient.direction = TextColorGradient.ColorDirection.vertical;
		VertexHelper vh = new VertexHelper();
		// Four vertices make one quad, and vertex 3 is the one checked.
		for (int i = 0; i < 4; i++)
			vh.AddVert(Vector3.zero, Color.red, Vector2.zero);
		UIVertex vert = new UIVertex();
		gradient.enabled = false;
		// While the component is disabled, ModifyMesh leaves the vertices red.
		gradient.ModifyMesh(vh);
		vh.PopulateUIVertex(ref vert, 3);
		Assert.Equal((Color32)Color.red, vert.color);
		gradient.enabled = true;
		gradient.ModifyMesh(vh);
		vh.PopulateUIVertex(ref vert, 3);
		Assert.Equal((Color32)Color.black, vert.color);
	}

	[Fact]
	public void TabGroupSelectsOnClickAndFiresOnChangedOnce()
	{
		GameObject go = new GameObject("Tabs");
		TabGroup tabs = go.AddComponent<TabGroup>();
		tabs.buttons = new Button[2];
		for (int i = 0; i < 2; i++)
		{
			tabs.buttons[i] = new GameObject("Tab" + i).AddComponent<Button>();
			tabs.buttons[i].transform.SetParent(go.transform);
		}
		List<int> changes = new List<int>();
		tabs.onChanged = changes.Add;
		EngineHost.Frame();
		EventSystem.HostClick(tabs.buttons[1].gameObject);
		// Clicking the already selected tab a second time must not add another entry to changes.
		EventSystem.HostClick(tabs.buttons[1].gameObject);
		Assert.Equal(1, tabs.selectedIndex);
		Assert.False(tabs.buttons[1].interactable);
		Assert.True(tabs.buttons[0].interactable);
		// An out-of-range index is reported to onChanged as -1.
		tabs.selectedIndex = 5;
		Assert.Equal(new[] { 1, -1 }, changes);
	}

	/// <summary>
	/// The object stays inactive until type and mask flags are set, so its activation callbacks see
	/// the final values.
	/// </summary>
	static Popup NewPopup(Transform parent, PopupType type)
	{
		GameObject go = new GameObject(type.ToString(), typeof(RectTransform));
		go.SetActive(false);
		go.transform.SetParent(parent);
		Popup popup = go.AddComponent<Popup>();
		popup.type = type;
		popup.showMask = false;
		popup.showSecondBlackMask = true;
		go.SetActive(true);
		return popup;
	}

	/// <summary>
	/// Unity names instantiated copies of the "Mask" object "Mask(Clone)", so only those direct
	/// children are counted.
	/// </summary>
	static int Masks(Transform parent)
	{
		int count = 0;
		foreach (Transform child in parent)
			if (child.name == "Mask(Clone)") count++;
		return count;
	}

	[Fact]
	public void PopupClosedWhileWaitingStaysClosedAndEachHideFadesItsOwnMask()
	{
		// The popup's static state is cleared, and the mask asset it copies is supplied.
		Popup.Reset();
		Global.assets.secondBlackMask = new GameObject("Mask", typeof(RectTransform), typeof(Image));
		Transform canvas = new GameObject("Canvas", typeof(RectTransform)).transform;
		Popup slider = NewPopup(canvas, PopupType.Slider), fade = NewPopup(canvas, PopupType.Fade);
		CoroutineProxy.Start(slider.Show());
		EngineHost.Run(1);
		// The fade popup waits for the slider's 0.4 s hide and is closed meanwhile.
		CoroutineProxy.Start(slider.Hide());
		CoroutineProxy.Start(fade.Show());
		EngineHost.Frame();
		CoroutineProxy.Start(fade.Hide());
		EngineHost.Run(1);
		Assert.False(fade.gameObject.activeSelf);
		Assert.False(Global.isPopup);
		Assert.True(Global.interactable);
		Assert.Equal(0, Masks(canvas));

		// Shown again within its mask's 0.4 s fade-out: the new mask stays, the old one goes.
		CoroutineProxy.Start(fade.Show());
		EngineHost.Run(1);
		CoroutineProxy.Start(fade.Hide());
		// Waiting 0.35 s falls inside the 0.4 s fade-out, so the old mask still exists when the
		// popup is shown again.
		EngineHost.Run(0.35f);
		CoroutineProxy.Start(fade.Show());
		EngineHost.Run(1);
		Assert.Equal(1, Masks(canvas));
		CoroutineProxy.Start(fade.Hide());
		EngineHost.Run(1);
		Assert.Equal(0, Masks(canvas));
	}
}
