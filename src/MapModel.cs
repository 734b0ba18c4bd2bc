/*
 * Keeps the big map's state: a rotation value that turns the map transform and decides which
 * island is in view, the ship config and ship level for each island, the friend lists, and the
 * fish-collection requests. Every rotation write goes through one setter. That setter clamps the
 * value, tilts bigMap, starts scene loading for the island under it and refreshes the friend UI
 * when the island changes. RequestData loads the ship config before the map data, because the map
 * data is written into the array the config builds. The fish coroutines copy server values into
 * CollectFishController.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class MapModel
{
	/// <summary>
	/// Created on the first read of Instance and dropped on logout, so the next read builds a fresh
	/// model that loads its config again.
	/// </summary>
	private static MapModel instance;
	/// <summary>
	/// Read by MapOperate.Update; while it is false, no drag input reaches the rotation.
	/// </summary>
	public bool canMove = false;

	/// <summary>
	/// Backing value of the map rotation; the setter keeps it within minRotation..maxRotation.
	/// </summary>
	private float mRotation = 0f;
	private bool isForward = true;

	public bool IsSliding = false;

	//旋转角度
	public const float minRotation = 0.009f;
	public static float CentreLine_X = 200f;
	/// <summary>
	/// MapOperate.Start overwrites this from the highest unlocked island, so 1.380 only holds until
	/// then.
	/// </summary>
	public static float maxRotation = 1.380f;

	/// <summary>
	/// -1 means not yet computed; CurrentIslandNum fills it lazily and the rotation setter keeps it
	/// in step.
	/// </summary>
	public int currentIslandNum = -1;                   //当前岛屿编号


	private bool mRequesting = false;						//是否正在请求地图数据

	private bool mRequestSuccess = true;					//请求地图数据 or 获取ship等级是否成功，this.mRequesting = false 后符合逻辑

	#region  存储配置文件的信息

	/// <summary>
	/// One entry per island, at index island number - 1. GetShipConfig builds the array and
	/// GetMapData fills in levels and friends.
	/// </summary>
	private IslandInfo[] islandInfos = null;								//存储每个岛的相关信息

	#endregion

	public static MapModel Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new MapModel();
				// The listener is registered each time a new instance is created.
				EventCenter.AddListener("Logout", OnLogout);
			}
			return instance;
		}
	}

	/// <summary>
	/// Resets the old instance's rotation, drops the singleton and clears the guide flag; static
	/// limits such as maxRotation are kept.
	/// </summary>
	static void OnLogout(object args)
	{
		if (instance != null)
		{
			instance.mRotation = 0;
		}

		instance = null;

		Value_NeedMapShipGuide = false;
	}

	public bool requesting
	{
		get { return mRequesting; }
	}

	public bool requestSuccess
	{
		get { return mRequestSuccess; }
		set { mRequestSuccess = value; }
	}

	/// <summary>
	/// 获得地图最大值
	/// </summary>
	public int totalMap
	{
		get
		{
			return Global.userData.maxIslandId;
		}
	}

	public int IslandId
	{
		get{
			return Global.islandData.islandId;
		}
	}

	private float rotation
	{
		get
		{
			return mRotation;
		}
		set
		{
			// An unchanged value skips the transform update and the scene coroutines below, which
			// per-frame drags and tweens would otherwise start again with the same input.
			if (mRotation == value)
			{
				return;
			}

			isForward = mRotation < value;

			mRotation = value;

			if (mRotation < minRotation)
			{
				mRotation = minRotation;
			}

			if (mRotation > maxRotation)
			{
				mRotation = maxRotation;
			}

			if (MapScene.Instance != null)
			{
				if (MapScene.Instance.bigMap != null)
				{
					// A lower rotation tilts the map further. Mathf.Lerp(8, 368, 1 - r) maps r =
					// 0.3 to 8 + 0.7 * 360 = 260 degrees around x.
					MapScene.Instance.bigMap.localEulerAngles = new Vector3(Mathf.Lerp(8f, 368f, 1f - mRotation), 0f, 0f);
				}
				// Until all scene parts are initialised, only the cached island number is
				// refreshed and the friend UI step below is skipped.
				if (!MapScene.Instance.IsInitAllParts)
				{
					currentIslandNum = GetCurrentIslandNumber();

					return;
				}
				else
				{
					// The island under the new rotation is taken, since the cached number is refreshed
					// only below.
					MapScene.Instance.StartCoroutine(MapScene.Instance.InitIsland4Index(GetCurrentIslandNumber()));
					MapScene.Instance.StartCoroutine(MapScene.Instance.InitMapSceneParts4Index(GetCurrentIslandNumber()));

					// When arriving to find a new island the status call is skipped; otherwise it
					// gets the island number minus one.
					if (MapScene.Instance.toMapType != ToMapType.FindNewIsland)
					{
						MapScene.Instance.ChangeIslandStatus(GetCurrentIslandNumber() - 1);
					}
				}
			}

			// The friend UI is rebuilt only when the island under the rotation differs from the
			// cached one, so drags within one island leave it alone.
			if (currentIslandNum != GetCurrentIslandNumber())
			{
				currentIslandNum = GetCurrentIslandNumber();

				if (MapOperate.Instance != null)
				{
					MapOperate.Instance.ShowIsland_FriendUI();
				}
			}

		}
	}

	public float Rotation
	{
		get
		{
			return rotation;
		}
		set
		{
			rotation = value;
		}
	}

	/// <summary>
	/// Computes the island number on the first read; later reads return the value cached by the
	/// rotation setter.
	/// </summary>
	public int CurrentIslandNum
	{
		get
		{
			if (currentIslandNum == -1)
			{
				currentIslandNum = GetCurrentIslandNumber();
			}
			
			return currentIslandNum;
		}
	}

	/// <summary>
	/// Island numbers above the unlocked maximum are clamped down. The asset table is indexed by
	/// the island number itself, not by number - 1.
	/// </summary>
	public static int GetSceneNumFromIslandNum(int islandNO)
	{
		if (islandNO > Global.userData.maxIslandId)
		{
			islandNO = Global.userData.maxIslandId;
		}
		return AssetBundleManager.islandAssets[islandNO].sceneIndex;
	}

	/// <summary>
	/// Maps the rotation to a 1-based island in steps of 0.35 / 13 ≈ 0.0269. Rotation 0.3 gives
	/// (int)11.14 + 1 = 12, which is then clamped to 1..maxIslandId.
	/// </summary>
	public int GetCurrentIslandNumber()
	{
		int n = (int)(rotation / 0.35f * 13f) + 1;
		n = Mathf.Max(1, Mathf.Min(Global.userData.maxIslandId, n));
		return n;
	}

	public float GetRotation4IslandNO(int islandNO)
	{
		//第n个岛屿位置离固定建筑位置
		// Island n sits n * 0.026700433 along the rotation range; for example island 10 gives
		// about 0.267.
		return 0.026700433f * islandNO;
	}

	/// <summary>
	/// islandNo is 1-based. Returns the cost of the ship at the island's current level, which is
	/// the next upgrade. An out-of-range island, missing ships or a level past the last ship gives
	/// int.MaxValue, so any money &gt;= cost check fails.
	/// </summary>
	public int GetMoneyForUpgradeShip(int islandNo)
	{
		if (islandNo > 0 &&
			islandInfos.Length > islandNo - 1 &&
			islandInfos[islandNo - 1].Ships != null &&
			islandInfos[islandNo - 1].Ships.Length > islandInfos[islandNo - 1].CurrentlLevel)
		{
			return islandInfos[islandNo - 1].Ships[islandInfos[islandNo - 1].CurrentlLevel].Money;
		}
		return int.MaxValue;
	}

	public IslandInfo[] IslandInfos
	{
		get
		{
			return islandInfos;
		}
	}



	/// <summary>
	/// mRequesting makes an overlapping call return at once. requestSuccess is set true here and
	/// only failures inside the two loads clear it.
	/// </summary>
	public IEnumerator RequestData()
	{
		if (mRequesting)
			yield break;
		
		mRequesting = true;
		mRequestSuccess = true;

		yield return GetShipConfig();
		yield return GetMapData();

		mRequesting = false;
	}

	public static bool Value_NeedMapShipGuide = false;

	private IEnumerator GetShipConfig()
	{
		// The config is loaded once per model, and again when the island count has grown past its
		// array; after logout a new instance loads it again.
		if (islandInfos != null && islandInfos.Length >= totalMap)
			yield break;

		// The loader object survives scene loads, so a scene change while it waits does not
		// destroy it.
		GameObject cacheFileObj = new GameObject("CacheFile");
		GameObject.DontDestroyOnLoad(cacheFileObj);
		var cacheFileLoad = cacheFileObj.AddComponent<CacheFile>();
		cacheFileLoad.Init("mapConfig", Global.userData.mapConfig, string.Empty);
		yield return cacheFileLoad.Request();

		JsonData json = cacheFileLoad.data;

		// When nothing was loaded, islandInfos keeps its previous value; if that is null,
		// GetMapData reports a failure.
		if (json != null)
		{
			islandInfos = new IslandInfo[totalMap];

			for (int i = 0; i < totalMap; i++)
			{
				islandInfos[i] = new IslandInfo();
			}

			for (int i = 0; i < totalMap; i++)
			{
				JsonData json_Island = JsonUtils.GetJson(json, (i + 1).ToString());

				// Each island has three ships keyed "1" to "3". Ships[j] is written directly, so
				// each new IslandInfo must already hold three ship entries.
				for (int j = 0; j < 3; j++)
				{
					JsonData json_Ship = JsonUtils.GetJson(json_Island, (j + 1).ToString());
					islandInfos[i].Ships[j].Money = JsonUtils.GetInt(json_Ship, "money");
					islandInfos[i].Ships[j].Reward = JsonUtils.GetInt(json_Ship, "reward");
				}
			}
		}
	}

	//获取地图信息
	private IEnumerator GetMapData()
	{
		HTTPOperation operation = HTTP.Submit("bigMap/getData", null);

		yield return operation;

		JsonData json = operation.GetJsonData();

		// A reply without ret reads as int.MinValue and goes to the error branch.
		if (JsonUtils.GetInt(json, "ret", int.MinValue) == 0)
		{
			JsonData js_shipsLevel = JsonUtils.GetJson(json, "mapData");
			JsonData js_friends = JsonUtils.GetJson(json, "friend");

			if (islandInfos == null)
			{
				Debug.LogWarning("[GetMapData] request GetShipConfig.");
				mRequestSuccess = false;
				yield break;
			}

			for (int i = 0; i < totalMap; i++)
			{
				if (islandInfos[i] == null)
				{
					mRequestSuccess = false;
					yield break;
				}
				// mapData holds the ship level of each island, keyed by its 1-based number.
				islandInfos[i].CurrentlLevel = JsonUtils.GetInt(js_shipsLevel, (i + 1).ToString());
			}

			//查看是不是第一次出现地图
			int count = 0;

			// The loop stops at the first island with a non-zero level. count stays 0 only if
			// every unlocked island is at level 0, which is treated as the first visit to the map.
			for (int i = 0; i < Global.userData.maxIslandId && count == 0; i++)
			{
				count += JsonUtils.GetInt(js_shipsLevel, (i + 1).ToString());
			}

			//第一次出现地图
			if (count == 0)
			{
				Value_NeedMapShipGuide = true;

				yield return MapShipGuide.Init();
				// Init makes no guide once one was destroyed this session.
				if (MapShipGuide.Instance != null)
					MapShipGuide.Instance.CurrentMapShipGuideStatus = MapShipGuideStatus.Hide;
			}
			else
			{
				Value_NeedMapShipGuide = false;
				//去掉船的指引
				if (Global.islandData.islandId > 1 && MapShipGuide.Instance != null)
				{
					MapShipGuide.Instance.CurrentMapShipGuideStatus = MapShipGuideStatus.Destroy;
					
				}
			}

			for (int i = 0; i < totalMap; i++)
			{
				JsonData json_island = JsonUtils.GetJson(js_friends, (i + 1).ToString());
				if (json_island != null)
				{
					int friendCount = 0;

					// Only the leading non-null entries are counted; the first null ends the list.
					for (int j = 0; j < json_island.Count; j++)
					{
						if (json_island[j] != null)
						{
							friendCount += 1;
						}
						else
						{
							break;
						}
					}

					if (islandInfos[i] == null)
					{
						mRequestSuccess = false;
						yield break;
					}

					// With no friends, the island's previous Friends array is left as it was.
					if (friendCount > 0)
					{
						islandInfos[i].Friends = new FriendInfo[friendCount];

						for (int j = 1; j <= friendCount; j++)
						{
							islandInfos[i].Friends[j - 1] = new FriendInfo();
							JsonData json_friend = json_island[j - 1];

							islandInfos[i].Friends[j - 1].Uid = JsonUtils.GetInt(json_friend, "uid");
							islandInfos[i].Friends[j - 1].Cur_pic = JsonUtils.GetInt(json_friend, "cur_pic");
							islandInfos[i].Friends[j - 1].Name = JsonUtils.GetString(json_friend, "name");
							islandInfos[i].Friends[j - 1].Fb_pic = JsonUtils.GetString(json_friend, "fbpic");
						}
					}
				}
			}
		}
		else
		{
			switch (JsonUtils.GetInt(json, "ret", int.MinValue))
			{
				case -500:
					Debug.LogError("获取大地图渔船的等级信息,服务器错误:" + -500);
					break;

				default:
					Debug.LogError("获取大地图渔船的等级信息失败:" + JsonUtils.GetInt(json, "ret", int.MinValue));

					break;
			}
			mRequestSuccess = false;
		}

		// Waits one more frame before the coroutine ends.
		yield return 0;
	}

	/// <summary>
	/// 获取鱼的数量
	/// </summary>
	/// <returns></returns>
	public static IEnumerator SetFishCount()
	{
		// Creates the controller object when none exists, since the success branch below writes to
		// CollectFishController.instance.
		if (CollectFishController.instance == null)
		{
			GameObject go = new GameObject("FishCollectController");
			go.AddComponent<CollectFishController>();
		}

		//这个接口请求后会间接地使下一个请求延后一段时间，故要最后进行
		HTTPOperation operation = HTTP.Submit("bigMap/getFish", null);

		yield return operation;

		JsonData json = operation.GetJsonData();

		int ret = JsonUtils.GetInt(json, "ret", int.MinValue);
		if (ret == 0)
		{
			// The fish total is stored both globally and on the controller before the text view is
			// refreshed.
			Global.userData.fishCount = JsonUtils.GetInt(json, "fish");

			CollectFishController.instance.fishCount = Global.userData.fishCount;

			CollectFishController.instance.MinCollectCount = JsonUtils.GetInt(json, "minFish");

			CollectFishController.instance.fishCollect = JsonUtils.GetInt(json, "collectFish");

			CollectFishController.instance.indicatorTime = JsonUtils.GetFloat(json, "indicatorTime");

			CollectFishController.instance.recoverTime = JsonUtils.GetFloat(json, "recoverTime");

			CollectFishController.instance.FishCountTextViewUpdate();
			
			//获取到鱼的数量之后，还需要开始提示 和更新鱼计算浮标 

			if (CollectFishController.instance.indicatorTime > 0)
			{
				CollectFishController.instance.CalculationMinCollectFish4UI();

				// The indicator and collect countdown only start when the server sends a positive
				// indicatorTime; a loop left from an earlier entry is stopped first, as after a buy.
				CollectFishController.instance.Working = false;
				CollectFishController.instance.CalculationCoroutine = CoroutineProxy.Start(CollectFishController.instance.StartCalculation());
			}
			
		}
		else
		{
			switch (ret)
			{
				case -500:
					Debug.LogError("获取鱼的总数,服务器错误:" + -500);
					break;
					
                default:
					Debug.LogError("获取鱼的总数失败:" + JsonUtils.GetInt(json, "ret", int.MinValue));
					break;
				
            }
		}
	}

    public IEnumerator PostFishCollect(int fishCollectCount)
	{
		//请求发送之前播放漂浮物动画
		if (UI_Map.Instance != null)
		{
			// The collect animation is started without waiting, so it plays while the request is
			// in flight.
			CoroutineProxy.Start(UI_Map.Instance.FishUICollectAnimation());
		}

		//设置，阻止点击冒泡
		CollectFishController.instance.Collecting = true;

		WWWForm form = new WWWForm();
		form.AddField("fish", fishCollectCount);
		
		//这个接口请求后会间接地使下一个请求延后一段时间，故要最后进行
		HTTPOperation operation = HTTP.Submit("bigMap/calFish", form);
		yield return operation;

		JsonData json = operation.GetJsonData();

		int ret = JsonUtils.GetInt(json, "ret", int.MinValue);
		// Only on success is the daily task recorded and the fish total replaced by the server's
		// totalfish.
		if (ret == 0)
		{
			//收到结果才去记录鱼类型统计数据
			EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "collectFish", "record", fishCollectCount));

			Global.userData.fishCount = JsonUtils.GetInt(json, "totalfish");

			//播放收回鱼的总数的动画
			if (UI_Map.Instance != null)
			{
				yield return UI_Map.Instance.FishCollectClickAnimation();
			}

			CollectFishController.instance.Collecting = false;
		}
		else
		{
			switch (ret)
			{
				case -500:
					Debug.LogError("收集鱼的总数,服务器错误:" + -500);
					break;

				case -40:
					Debug.LogError("收集鱼的总数,数据更新失败:" + -500);
					break;
				case -5:
					Debug.LogError("收集鱼的总数,参数格式或数量不正确:" + -500);
					break;
				default:
					Debug.LogError("收集鱼的总数失败:" + JsonUtils.GetInt(json, "ret", int.MinValue));
					break;
			}

            // Every failure code ends the same way: a network notice, then Collecting is cleared
            // so input is released.
            NetUtils.BadNetwork();
            CollectFishController.instance.Collecting = false;
		}

		//提交过后,结束动画
		if (UI_Map.Instance != null)
		{
			UI_Map.Instance.StopFishLoadingAniamtion();
		}

		yield return 0;
	}

	/// <summary>
	/// 检查有多少船可升级
	/// </summary>
	public int CanLevelUpShips()
	{
		// Counts the islands up to the player's island id whose ship level is 0 to 2 and whose
		// next ship is affordable; level 3 or above counts as fully upgraded. Example: island id
		// 2, money 500, next costs 300 and 800 gives 1.
		int count = 0;

		if (islandInfos == null || islandInfos.Length <= 0)
		{
			return count;
		}

		long money = Global.userData.money;

		for (int i = 0; i < Global.islandData.islandId && i < islandInfos.Length; i++)
		{
			if (islandInfos[i].CurrentlLevel >= 0 && islandInfos[i].CurrentlLevel <= 2 &&
				money >= islandInfos[i].Ships[islandInfos[i].CurrentlLevel].Money)
			{
				count++;
			}
		}

		return count;
	}
}
