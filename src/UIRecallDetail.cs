/*
 * Loads and shows a single popup that lists numbered recall tips, each filled in with a value from
 * the shared recall data. Show loads the row and panel prefabs once through Initialize, stores the
 * caller's callback, starts ShowPanel and fades in the friends window mask. Initialize loads the
 * row prefab before it instantiates the panel, because Awake builds its pool from that prefab.
 * Hide closes the window. After the popup animation ends, the pooled rows are recycled, and the
 * stored callback is invoked once with true and then cleared.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIRecallDetail : MonoBehaviour {

	public Popup pop;
	public static UIRecallDetail mInstance;
	/// <summary>
	/// Holds the most recent load request. After Initialize it refers to the panel prefab, and
	/// OnDestroy unloads that.
	/// </summary>
	static GameAssetRequest request;
	public GameObject list;
	static GameObject item;
	ObjectPool objPool;
	UnityEngine.Events.UnityAction<bool> back;
	
	public static IEnumerator Initialize () {
		if(mInstance != null)
			yield break;
		request = GameAssets.LoadAsync<GameObject> ("Recall/UI_Recall_DetailItem");
		yield return request;
		item = request.asset as GameObject;
		request = GameAssets.LoadAsync<GameObject>("Recall/UI_RecallDetail");
		yield return request;
		mInstance = Instantiate(request.asset as GameObject).GetComponent<UIRecallDetail>();
	}

	public static IEnumerator Show(UnityEngine.Events.UnityAction<bool> ShowGiftEffect) {
		if(mInstance == null) {
			yield return Initialize();
		}
		mInstance.back = ShowGiftEffect;
		CoroutineProxy.Start(mInstance.ShowPanel());
		UIRecallFriends.SetMaskActive(true);
	}

	void Awake(){
		// Runs inside the Instantiate call in Initialize, after item has been assigned, so the
		// pool is built from the loaded row prefab.
		objPool = new ObjectPool (item, 4, true);
	}

	void OnDestroy() {
		request.Unload ();
	}

	IEnumerator ShowPanel(){ //显示动作
		BackInfo info = new BackInfo(mInstance.name);
		info.close = Hide;
		EventCenter.Invoke("WindowChange", info);

		int i = 0;
		// Slot i supplies the number for tip key Detail{i}. For example, Detail0 shows callReward
		// and Detail1 shows day. Without data, every slot stays 0.
		int[] tips_num = new int[5] {0,0,0,0,0};
		if (RecallFriendsData.data != null) {
			tips_num[0] = RecallFriendsData.data.callReward;
			tips_num[1] = RecallFriendsData.data.day;
			tips_num[2] = RecallFriendsData.data.len;
			tips_num[3] = RecallFriendsData.data.max;
			tips_num[4] = RecallFriendsData.data.build;
		} else {
			tips_num[0] = 0;
			tips_num[1] = 0;
			tips_num[2] = 0;
			tips_num[3] = 0;
			tips_num[4] = 0;
		}
		// Keys Detail0, Detail1 and so on are read in order until one is missing from Language.
		// Each one adds a row labelled "1.", "2." and so on.
		while(Language.ContainsKey(string.Format("UI.friends.Recall.Detail{0}", i))) {
			GameObject go = objPool.Retrive ();
			go.transform.SetParent(list.transform);
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			go.transform.GetChild (0).GetComponent<Text> ().text = string.Format ("{0}.", i + 1);
			go.transform.GetChild (1).GetComponent<Text> ().text = string.Format (Language.GetText(string.Format ("UI.friends.Recall.Detail{0}", i)), tips_num[i]);
			i++;
		}


		yield return CoroutineProxy.Start(pop.Show(true));
	}

	public void Hide(){
		CoroutineProxy.Start (hideDelegate());
		UIRecallFriends.SetMaskActive(false);
	}
	
	IEnumerator hideDelegate(){ //隐藏动作
		BackInfo info = new BackInfo(mInstance.name);
		info.isCleanList = true;
		EventCenter.Invoke("CloseWindow", info);
		yield return CoroutineProxy.Start(pop.Hide(true));
		// Rows go back to the pool only after the hide animation has finished.
		objPool.Recycle ();
		if(mInstance.back != null) {
			mInstance.back.Invoke(true);
			mInstance.back = null;
		}
	}
}
