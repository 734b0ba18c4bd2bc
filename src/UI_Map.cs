/*
 * Runs the map screen's UI and the camera and scene transitions between the island and the map.
 * Initialize loads one instance from "Map/UI_Map" and keeps it in the static Instance. Show and
 * BackToIsland start the transition coroutines, which use currentMapControlStatus to refuse
 * overlapping runs, load or release MapScene, move the camera and raise EventCenter window events.
 * Each frame, Update slides the side panels in or out depending on global popup, island-search and
 * camera state. Fish collection loops a fill animation until StopFishLoadingAniamtion is called.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_Map : MonoBehaviour {
	public static UI_Map Instance;
	/// <summary>
	/// Kept static so that OnDestroy can unload the asset that Initialize loaded.
	/// </summary>
	private static GameAssetRequest request;

	/// <summary>
	/// ToMap and ToIsland are in-progress states. While either is set, Control_MapToIsland refuses
	/// to start.
	/// </summary>
	private enum MapControlStatus
	{
		none,
		ToMap,
		Map,
		ToIsland,
		Island
	}
	
	[SerializeField]
	private GameObject Back_FromMapToIsland;
	public GameObject Cloud{
		get{return mCloud;}
	}
	private GameObject mapPrefab;
	private GameObject mapSkyPrefab;
	private GameObject map;
	private GameObject mapSky;
	
	[SerializeField]
	private UIShaker fishUIshaker;
	public GameObject FishCollect;
	[SerializeField]
	private GameObject FishCollectClickEffect;
	[SerializeField]
	private GameObject FishIncreaseEffect;
	[SerializeField]
	private GameObject FishPrototype;
	[SerializeField]
	private GameObject FishEndPositin;
	public RectTransform MapShipGuide_FishCollect{
		get{return FishPrototype.GetComponent<RectTransform>();}
	}
	[SerializeField]
	private Image FishLoading;
	/// <summary>
	/// true when no loading fill is running. Control_MapToIsland will not leave the map while it is
	/// false.
	/// </summary>
	private bool StopFishLoading = true;
	[SerializeField]
	private GameObject mCloud;
	
	private static GameObject uiMapPrefab;
	private static GameObject uiMap;
	[SerializeField]
	private FindNewIslandSharkUI sharkUI;
	private MapControlStatus currentMapControlStatus = MapControlStatus.none;
	private bool uiVisible = false;
	
	private RectTransform _right;
	/// <summary>
	/// These four properties look up children under "UI" on first use and cache them. Each path
	/// must exist, or FindChild returns null and the next call throws.
	/// </summary>
	private RectTransform right{
		get{
			if(_right == null){
				_right = transform.FindChild("UI").FindChild("Right").GetComponent<RectTransform>();
			}
			return _right;
		}
	}
	private RectTransform _left;
	private RectTransform left{
		get{
			if(_left == null){
				_left = transform.FindChild("UI").FindChild("Left").GetComponent<RectTransform>();
			}
			return _left;
		}
	}
	private RectTransform _back_FromMapToIsland;
	private RectTransform back_FromMapToIsland{
		get{
			if(_back_FromMapToIsland == null){
				_back_FromMapToIsland = transform.FindChild("UI").FindChild("Back_FromMapToIsland").GetComponent<RectTransform>();
			}
			return _back_FromMapToIsland;
		}
	}
	private RectTransform _totalFishUI;
	private RectTransform totalFishUI{
		get{
			if(_totalFishUI == null){
				_totalFishUI = transform.FindChild("UI").FindChild("TotalFishUI").GetComponent<RectTransform>();
			}
			return _totalFishUI;
		}
	}
	
	void Awake()
	{
		// Awake sets Instance directly, so the static is also valid for a copy that did not come
		// from Initialize.
		Instance = this;
		Back_FromMapToIsland.SetActive(false);
		StartCoroutine(initCollectFishStatus());
	}

	void Start()
	{
		string dailyMoneyForm = Language.GetText("Map.DailyMoneyForm");
		string perDay = dailyMoneyForm.Substring(dailyMoneyForm.IndexOf('/'));
		totalFishUI.transform.GetChild(0).GetChild(1).GetChild(2).GetComponent<Text>().text = perDay;
	}
	void Update()
	{
		// The panels show only when no popup is open, no island search is running and the camera
		// is on the map. UIMapToggle returns early when nothing changed, so tweens start only on a
		// transition.
		UIMapToggle(!Global.isPopup && !Global.isFindingNewIsland && Global.camera.status == CameraStatus.Map);
	}
	void OnDestroy()
	{
		// Clearing the statics lets a later Initialize load and instantiate the prefab again.
		// Setting interactable to true restores Global.interactable if this object had turned it
		// off.
		request.Unload();
		Destroy(map);
		Destroy(mapSky);
		EventCenter.RemoveListener("WindowChange", Instance.BtnBackToIsland);
		uiMapPrefab = null;
		Destroy(uiMap);
		uiMap = null;
		Destroy(Back_FromMapToIsland);
		Destroy(FishCollect);
		Destroy(FishCollectClickEffect);
		Destroy(FishIncreaseEffect);
		Destroy(FishPrototype);
		Destroy(FishEndPositin);
		Destroy(sharkUI);
		Instance = null;
		interactable = true;
	}
	public static IEnumerator Initialize()
	{
		// Does nothing while an instance exists. Otherwise it waits for the async load,
		// instantiates the prefab and parks the panels off screen.
		if(Instance == null){
			request = GameAssets.LoadAsync<GameObject>("Map/UI_Map");
			yield return request;
			uiMapPrefab = request.asset as GameObject;
			uiMap = Instantiate(uiMapPrefab) as GameObject;
			Instance = uiMap.GetComponent<UI_Map>();
			Instance.initUI();
		}
	}
	private void initUI()
	{
		// These x values match the hidden positions in UIMapToggle (300, -300, -55, 350), so the
		// first show slides each panel in from off screen.
		Vector2 pos = right.anchoredPosition;
		pos.x = 300;
		right.anchoredPosition = pos;
		pos.x = -300;
		left.anchoredPosition = pos;
		pos = back_FromMapToIsland.anchoredPosition;
		pos.x = -55;
		back_FromMapToIsland.anchoredPosition = pos;
		pos = totalFishUI.anchoredPosition;
		pos.x = 350;
		totalFishUI.anchoredPosition = pos;
	}
	
	public void Show()
	{
		CoroutineProxy.Start(Control_IslandToMap());
	}
	
	public void BackToIsland()
	{
		CoroutineProxy.Start(Control_MapToIsland());
	}
	
	public void BtnBackToIsland(object o = null)
	{
		CoroutineProxy.Start(Control_MapToIsland());
	}
	
	public IEnumerator Control_MapToIsland()
	{
		// Refuses while a transition is running, the ship guide is active, or the fish loading
		// fill has not been stopped.
		if(currentMapControlStatus == MapControlStatus.ToIsland || 
		   currentMapControlStatus == MapControlStatus.ToMap || MapShipGuide.isGuiding || !StopFishLoading){
			yield break;
		}
		currentMapControlStatus = MapControlStatus.ToIsland;
		Back_FromMapToIsland.SetActive(false);
		GameObject ShipLevelUpGO = GameObject.Find("ShipLevelUp(Clone)");
		if(ShipClick.instance != null && ShipLevelUpGO != null){
			Destroy(ShipLevelUpGO);
		}
		if(MapShipGuide.Instance != null && MapShipGuide.Instance.NeedGuide){
			MapShipGuide.Instance.CurrentMapShipGuideStatus = MapShipGuideStatus.Hide;
		}
		// Order: move the camera to the sky, release the map scene, restore the 1000 far plane,
		// play the camera back to the island, schedule destruction of this object, then close the
		// window and reset the model's rotation and selected island.
		yield return Global.camera.Play(CameraStatus.Sky, 0);
		yield return MapScene.Release();
		SetCameraFarClipPlane(true);
		yield return Back();
		yield return DestroyMap();
		BackInfo info = new BackInfo(name);
		info.isCleanList = true;
		EventCenter.Invoke("CloseWindow", info);
		currentMapControlStatus = MapControlStatus.Island;
		if(MapModel.Instance != null){
			MapModel.Instance.Rotation = 0;
			MapModel.Instance.currentIslandNum = -1;
		}
	}
	
	public IEnumerator Control_IslandToMap(ToMapType toMapType = ToMapType.Normal)
	{
		// Only a running ToMap transition blocks this coroutine. Global.locked stays true until
		// loading succeeds, and each failure path clears it.
		if(currentMapControlStatus == MapControlStatus.ToMap){
			yield break;
		}
		currentMapControlStatus = MapControlStatus.ToMap;
		Global.locked = true;
		yield return IslandToSky();
		BackInfo info = new BackInfo(name);
		info.close = BackToIsland;
		EventCenter.Invoke("WindowChange", info);
		
		CoroutineProxy.Start(MapModel.SetFishCount());
		// Waits for the fish-count request to finish, because island data is only checked once no
		// request is in flight.
		while(MapModel.Instance.requesting){
			yield return 0;
		}
		// Island data counts as missing when it is null or the first island's CurrentlLevel is -1.
		// In that case it is requested again, and on failure the player is sent back through
		// InitMapFaile.
		if(MapModel.Instance.IslandInfos == null || MapModel.Instance.IslandInfos[0].CurrentlLevel == -1){
			if(MapModel.Instance.requesting){
				yield return new WaitForSeconds(0.5f);
			}
			Coroutine c_InitIslandInfos = CoroutineProxy.Start(MapModel.Instance.RequestData());
			yield return c_InitIslandInfos;
			if(!MapModel.Instance.requestSuccess){
				Debug.LogError("进入大地图失败，重新请求。");
				yield return InitMapFaile();
				Global.locked = false;
				yield break;
			}
		}
		Utils.SetMainUIActive(false);
		EventCenter.Invoke("MapEnter", null);
		yield return new WaitForSeconds(0.3f);
		yield return MapScene.Initialization(toMapType);
		if(!MapModel.Instance.requestSuccess){
			if(toMapType == ToMapType.FindNewIsland){
				yield return Global.camera.EnableAnimator(true);
			}
			yield return InitMapFaile();
			Global.locked = false;
			yield break;
		}
		// Applies the short 4.45 far plane used on the map, before the coroutine waits for every
		// scene part to initialize.
		SetCameraFarClipPlane(false);
		while(!MapScene.Instance.IsInitAllParts){
			yield return 0;
		}
		if(toMapType == ToMapType.FindNewIsland){
			// Island ids start at 1, so the road for the new island is at islandId-1. Waiting
			// until every link in that chain exists prevents ChangeShader from running on a
			// missing road.
			while(MapScene.Instance == null || MapScene.Instance.RoadSAndSceneSRoot == null || MapScene.Instance.RoadSAndSceneSRoot.RoadS == null || MapScene.Instance.RoadSAndSceneSRoot.RoadS[Global.islandData.islandId-1] == null){
				yield return 0;
			}
			MapScene.Instance.RoadSAndSceneSRoot.ChangeShader(Global.islandData.islandId);
		}
		yield return Global.camera.Play(CameraStatus.Map, 0);
		yield return new WaitForSeconds(0.1f);
		
		Back_FromMapToIsland.SetActive(true);
		// Input unlocks before the new-island sequence. The status becomes Map only after it
		// finishes, so Control_MapToIsland still sees ToMap and refuses during that time.
		Global.locked = false;
		if(toMapType == ToMapType.FindNewIsland){
			yield return FindNewIsland();
		}
		currentMapControlStatus = MapControlStatus.Map;
		// Map movement is enabled one second after the state becomes Map.
		yield return new WaitForSeconds(1f);
		while(MapModel.Instance == null){
			yield return 0;
		}
		MapModel.Instance.canMove = true;
	}
	private IEnumerator Back()
	{
		yield return Global.camera.Play(Global.camera.skyBackStatus, 0);
		if(!Global.isFindingNewIsland){
			Utils.SetMainUIActive(true);
		}
	}
	private IEnumerator DestroyMap()
	{
		// The destroy is delayed one second, and the coroutine yields only one frame, so the
		// caller continues while the object still exists.
		Destroy(this.gameObject, 1);
		yield return 0;
	}
	
	private void SetCameraFarClipPlane(bool far)
	{
		Global.camera.cameraComponent.farClipPlane = far ? 1000.0f : 4.45f;
	}
	
	private IEnumerator IslandToSky()
	{
		// Waits out camera moves that are already running toward play or the island before
		// starting the move to the sky.
		while(Global.camera.status == CameraStatus.ToPlay || Global.camera.status == CameraStatus.ToIsland){
			yield return 0;
		}
		yield return Global.camera.Play(CameraStatus.Sky, 0);
	}
	
	public void clickDelegate(Hashtable ht)
	{
		// Handles only tables whose type is "mainUIEvt" and that have a targetName. An empty param
		// falls back to targetName. "BuyMoney" opens the shop's spin tab, and "BuyFish" does
		// nothing.
		if(ht.ContainsKey("type") && ht.ContainsKey("targetName") && (string)ht["type"]=="mainUIEvt")
		{
			string _msg = (string)ht["param"];
			if(_msg.Length == 0){
				_msg = (string)ht["targetName"];
			}
			switch(_msg)
			{
			case "BuyMoney":{
					UIShop.ShowSpinTab();
					break;
			}
			case "BuyFish":{
					break;
			}
			}
		}
	}
	private void UIMapToggle(bool visible)
	{
		if(visible == uiVisible){
			return;
		}
		uiVisible = visible;
		Vector2 pos = right.anchoredPosition;
		if(visible){
			// Each off-then-on pair re-runs the panel's OnDisable and OnEnable when it appears. On
			// island 1 or lower, the left panel and the total-fish UI are hidden instead.
			right.gameObject.SetActive(false);
			right.gameObject.SetActive(true);
			if(MapModel.Instance.IslandId > 1){
				left.gameObject.SetActive(false);
				left.gameObject.SetActive(true);
				Instance.totalFishUI.gameObject.SetActive(false);
				Instance.totalFishUI.gameObject.SetActive(true);
				back_FromMapToIsland.gameObject.SetActive(false);
				back_FromMapToIsland.gameObject.SetActive(true);
			}else{
				Instance.totalFishUI.gameObject.SetActive(false);
				left.gameObject.SetActive(false);
			}
		}
		// Shown and hidden x values: right -40 or 300, left 135 or -300, total fish 0 or 350, back
		// button 56 or -55. Killing the running tweens first stops an old slide from fighting the
		// new one.
		pos.x = visible ? -40 : 300;
		HOTween.Kill(right);
		HOTween.To(right, Config.MainUITweenDuration,  new TweenParms().Prop("anchoredPosition",pos));
		pos.x = visible ? 135 : -300;
		HOTween.Kill(left);
		HOTween.To(left, Config.MainUITweenDuration,  new TweenParms().Prop("anchoredPosition",pos));
		pos = totalFishUI.anchoredPosition;
		pos.x = visible ? 0 : 350;
		HOTween.Kill(totalFishUI);
		HOTween.To(totalFishUI, Config.MainUITweenDuration,  new TweenParms().Prop("anchoredPosition",pos));
		pos = back_FromMapToIsland.anchoredPosition;
		pos.x = visible ? 56 : -55;
		HOTween.Kill(back_FromMapToIsland);
		HOTween.To(back_FromMapToIsland, Config.MainUITweenDuration,  new TweenParms().Prop("anchoredPosition",pos));
	}
	private IEnumerator GoBackForRequestFail()
	{
		yield return Back();
		yield return DestroyMap();
		BackInfo info = new BackInfo(name);
		info.isCleanList = true;
		EventCenter.Invoke("CloseWindow", info);
	}
		
	public void CollectFish()
	{
		// Nothing happens without a controller or when fewer fish than MinCollectCount are held.
		// The collect is posted unless the controller is both collecting and working.
		if(CollectFishController.instance == null || CollectFishController.instance.fishCollect < CollectFishController.instance.MinCollectCount){
			return;
		}
		if(!CollectFishController.instance.Collecting || !CollectFishController.instance.Working)
		{
			CoroutineProxy.Start(StartFishLoadingAnimation());
			if(MapShipGuide.isGuiding){
				MapShipGuide.Instance.CurrentMapShipGuideStatus = MapShipGuideStatus.Hide;
				// Hide is set before Destroy so the guide goes through both states, and movement
				// is re-enabled because the guide had blocked it.
				MapShipGuide.Instance.CurrentMapShipGuideStatus = MapShipGuideStatus.Destroy;
				MapModel.Instance.canMove = true;
			}
			CoroutineProxy.Start(MapModel.Instance.PostFishCollect(CollectFishController.instance.fishCollect));
		}
	}
	private IEnumerator StartFishLoadingAnimation(){
		StopFishLoading = false;
		fishUIshaker.enabled = false;
		while(true){
			// The fill grows by 0.01 per frame, about 100 frames per cycle, and wraps to 0 while
			// loading continues. After a stop request it runs to full and then exits.
			FishLoading.fillAmount += 0.01f;
			if(StopFishLoading){
				if(FishLoading.fillAmount >= 1){
					FishLoading.fillAmount = 360;
					break;
				}
			}else{
				if(FishLoading.fillAmount >= 1){
					FishLoading.fillAmount = 0;
				}
			}
			yield return 0;
		}
	}
	public void StopFishLoadingAniamtion(){
		StopFishLoading = true;
	}
	public IEnumerator FishCollectClickAnimation()
	{
    	RectTransform rectEndPosition = FishEndPositin.GetComponent<RectTransform>();
		CoroutineProxy.Start(FishClickAnimation());
		// Counts fishCollect down to 0 over 0.9 s, refreshing its text on every update. Meanwhile
		// six icon copies start 0.15 s apart, each flying for 1 s, playing a sound on arrival and
		// being destroyed after 1.5 s.
		HOTween.To(CollectFishController.instance, 0.9f, new TweenParms().Prop("fishCollect", 0).Ease(EaseType.Linear).OnUpdate(()=>{CollectFishController.instance.FishCountTextViewUpdate();}));
		
		int times = 6;
		for(int i = 0; i < times; i ++){
			GameObject fish = Instantiate(FishPrototype) as GameObject;
			fish.transform.SetParent(FishCollect.transform.parent, false);
			RectTransform rect =fish.GetComponent<RectTransform>();
			rect.position = FishPrototype.GetComponent<RectTransform>().position;
			Vector3 endPosition = rectEndPosition.position;
			HOTween.To(rect, 1f, new TweenParms().Prop("position", endPosition).
			                              OnComplete(()=>{AudioPlayer.Play("MapCollectFish.mp3");})
			                              );
			Destroy(fish, 1.5f);
			yield return new WaitForSeconds(0.15f);
		}
		// Re-enables the shaker that StartFishLoadingAnimation turned off.
		fishUIshaker.enabled = true;
		FishIncreaseAnimation();
	}
	public IEnumerator FishClickAnimation()
	{
		// Stopping first means a click during an earlier burst restarts the particles from the
		// beginning.
		if(FishCollectClickEffect.GetComponent<ParticleSystem>().isPlaying){
			FishCollectClickEffect.GetComponent<ParticleSystem>().Stop();
		}
		FishCollectClickEffect.GetComponent<ParticleSystem>().Play();
		yield return 0;
	}
	public void FishIncreaseAnimation()
	{
		FishIncreaseEffect.GetComponent<ParticleSystem>().Stop();
		FishIncreaseEffect.GetComponent<ParticleSystem>().Play();
	}
	
	public IEnumerator FindNewIsland()
	{
		// The island name is looked up by islandId. The shark banner runs alongside the road
		// building rather than being awaited, and it is hidden one second after the road is done.
		string textContent = AssetBundleManager.islandAssets[Global.islandData.islandId].islandName;
		StartCoroutine(sharkUI.Show(textContent));
		yield return MapOperate.Instance.FindNewIslandBuildRoad();
		
		yield return new WaitForSeconds(1);
		yield return sharkUI.Hide();
	}
	public IEnumerator FishUICollectAnimation()
	{
			// The same 1.2-then-1 pulse as the ship element, plus a final yield of one extra
			// frame.
			HOTween.To(FishPrototype.transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one * 1.2f).OnComplete(()=>{}));
			yield return new WaitForSeconds(0.2f);
			HOTween.To(FishPrototype.transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one).OnComplete(()=>{}));
			yield return new WaitForSeconds(0.2f);
		
		yield return 0;
	}
	public IEnumerator InitMapFaile()
	{
		Debug.LogError("大地图数据初始化失败");
		yield return GoBackForRequestFail();
		// After returning to the island, requestSuccess is set back to true, so the next entry to
		// the map does not start with the failure flag still set.
		MapModel.Instance.requestSuccess = true;
	}
	private bool mInteractable = true;
	private bool interactable
	{
		get{
			return mInteractable;
		}
		set{
			// Global.interactable is written only when the value actually changes.
			if(mInteractable == value){
				return;
			}
			mInteractable = value;
			Global.interactable = value;
		}
	}
	
	IEnumerator initCollectFishStatus()
	{
		// Started from Awake, so it polls once per frame until the controller exists, then writes
		// fishCollect back with its own value.
		while(CollectFishController.instance == null){
			yield return 0;
		}
		CollectFishController.instance.fishCollect = CollectFishController.instance.fishCollect;
	}
}
