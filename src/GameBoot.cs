/*
 * Boots the game once: Awake builds the persistent cameras, assets and back stack, and Start runs
 * Login. Login waits for the platform sign-in, posts it to user/login, fills Global and HTTP.token
 * from the reply, builds the island and starts the modules, then switches to Playing and moves the
 * camera. A "Logout" event reloads the scene, clears the session and runs Login again on this same
 * surviving object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using LitJson;

/// <summary>
/// The first object of the game: creates the persistent objects, signs in with the auto-login type,
/// logs in to the game server, fills Global from the reply, builds the player's island, starts every
/// part and sets gameStatus through Loading to Playing. On "Logout" it goes back to sign-in.
/// </summary>
public class GameBoot : MonoBehaviour
{
	public static GameBoot Instance { get; private set; }

	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
		Settings.Load();

		GameObject cameraObject = new GameObject("Main Camera", typeof(Camera));
		cameraObject.tag = "MainCamera";
		DontDestroyOnLoad(cameraObject);
		Global.camera = cameraObject.AddComponent<CameraController>();
		GameObject uiCameraObject = new GameObject("UICamera", typeof(Camera));
		DontDestroyOnLoad(uiCameraObject);
		Global.uiCamera = uiCameraObject.GetComponent<Camera>();
		// Parenting the effect camera to the UI camera keeps it alive across scene loads along
		// with its persistent parent.
		Global.uiEffectCamera = new GameObject("UIEffectCamera", typeof(Camera)).GetComponent<Camera>();
		Global.uiEffectCamera.transform.SetParent(uiCameraObject.transform);

		Global.assets = new GlobalAssets();
		Global.assets.Load();
		gameObject.AddComponent<BackStack>();

		if (Global.platform == Platform.Tencent)
		{
			GameObject tencent = new GameObject("TencentDelegate");
			DontDestroyOnLoad(tencent);
			tencent.AddComponent<TencentDelegate>();
		}
		EventCenter.AddListener("Logout", OnLogout);
		EventCenter.AddListener("AddEnergy", OnAddEnergy);
	}

	void OnDestroy()
	{
		EventCenter.RemoveListener("Logout", OnLogout);
		EventCenter.RemoveListener("AddEnergy", OnAddEnergy);
		if (Instance == this)
			Instance = null;
	}

	void Start()
	{
		StartCoroutine(Login());
	}

	IEnumerator Login()
	{
		Global.gameStatus = GameStatus.Login;
		Popup.Reset();
		// The saved type wins; without it the Config identity's platform decides, and OnLogout
		// deletes the key so the next sign-in falls back to it.
		int loginType = PlayerPrefs.GetInt("AutoLoginType", Config.IdentityLoginType);
		bool waiting = true;
		TencentUserData user = null;
		// Success and cancel both clear waiting, and user stays null on cancel, so the loop below
		// ends either way.
		TencentDelegate.Instance.Login(loginType, u => { user = u; waiting = false; }, cancel => waiting = false, true);
		while (waiting)
			yield return null;
		if (user == null)
		{
			Debug.LogWarning("Sign-in failed");
			yield break;
		}

		HTTPOperation operation = HTTP.Submit("user/login", TencentDelegate.CreateMsdkLoginForm(user));
		yield return operation;
		JsonData json = operation.GetJsonData();
		if (json == null)
		{
			NetUtils.BadNetwork();
			yield break;
		}
		// A reply without ret reads as int.MinValue and is treated as a refusal.
		if (JsonUtils.GetInt(json, "ret", int.MinValue) != 0)
		{
			Debug.LogError("Login refused: ret " + JsonUtils.GetInt(json, "ret", int.MinValue) + " " + JsonUtils.GetString(json, "msg"));
			yield break;
		}
		// The token is stored before any other request this method makes.
		HTTP.token = JsonUtils.GetString(json, "token");
		Global.userData.Load(json);
		Global.islandData.islandId = JsonUtils.GetInt(json, "planet", 1);
		Global.wheelData.energy = JsonUtils.GetInt(json, "tili");
		Global.wheelData.maxEnergy = JsonUtils.GetInt(json, "maxTili");
		Global.isGuest = JsonUtils.GetBool(json, "isGuest");
		Global.GuestOpenWanted = JsonUtils.GetBool(json, "GuestOpenWanted");
		Debug.Log(string.Format("Player loaded: uid {0}, nick {1}, money {2}, diamonds {3}", Global.userData.uid, Global.userData.nick, Global.userData.money, Global.userData.diamond));

		Global.gameStatus = GameStatus.Loading;
		Global.selfIsland = new GameObject("Island").AddComponent<Island>();
		Global.selfIsland.data = Global.islandData;
		yield return Global.selfIsland.CreatIsland();
		PaymentData.Init();
		ShopController.RegisterListener();
		yield return ActivityModule.Init();
		ActivityCenter.mInstance.CreateButtons();
		VirtualList.Initialize();
		UIChatTip.ReadTipStatus();
		(UIRecallFriends.friendsData = new RecallFriendsData()).GetFriendsData(data => { });
		MyFriendsModule.mInstance.SetChatRoomIDAndZone(JsonUtils.GetJson(json, "chatRoom"));
		MyFriendsModule.mInstance.Initialize();
		MyFriendsModule.mInstance.LoadSpinsData();
		MyFriendsModule.mInstance.LoadRelationData();
		// The callback is null because only the stored invite data is wanted here.
		FriendsController.GetInstance().GetFriendsData(null);
		UIMessage.LoadCount();
		UIMenu.Initialize();
		// Started through CoroutineProxy so the StopAll in OnLogout stops it with the session.
		CoroutineProxy.Start(UIChatTip.Initialize());
		yield return null;
		Global.gameStatus = GameStatus.Playing;
		yield return Global.camera.Play(CameraStatus.Island);
	}

	/// <summary>"AddEnergy" carries the new energy total.</summary>
	void OnAddEnergy(object o)
	{
		// The payload must be a Hashtable with an int under "energy"; a wrong payload throws,
		// which EventCenter logs.
		Global.wheelData.energy = (int)((Hashtable)o)["energy"];
	}

	void OnLogout(object o)
	{
		// A fresh start: the old session's windows and chat ticker go with the scene.
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
		if (TencentDelegate.Instance != null)
			TencentDelegate.Instance.OnLogout();
		PlayerPrefs.DeleteKey("AutoLoginType");
		// Chat records are written before Global.Reset runs.
		MyFriendsModule.mInstance.WriteChatRecords();
		Global.Reset();
		HTTP.token = "";
		// Both stops come before the new Login, so a Login still running from the old session
		// cannot run beside it.
		CoroutineProxy.StopAll();
		StopAllCoroutines();
		StartCoroutine(Login());
	}
}
