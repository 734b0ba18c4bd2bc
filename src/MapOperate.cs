/*
 * Turns mouse or touch drags into changes of MapModel.Rotation and snaps the map to island
 * positions when input ends. Update lets input through only when the game is idle, no ship guide
 * runs and the model allows movement. While a drag is held, the rotation changes by the smoothed
 * speed. On release, that speed decides whether the map snaps back or flings one to three islands.
 * MoveToIsLandQuikly runs the snaps, and the IsSliding flag it shares with the drag code keeps one
 * snap at a time. The other methods tween the map for scripted moves, choose an island when
 * entering the map, show friend UI and stage the new-island sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;


public enum ControlType
{ 
	mouseControl,
	touchControl,
	button 
}

public class MapOperate : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null while no MapOperate exists; MapModel's
	/// rotation setter checks for that.
	/// </summary>
	public static MapOperate Instance;
    public ControlType controlType;
	/// <summary>
	/// Multiplies every drag step; at 1 the step is deltaTime * speed / 1000 rotation units.
	/// </summary>
	private float rotSpeedScalar = 1f;//旋转速度缩放比例
	/// <summary>
	/// Smoothed vertical drag speed. It is kept within ±maxSlideSpeed with a dead zone of
	/// minSlideSpeed, and its sign and size at release decide the fling.
	/// </summary>
	private float currentSpeed;

	//模拟值(mouse系列拖动距离值）
	private float minSlideSpeed = 10;
	private float minSpeed = 0f;
	private float maxSlideSpeed = 350;

	/// <summary>
	/// Handle of the running snap coroutine; it is stopped when a new drag begins.
	/// </summary>
	Coroutine MapSlideCoroutine = null;
	/// <summary>
	/// True while MoveToIsLandQuikly is moving the map. It stops a second snap from starting, and
	/// clearing it ends the running loop.
	/// </summary>
	public bool IsSliding = false;

    void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		Instance = null;
	}

	void Start()
	{
		// Platforms matched by neither branch keep the serialized controlType; MapSlide has no
		// handler for the button type.
		if (Utils.IsWebGL() || Utils.IsUnityEditor())
		{
			controlType = ControlType.mouseControl;
		}
		else if (Utils.IsAndroid() || Utils.IsIPhone())
		{
			controlType = ControlType.touchControl;
		}
		//设置最大角度
		MapModel.maxRotation = 0.01789440f + MapModel.Instance.GetRotation4IslandNO(Global.userData.maxIslandId);
	}

	/// <summary>
	/// No map input is handled while the game is busy, the ship guide is running or the map may not
	/// move (panel open, transition).
	/// </summary>
	void Update()
	{
		if (Global.busy)
			return;
		if (MapShipGuide.isGuiding)
			return;
		if (!MapModel.Instance.canMove)
			return;
		MapSlide();
	}

	void MapSlide()
	{
		switch (controlType)
		{
			case ControlType.mouseControl:

				OnMouseSlide();

				break;
			case ControlType.touchControl:
				OnTouchSlide();

				break;
		}
	}
	
    void OnMouseSlide()
    {
        if (Input.GetMouseButton(0))
        {
            // Lerp with 0.5 averages the old and new speed, and the result is halved. Starting
            // from 0, a Mouse Y of 2 over 0.02 s gives a raw 100, which becomes 25.
            currentSpeed = Mathf.Lerp(currentSpeed,
                                      Input.GetAxis("Mouse Y") / Time.deltaTime, 0.5f) * 0.5f;

            if (Mathf.Abs(currentSpeed) <= minSlideSpeed)
            {
                currentSpeed = 0f;
            }

            if (Mathf.Abs(currentSpeed) > maxSlideSpeed)
            {
                currentSpeed = currentSpeed > 0 ? maxSlideSpeed : -maxSlideSpeed;
            }

            // IsSliding is cleared before the snap is stopped so that a later snap can start.
            if (MapSlideCoroutine != null)
            {
                IsSliding = false;
                CoroutineProxy.Stop(MapSlideCoroutine);
            }

            // A positive speed (upward drag) lowers the rotation; 25 over 0.02 s subtracts 0.0005.
            MapModel.Instance.Rotation -= Time.deltaTime * (currentSpeed) * rotSpeedScalar / 1000.0f;
        }
        else
        {
			// Released with no fling speed: the map snaps back to the centre of the island in
			// view, unless a snap is already running.
			if (currentSpeed == 0)
			{
				if (!Mathf.Approximately(MapModel.Instance.Rotation,
					MapScene.Instance.islandPosition[MapModel.Instance.CurrentIslandNum - 1] + 0.015f))
				{
					if (!IsSliding)
					{
						MapSlideCoroutine = CoroutineProxy.Start(MoveToIsLandQuikly(MapModel.Instance.CurrentIslandNum));
					}
				}
				return;
			}

            // Release fling: speed 100 or more moves three islands, 70 or more two, otherwise one.
            // A negative speed steps to higher island numbers. The speed is zeroed so the fling
            // starts only once.
            if (Mathf.Abs(currentSpeed) >= 100f)
            {
                MapSlideCoroutine = CoroutineProxy.Start(MoveToIsLandQuikly(MapModel.Instance.CurrentIslandNum + (currentSpeed < 0 ? 3 : -3)));
                currentSpeed = 0f;
            }
            else if (Mathf.Abs(currentSpeed) >= 70f)
            {
                MapSlideCoroutine = CoroutineProxy.Start(MoveToIsLandQuikly(MapModel.Instance.CurrentIslandNum + (currentSpeed < 0 ? 2 : -2)));
                currentSpeed = 0f;
            }
            else if (Mathf.Abs(currentSpeed) >= minSlideSpeed)
            {
                MapSlideCoroutine = CoroutineProxy.Start(MoveToIsLandQuikly(MapModel.Instance.CurrentIslandNum + (currentSpeed < 0 ? 1 : -1)));
                currentSpeed = 0f;
            }
        }
    }	
    
    /// <summary>
	/// triggered Func when touch switch phases
	/// </summary>
	void OnTouchSlide()
	{
		if (Input.touchCount > 0)
		{

			// Non-short-circuit & binds tighter than |, so this reads (stationary and at the low
			// limit) or (stationary and at the high limit). A finger held still anywhere else
			// leaves the rotation alone.
			if (Input.GetTouch(0).phase == TouchPhase.Stationary &
					MapModel.Instance.Rotation <= MapModel.minRotation |
				Input.GetTouch(0).phase == TouchPhase.Stationary &
					MapModel.Instance.Rotation >= MapModel.maxRotation
				)
			{
				// Touch uses a factor of 0.3 instead of the mouse's 0.5, with the same dead zone,
				// clamp and snap cancel.
				currentSpeed = Mathf.Lerp(currentSpeed,
									(Input.GetAxis("Mouse Y") / Time.deltaTime), 0.5f) * 0.3f;

				if (Mathf.Abs(currentSpeed) <= minSlideSpeed)
				{
					currentSpeed = 0f;
				}

				if (Mathf.Abs(currentSpeed) > maxSlideSpeed)
				{
					currentSpeed = currentSpeed > 0 ? maxSlideSpeed : -maxSlideSpeed;
				}

				if (MapSlideCoroutine != null)
				{
					IsSliding = false;
					CoroutineProxy.Stop(MapSlideCoroutine);
				}

				MapModel.Instance.Rotation -= Time.deltaTime * (currentSpeed) * rotSpeedScalar / 1000.0f;
			}
			else if (Input.GetTouch(0).phase == TouchPhase.Moved)
			{
				currentSpeed = Mathf.Lerp(currentSpeed,
								(Input.GetAxis("Mouse Y") / Time.deltaTime), 0.5f) * 0.3f;

				if (Mathf.Abs(currentSpeed) <= minSlideSpeed)
				{
					currentSpeed = 0f;
				}

				if (Mathf.Abs(currentSpeed) > maxSlideSpeed)
				{
					currentSpeed = currentSpeed > 0 ? maxSlideSpeed : -maxSlideSpeed;
				}

				if (MapSlideCoroutine != null)
				{
					IsSliding = false;
					CoroutineProxy.Stop(MapSlideCoroutine);
				}

				MapModel.Instance.Rotation -= Time.deltaTime * (currentSpeed) * rotSpeedScalar / 1000.0f;
			}
		}
		else
		{
			// Release handling mirrors OnMouseSlide: snap back when the speed is 0, otherwise
			// fling by speed band.
			if (currentSpeed == 0)
			{
				if (!Mathf.Approximately(MapModel.Instance.Rotation,
					MapScene.Instance.islandPosition[MapModel.Instance.CurrentIslandNum - 1] + 0.015f))
				{
					if (!IsSliding)
					{
						MapSlideCoroutine = CoroutineProxy.Start(MoveToIsLandQuikly(MapModel.Instance.CurrentIslandNum));
					}
				}
				return;
			}

			if (Mathf.Abs(currentSpeed) >= 100f)
			{
				MapSlideCoroutine = CoroutineProxy.Start(MoveToIsLandQuikly(MapModel.Instance.CurrentIslandNum + (currentSpeed < 0 ? 3 : -3)));
				currentSpeed = 0f;

			}
			else if (Mathf.Abs(currentSpeed) >= 70f)
			{
				MapSlideCoroutine = CoroutineProxy.Start(MoveToIsLandQuikly(MapModel.Instance.CurrentIslandNum + (currentSpeed < 0 ? 2 : -2)));
				currentSpeed = 0f;

			}
			else if (Mathf.Abs(currentSpeed) >= minSlideSpeed)
			{
				MapSlideCoroutine = CoroutineProxy.Start(MoveToIsLandQuikly(MapModel.Instance.CurrentIslandNum + (currentSpeed < 0 ? 1 : -1)));
				currentSpeed = 0f;
			}
		}
	}

	/// <summary>
	/// Jumps without animation. The write still goes through the rotation setter, so clamping and
	/// the scene refresh happen; the 0.015 offset matches the centre the snap code uses.
	/// </summary>
	public void MoveToIsLand(int index)
	{
		if (index < 1 || index > MapScene.Instance.isLands.Length || MapScene.Instance.islandPosition.Length <= 0)
		{
			Debug.LogError("岛屿标号不对 : " + index + "MapScene.Instance.isLands.Length = " + MapScene.Instance.isLands.Length + "MapScene.Instance.islandPosition.Length = " + MapScene.Instance.islandPosition.Length);
			return;
		}
		
		MapModel.Instance.Rotation = MapScene.Instance.islandPosition[index - 1] + 0.015f;
	}

	/// <summary>
	/// Returns at once if a slide is running. Otherwise it clamps index into 1..isLands.Length, so
	/// flings past either end stop at the first or last island.
	/// </summary>
	public IEnumerator MoveToIsLandQuikly(int index)
	{
		if (IsSliding)
		{
			yield break;
		}

		IsSliding = true;

		if (index < 1)
		{
			index = 1;
		}
		else if (index > MapScene.Instance.isLands.Length)
		{
			index = MapScene.Instance.isLands.Length;
		}

		//当前岛屿的地理X坐标
		float Destination = MapScene.Instance.islandPosition[index - 1] + 0.015f;

		// Each fixed step covers the fraction damping of the remaining distance, and damping grows
		// by 0.005. It reaches 1 after 190 steps, where Mathf.Lerp lands on the destination;
		// within 0.000047 the loop snaps and ends.
		float distance = 0.000047f;
		float damping = 0.05f;
		// The loop also ends when a new drag clears IsSliding.
		while (IsSliding)
		{
			if (Mathf.Abs(Destination - MapModel.Instance.Rotation) <= distance)
			{
				MapModel.Instance.Rotation = Destination;
				IsSliding = false;
				yield break;
			}
			else
			{
				MapModel.Instance.Rotation = Mathf.Lerp(MapModel.Instance.Rotation, Destination, damping);
				damping += 0.005f;
			}
			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// speedFactor only selects a mode: exactly 1, exactly 0, or any other value.
	/// </summary>
	public IEnumerator MoveToIsLandSlowly(int index, float speedFactor = 1)
	{
		if (index < 1 || index > MapScene.Instance.isLands.Length)
		{
			Debug.LogWarning("岛屿标号不对");
            yield break;
		}

		//当前岛屿的地理X坐标
		float Destination = MapScene.Instance.islandPosition[index - 1] + 0.015f;

		float time = 0;
		// Mode 1 takes 0.75 s per island before the player's own, so island 5 takes 3 s, and holds
		// Global.locked for that time. HOTween drives the public Rotation property, so every step
		// runs the setter.
		if (speedFactor == 1f)
		{
			if (!Mathf.Approximately(MapModel.Instance.Rotation, Destination))
			{
				Global.locked = true;
				time = 0.75f * (MapModel.Instance.IslandId - 1);
				HOTween.To(MapModel.Instance, time, new TweenParms().Prop("Rotation", Destination).Ease(EaseType.EaseOutCubic));

				yield return new WaitForSeconds(time);
				
				Global.locked = false;
			}
		}
		else if (speedFactor == 0)
		{
			if (!Mathf.Approximately(MapModel.Instance.Rotation, Destination))
			{
				// Mode 0 takes 0.5 s per island spacing, measured from the first two positions, so
				// a move of two spacings takes 1 s. This needs at least two island positions.
				float lengthBetweenTwoIslands = MapScene.Instance.islandPosition[1] - MapScene.Instance.islandPosition[0];

				Global.locked = true;
				time = 0.5f * Mathf.Abs(Destination - MapModel.Instance.Rotation) / lengthBetweenTwoIslands;
				HOTween.To(MapModel.Instance, time, new TweenParms().Prop("Rotation", Destination).Ease(EaseType.Linear));

				yield return new WaitForSeconds(time);
				
				Global.locked = false;
			}
		}
		else
		{
			// Any other factor runs a 3.5 s tween with no lock, while the coroutine returns after
			// 3 s.
			HOTween.To(MapModel.Instance, 3.5f, new TweenParms().Prop("Rotation", Destination).Ease(EaseType.EaseInOutCubic));
			yield return new WaitForSeconds(3f);
		}
	}

	/// <summary>
	/// 获得将要进入地图游玩的当前海岛号码
	/// </summary>
	/// <returns>The island for in map.</returns>
	/// <param name="toMapType">To map type.</param>
	public int GetIsland_For_IntoMap(ToMapType toMapType = ToMapType.Normal)
	{
		// Normal and any other type return the first island below the player's own whose next ship
		// is affordable, or else the player's island id. Example: island id 4, money 1000, costs
		// 2000 then 800 gives 2. FindNewIsland returns the island before the player's.
		switch (toMapType)
		{
			case ToMapType.Normal:
			default:
				if (MapModel.Instance != null)
				{
					//找到第一个当前钱能够升级的船
					int islandIndex = 1;
					for (; islandIndex < Global.islandData.islandId; islandIndex++)
					{
						if (Global.userData.money >= MapModel.Instance.GetMoneyForUpgradeShip(islandIndex))
						{
							break;
						}
					}
					return islandIndex;
				}
				return Global.islandData.islandId;

			case ToMapType.FindNewIsland:
				return Global.islandData.islandId - 1;
		}
	}

	public void ShowIsland_FriendUI()
	{
		// Nothing is shown until island objects exist, the infos are loaded and the island in view
		// is within the unlocked range.
		if (MapScene.Instance.isLandRoot == null ||
			MapScene.Instance.isLandRoot.transform.childCount <= 0 ||
			MapModel.Instance.IslandInfos == null ||
			MapModel.Instance.GetCurrentIslandNumber() > MapModel.Instance.totalMap)
		{
			return;
		}
		
		if (MapScene.Instance.friendUI == null)
		{
			Debug.LogError("好友UI预设没找到，快找bluefrog");
			return;
		}

		// Friends are shown only for islands past the player's island id. The island object is
		// found by using its number as the child name, and its first child is passed with that
		// island's Friends, which may be null.
		if (MapModel.Instance.currentIslandNum > MapModel.Instance.IslandId)
		{
			if (MapScene.Instance.isLandRoot.transform.FindChild(
				MapModel.Instance.GetCurrentIslandNumber().ToString()) != null)
			{
				StartCoroutine(MapScene.Instance.friendUI.GetComponent<FriendForMap>().initfriendData(
							MapModel.Instance.IslandInfos[MapModel.Instance.GetCurrentIslandNumber() - 1].Friends,
							MapScene.Instance.isLandRoot.transform.FindChild(
							MapModel.Instance.GetCurrentIslandNumber().ToString()).GetChild(0)));
			}
		}

	}

    /// <summary>
    /// 建造码头升级
    /// </summary>
    /// <param name="islandNo">海岛号</param>
    /// <param name="shipLevel">渔船等级</param>
    public Coroutine SetShipModelLevel(int islandNo,int shipLevel,float seconds)
	{
        // Looks up the ship position with islandNo + 1 but passes islandNo itself to LevelUp; the
        // returned Coroutine lets callers yield until the level-up ends.
        Transform shipPos = MapScene.Instance.GetShipPositonByNO(islandNo + 1);
        MapGangkou gangkou = shipPos.GetComponentInChildren<MapGangkou>();
		return StartCoroutine(gangkou.LevelUp(islandNo, shipLevel,seconds));
    }

	public IEnumerator FindNewIslandBuildRoad()
	{
		// A factor of 0.18 takes the 3.5 s tween branch. It is started without waiting, so the pan
		// runs alongside the road building.
		StartCoroutine(MoveToIsLandSlowly(Global.islandData.islandId, 0.18f));
		yield return MapScene.Instance.RoadSAndSceneSRoot.BuidRoad(Global.islandData.islandId);
		// The player's island object is hidden while the lock-break animation plays, then shown
		// again after the empty model and shadow are turned off.
		MapScene.Instance.isLands[MapModel.Instance.IslandId - 1].gameObject.SetActive(false);
		
		var lockAnim = MapScene.Instance.findNewIslandLockIsland.GetComponent<FindNewIslandLock>();
		yield return lockAnim.LockBreakAnim();
		yield return new WaitForSeconds(0.1f);

		lockAnim.emptyIslandMode.SetActive(false);
		lockAnim.Shadow.SetActive(false);
		//第Global.islandData.islandId个完全显示
		
		MapScene.Instance.isLands[MapModel.Instance.IslandId - 1].SetActive(true);
		yield return new WaitForSeconds(1f);

		// The lock island object is hidden one second after the real island appears.
		MapScene.Instance.findNewIslandLockIsland.SetActive(false);

		yield return 0;
	}
}
