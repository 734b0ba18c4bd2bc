using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The activity buttons column of the main screen: one ActButton per activity the server has on;
/// the chat ticker shows beside its chat button.
/// </summary>
public class ActivityCenter : MonoBehaviour
{
	static ActivityCenter instance;
	public bool visible = true;
	public Transform chatBtn;

	Dictionary<string, ActButton> buttons = new Dictionary<string, ActButton>();

	public static ActivityCenter mInstance
	{
		get
		{
			if (instance == null)
				instance = new GameObject("ActivityCenter").AddComponent<ActivityCenter>();
			return instance;
		}
	}

	void Awake()
	{
		EventCenter.AddListener("ActivitiesUpdate", OnActivitiesUpdate);
	}

	void OnDestroy()
	{
		EventCenter.RemoveListener("ActivitiesUpdate", OnActivitiesUpdate);
	}

	/// <summary>Makes one button for each activity of ActivityModule, named by its id; once their Start has run, each shows what an update shows.</summary>
	public void CreateButtons()
	{
		GameObject prefab = Resources.Load<GameObject>("ActCenter/ActButton");
		foreach (ActData data in ActivityModule.mInstance.actDatas.Values)
		{
			ActButton button = Instantiate(prefab, transform, false).GetComponent<ActButton>();
			button.name = data.id;
			button.Init(data);
			buttons[data.id] = button;
			if (data.id == "chat")
				chatBtn = button.transform;
		}
		StartCoroutine(UpdateButtons());
	}

	IEnumerator UpdateButtons()
	{
		yield return null;
		foreach (string id in new List<string>(buttons.Keys))
			if (buttons[id] != null && !buttons[id].updateData())
				buttons.Remove(id);
	}

	/// <summary>"ActivitiesUpdate" carries the id and the done and notice flags that change.</summary>
	void OnActivitiesUpdate(object o)
	{
		Hashtable hash = (Hashtable)o;
		string id = (string)hash["id"];
		ActButton button;
		if (!buttons.TryGetValue(id, out button) || button == null)
			return;
		ActData data = ActivityModule.mInstance.actDatas[id];
		if (hash.ContainsKey("done"))
			data.isDone = (bool)hash["done"];
		if (hash.ContainsKey("notice"))
			data.notice = (bool)hash["notice"];
		if (!button.updateData())
			buttons.Remove(id);
	}
}
