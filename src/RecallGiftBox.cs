using UnityEngine;

/// <summary>
/// One of the recall window's three reward boxes: closed, shaking (can claim) or open.
/// </summary>
public class RecallGiftBox : MonoBehaviour
{
	public GameObject canGet;
	public GameObject got;
	RecallGiftBoxStatus status;

	public RecallGiftBoxStatus Status
	{
		get { return status; }
		set
		{
			status = value;
			canGet.SetActive(status == RecallGiftBoxStatus.CanGet);
			got.SetActive(status == RecallGiftBoxStatus.Got);
		}
	}
}
