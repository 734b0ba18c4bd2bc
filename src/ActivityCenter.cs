using UnityEngine;

/// <summary>
/// The activity buttons column of the main screen; the chat ticker shows beside its chat button.
/// </summary>
public class ActivityCenter : MonoBehaviour
{
	static ActivityCenter instance;
	public bool visible = true;
	public Transform chatBtn;

	public static ActivityCenter mInstance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameObject("ActivityCenter").AddComponent<ActivityCenter>();
				instance.chatBtn = new GameObject("chat").transform;
				instance.chatBtn.SetParent(instance.transform, false);
			}
			return instance;
		}
	}
}
